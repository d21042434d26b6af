/*
 * Moves balls in the shop view between two animated parent transforms. The incoming ball becomes
 * ActiveBall under nextActiveParent, the outgoing one becomes LastBall under currentActiveParent,
 * and an Animator trigger plays the swipe. At the end of the swipe the old ball is detached and
 * passed out through EventOnAnimationEnd. Bought balls spin each frame.
 */
using UnityEngine;
using System;

public class BallsViewAnimator : MonoBehaviour
{
    [Header("Animation settings")]
    [SerializeField]
    private Vector3 rotationSpeed = new Vector3(0f, 25f, 0f);
    [Header("Animation Parents")]
    [SerializeField]
    private Transform currentActiveParent;
    [Header("Animation Parents")]
    [SerializeField]
    private Transform nextActiveParent;
    [Header("Refferences")]
    [SerializeField]
    private BallInfoAnimator ballInfoAnimator;
    public event Action<Ball> EventOnAnimationEnd;
    private bool doRotateBall;
    private Animator _animator;
    private Ball _activeBall;
    public Ball ActiveBall
    {
        get { return _activeBall; }
        set
        {
            value.transform.SetParent(nextActiveParent);
            value.transform.localPosition = Vector3.zero;
            value.transform.localEulerAngles = Vector3.zero;
            value.transform.localScale = Vector3.one;
            // Only bought balls spin; a locked ball starts spinning when BallInfoAnimator reports
            // the unlock via OnBuyUnlock.
            doRotateBall = value.Bought;
            _activeBall = value;
        }
    }

    private Ball _lastBall;
    public Ball LastBall
    {
        get { return _lastBall; }
        set
        {
            if (value != null)
            {
                value.transform.SetParent(currentActiveParent);
                value.transform.localPosition = Vector3.zero;
                value.transform.localScale = Vector3.one;
            }
            _lastBall = value;
        }
    }

    public const string FROM_LEFT = "FromLeft";
    public const string FROM_RIGHT = "FromRight";
    public const string IDLE = "Idle";

    private void Start()
    {
        _animator = GetComponent<Animator>();
        ballInfoAnimator.EventOnBallUnlocked += OnBuyUnlock;
    }

    private void SetUpNextActive(Ball nextActive)
    {
        // Order matters: LastBall must take the old ActiveBall before the setter replaces it.
        LastBall = ActiveBall;
        ActiveBall = nextActive;
    }

    public void AnimationFromLeft(Ball nextActive)
    {
        SetUpNextActive(nextActive);
        _animator.SetTrigger(FROM_LEFT);
    }

    public void AnimationFromRight(Ball nextActive)
    {
        SetUpNextActive(nextActive);
        _animator.SetTrigger(FROM_RIGHT);
    }

    /// <summary>
    /// Detaches the outgoing ball from the animated parent and resets it, then hands it, possibly
    /// null, to listeners; BallsView returns it to ItemHolder and releases its input lock.
    /// </summary>
    public void AnimationEventOnEndAnimation()
    {
        if (LastBall != null)
        {
            LastBall.transform.SetParent(null);
            LastBall.transform.localEulerAngles = Vector3.zero;
            LastBall.transform.localScale = Vector3.one;
        }
        if (EventOnAnimationEnd != null)
        {
            EventOnAnimationEnd(LastBall);
        }
    }

    private void Update()
    {
        if (doRotateBall)
        {
            // rotationSpeed is in degrees per second; the default of 25 about Y gives about 0.42
            // degrees per frame at 60 fps.
            ActiveBall.transform.rotation *= Quaternion.Euler(rotationSpeed * Time.deltaTime);
        }
    }

    public void OnBuyUnlock()
    {
        doRotateBall = true;
    }
}
