/*
 * Drives the ball shop screen. Arrow buttons swipe through the balls held by ItemHolder. The buy
 * button either spends cash to unlock a ball or sets a bought ball as the one in play, and
 * watching rewarded video ads also counts towards unlocking. Ball movement goes to
 * BallsViewAnimator and info display to BallInfoAnimator. Their end events clear the shared
 * inputIsLocked flag that each swipe or purchase sets. The Appodeal callback only records a
 * finished ad, which the next Update handles, and balls taken with Get are returned to ItemHolder
 * with Put.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BallsView : MonoBehaviour, AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    [SerializeField]
    private float previewTime = 4f;
    [SerializeField]
    private Vector3 ballScale;
    [SerializeField]
    private Vector3 ballPosition;
    [SerializeField]
    private float itemRotationSpeed;
    [SerializeField]
    private GameObject ballShadow;
    [SerializeField]
    private BallsViewAnimator ballsViewAnimator;
    [SerializeField]
    private BallInfoAnimator ballInfoAnimator;
    [Header("Buttons")]
    [SerializeField]
    private Button previewButton;
    [Header("Buttons")]
    [SerializeField]
    private Button buyButton;
    [Header("Text Fields")]
    [SerializeField]
    private Text cashPrice;
    [Header("Text Fields")]
    [SerializeField]
    private Text adPrice;
    [Header("Text Fields")]
    [SerializeField]
    private Text adWasWatched;
    [Header("Text Fields")]
    [SerializeField]
    private Text buyButtonText;
    [Header("Sounds")]
    [SerializeField]
    private AudioClip ballSwipe;
    public event Action EventOnBuyBall;
    private int masterTextureLimitWas;
    /// <summary>
    /// Set while a swipe or unlock animation runs; ChangeBall and OnBuyButton ignore input while it
    /// is true.
    /// </summary>
    private bool inputIsLocked;
    /// <summary>
    /// Written by the ad callback and consumed by Update, which resets it after handling.
    /// </summary>
    private bool rewardedVideoWasWatched;
    private bool inView;
    public const string SET = "SET";
    public event Action EventOnSetBallActive;
    public const string BUY = "BUY";

    private void Start()
    {
        // These subscriptions are what clear inputIsLocked; without them the view would stay
        // locked after the first swipe or purchase.
        ballsViewAnimator.EventOnAnimationEnd += OnEndAnimation;
        ballInfoAnimator.EventOnEndUnlockAnimation += OnEndBallUnlockAnimation;
        UI.Instance.EventOnCloseBallsView += OnCloseView;
    }

    private void OnEndAnimation(Ball ball)
    {
        inputIsLocked = false;
        if (ball != null)
        {
            ItemHolder.Instance.Put(ball);
        }
    }

    private void OnCloseView()
    {
        inView = false;
    }

    private void OnDisable()
    {
        QualitySettings.SetQualityLevel(0);
    }

    private void OnEnable()
    {
        // Quality level is 1 while the screen is open and 0 after it closes.
        QualitySettings.SetQualityLevel(1);
        inputIsLocked = false;
        inView = true;
        AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(this);
        // On first open, the ball at index 0 is shown. Later openings keep the last viewed ball,
        // whose buttons are set again, since the cash may have changed in between.
        if (ballsViewAnimator.ActiveBall == null)
        {
            ballsViewAnimator.ActiveBall = ItemHolder.Instance.Get(0);
        }
        UpdateButtonsAndText(ballsViewAnimator.ActiveBall);
        ballInfoAnimator.UpdateUI(ballsViewAnimator.ActiveBall, true);
        ballsViewAnimator.ActiveBall.PrepareToView();
    }

    private void OnRewardedVideoWasWatched()
    {
        Ball b = ballsViewAnimator.ActiveBall;
        // Bought is read before and after incrementing AdWatched, so the purchase event fires only
        // on the ad that turns the ball bought, not on later ads.
        bool isBoughtWas = b.Bought;
        b.AdWatched++;
        adWasWatched.text = UI.digits[b.AdWatched];
        if (b.Bought && !isBoughtWas)
        {
            // Input stays locked until OnEndBallUnlockAnimation runs; the buy button is enabled
            // because UpdateButtonsAndText may have disabled it when cash was short.
            inputIsLocked = true;
            buyButton.interactable = true;
            if (EventOnBuyBall != null)
            {
                EventOnBuyBall();
            }
        }
        rewardedVideoWasWatched = false;
    }

    public void OnBackButton()
    {
        Ball ball = ballsViewAnimator.ActiveBall;
        // Wraps backwards: with 5 balls, index 0 goes to 4 and index 3 to 2; for any index above 0
        // the modulo leaves index minus 1 unchanged.
        ChangeBall(ball.index == 0 ? ItemHolder.Instance.Length - 1 : (ball.index - 1) % ItemHolder.Instance.Length, true);
    }

    public void OnForwardButton()
    {
        // With 5 balls, index 4 wraps to 0.
        ChangeBall((ballsViewAnimator.ActiveBall.index + 1) % ItemHolder.Instance.Length, false);
    }

    private void ChangeBall(int index, bool fromLeft)
    {
        if (!inputIsLocked)
        {
            AudioManager.Instance.Play(ballSwipe);
            // Stays locked until BallsViewAnimator reports the end of the swipe through
            // OnEndAnimation.
            inputIsLocked = true;
            Ball b = ItemHolder.Instance.Get(index);
            b.PrepareToView();
            if (fromLeft)
            {
                ballsViewAnimator.AnimationFromLeft(b);
            }
            else
            {
                ballsViewAnimator.AnimationFromRight(b);
            }
            UpdateButtonsAndText(b);
            ballInfoAnimator.UpdateUI(b, false);
        }
    }

    private void UpdateButtonsAndText(Ball ball)
    {
        if (ball.Bought)
        {
            buyButtonText.text = SET;
            // A bought ball can be previewed or set only when it is not already the ball in play.
            bool b = GameInfo.ActiveBall != ball.index;
            previewButton.interactable = b;
            buyButton.interactable = b;
        }
        else
        {
            buyButtonText.text = BUY;
            previewButton.interactable = true;
            // Example: a price of 300 with 250 cash leaves the button disabled.
            buyButton.interactable = ball.CashPrice <= UI.Instance.Cash;
        }
        // UI.digits is indexed by these values, so CashPrice, AdPrice and AdWatched must stay
        // within its length.
        cashPrice.text = UI.digits[ball.CashPrice];
        adPrice.text = UI.digits[ball.AdPrice];
        adWasWatched.text = UI.digits[ball.AdWatched];
    }

    public void OnStartBallPreview()
    {
        // The ball is fetched from ItemHolder by index; OnEndBallPreview puts back the ball
        // Gameplay returns.
        Gameplay.Instance.StartBallPreview(ItemHolder.Instance.Get(ballsViewAnimator.ActiveBall.index), previewTime);
    }

    public void OnEndBallPreview()
    {
        ItemHolder.Instance.Put(Gameplay.Instance.EndBallPreview());
    }

    public void OnBuyButton()
    {
        if (!inputIsLocked)
        {
            // The button text doubles as its mode: BUY unlocks with cash, SET puts the ball in
            // play.
            if (buyButtonText.text == BUY)
            {
                UnlockActiveBall();
            }
            else
            {
                // Hands the shown ball to Gameplay and returns whatever ball Gameplay gives back
                // to ItemHolder; both buttons then stay off because this ball is now
                // GameInfo.ActiveBall.
                ItemHolder.Instance.Put(Gameplay.Instance.ExchangeBalls(ItemHolder.Instance.Get(ballsViewAnimator.ActiveBall.index)));
                GameInfo.ActiveBall = ballsViewAnimator.ActiveBall.index;
                buyButton.interactable = false;
                previewButton.interactable = false;
                if (EventOnSetBallActive != null)
                {
                    EventOnSetBallActive();
                }
            }
        }
    }

    private void UnlockActiveBall()
    {
        // The lock is released in OnEndBallUnlockAnimation, which also switches the button to SET.
        inputIsLocked = true;
        Ball b = ballsViewAnimator.ActiveBall;
        UI.Instance.Cash -= b.CashPrice;
        b.Bought = true;
        if (EventOnBuyBall != null)
        {
            EventOnBuyBall();
        }
    }

    public void OnEndBallUnlockAnimation()
    {
        buyButtonText.text = SET;
        inputIsLocked = false;
    }

    public void OnWatchAdButton()
    {
        if (AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        }
        else
        {
            ballInfoAnimator.OnNoVideoAd();
        }
    }

    public void Update()
    {
        // Handles the ad reward inside the frame loop instead of inside the SDK callback.
        if (rewardedVideoWasWatched)
        {
            OnRewardedVideoWasWatched();
        }
    }

    #region AppodealAds Callbacks
    public void onRewardedVideoFinished(int amount, string name)
    {
        // Ads that finish after the screen closed are ignored, because inView is cleared by UI's
        // close event.
        rewardedVideoWasWatched = inView;
    }

    /// <summary>
    /// The remaining listener callbacks need no handling here.
    /// </summary>
    public void onRewardedVideoLoaded()
    {}

    public void onRewardedVideoFailedToLoad()
    {}

    public void onRewardedVideoShown()
    {}

    public void onRewardedVideoClosed(bool finished)
    {}
    #endregion
}
