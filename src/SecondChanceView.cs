/*
 * Shows a second-chance panel that offers a rewarded video. OpenView must run first: it resets the
 * flags and registers this object for the ad callbacks. When the reward callback marks the video
 * as watched, Update fires the "Out" animation trigger once. AnimationEventOnCloseView then tells
 * subscribers whether the video was watched.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using UnityEngine;

public class SecondChanceView : MonoBehaviour, IRewardedVideoAdListener
{


    public event Action<bool> EventOnCloseView;
    public const string OUT = "Out";

    private Animator _animator;

    private bool videoWasWatched = false;
    private bool outWasCalled = false;

	void Start () {
        _animator = GetComponent<Animator>();
    }

    public void OnContinueButton()
    {
        Appodeal.show(Appodeal.REWARDED_VIDEO);
    }

    public void OnNoThankButton()
    {
        _animator.SetTrigger(OUT);
    }

    public void AnimationEventOnCloseView()
    {
        // Passes false after OnNoThankButton, because only onRewardedVideoFinished sets the flag.
        if (EventOnCloseView != null)
            EventOnCloseView(videoWasWatched);
    }

    private void Update()
    {
        // outWasCalled keeps the trigger from firing again on later frames until OpenView resets
        // it.
        if (videoWasWatched && outWasCalled == false)
        {
            outWasCalled = true;
            _animator.SetTrigger(OUT);
        }
    }

    public void OpenView()
    {
        gameObject.SetActive(true);
        videoWasWatched = false;
        outWasCalled = false;
        Appodeal.setRewardedVideoCallbacks(this);
    }

    #region video 

    public void onRewardedVideoFinished(int amount, string name)
    {
        // Closing the ad without finishing leaves the flag false, so the panel stays open.
        videoWasWatched = true;
    }

    public void onRewardedVideoClosed(bool finished)
    {
        
    }

    public void onRewardedVideoFailedToLoad()
    {
        
    }

    public void onRewardedVideoLoaded()
    {
        
    }

    public void onRewardedVideoShown()
    {
    }
    #endregion
}
