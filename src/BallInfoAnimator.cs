using UnityEngine;
using System;

/// <summary>
/// The shop's info panel. It shows whether the active ball is locked or owned and plays the unlock
/// clip when a ball is bought; that clip's events raise the two events below.
/// </summary>
public class BallInfoAnimator : MonoBehaviour
{
    [SerializeField]
    private BallsView ballsView;
    public event Action EventOnBallUnlocked;
    public event Action EventOnEndUnlockAnimation;
    private Animator _animator;

    public const string LOCKED = "Locked";
    public const string OWNED = "Owned";
    public const string INSTANTLY = "Instantly";
    public const string UNLOCK = "Unlock";
    public const string NO_VIDEO = "NoVideo";

    private void Awake()
    {
        _animator = GetComponent<Animator>();
    }

    private void Start()
    {
        ballsView.EventOnBuyBall += OnBuyBall;
    }

    /// <summary>
    /// Shown at once when the shop opens and animated while browsing.
    /// </summary>
    public void UpdateUI(Ball ball, bool instantly)
    {
        string state = ball.Bought ? OWNED : LOCKED;
        _animator.SetTrigger(instantly ? state + INSTANTLY : state);
    }

    public void OnNoVideoAd()
    {
        _animator.SetTrigger(NO_VIDEO);
    }

    private void OnBuyBall()
    {
        _animator.SetTrigger(UNLOCK);
    }

    // Called via animator
    public void AnimationEventOnBallUnlocked()
    {
        if (EventOnBallUnlocked != null)
            EventOnBallUnlocked();
    }

    // Called via animator
    public void AnimationEventOnEndUnlockAnimation()
    {
        if (EventOnEndUnlockAnimation != null)
            EventOnEndUnlockAnimation();
    }
}
