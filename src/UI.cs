/*
 * Singleton screen controller that drives one Animator by triggers, shows score and cash, and
 * turns button presses and Escape into public events. Two DataPair<Action> slots decide what
 * happens next: OnEscapeAction runs on Escape, and OnScreenInvisible runs when an animation event
 * calls AnimEventOnScreenInvisible. Buttons usually set these slots and call ResetScreen, whose
 * RESET trigger plays the transition; the slot handler then picks the next screen and often sets
 * the slot back to OnScreenInvisibleToMenu. Animation events also lock and unlock input and play
 * sounds. Best score and cash are saved through PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UI : Singleton<UI> {

	[SerializeField] private Text gameScore;
	[SerializeField] private Text finalScore;
	[SerializeField] private Text gameResultText;
	[SerializeField] private Text cash;
	[SerializeField] private CashAnimator cashAnimator;
	[SerializeField] private Transform flashIcon;

	[Header ("AnimaitonSounds")]
	[SerializeField] private AudioClip onBallAppeared;
	[SerializeField] private AudioClip onTextFell;
	[SerializeField] private AudioClip onButtonsAppear;
	[SerializeField] private AudioClip onResetScreen;
	[SerializeField] private AudioClip gameOverSound1;
	[SerializeField] private AudioClip gameOverSound2;
	[SerializeField] private AudioClip onMenuOut;

	private Vector3 startBestScoreTextPos;

	private Vector3 centeredBestScoreTextPos;

	private bool startThemePreview;
	private float exitTimer;
	private int score;

	/// <summary>
	/// -1 means cash is not loaded yet; the Cash getter reads PlayerPrefs on first access and
	/// caches the value here.
	/// </summary>
	private int cashAmount = -1;

	public event System.Action EventOnScreenInvisibleResetGame;
	public event System.Action EventOnRateAppButtonClick;
	public event System.Action EventOnLeaderboardsButtonClick;
	public event System.Action EventOnThemesButton;
	public event System.Action EventOnCloseThemeMenu;
	public event System.Action EventOnPreviewThemeClick;
	public event System.Action EventOnOpenBallsView;
	public event System.Action EventOnCloseBallsView;
	public event System.Action EventOnStartNewGame;

	private bool startGame = true;

	/// <summary>
	/// Set by animation events and by ResetScreen(Action); while true, Escape and most buttons do
	/// nothing.
	/// </summary>
	public bool InputIsLocked { get; private set; }

	public int Cash {
		get {
			if (cashAmount == -1) {
				cashAmount = PlayerPrefs.GetInt ("Cash", 0);
			}
			return cashAmount;
		}
		// A rise calls AddCash with no amount; any other change, equal values included, calls
		// MinusCash with the difference, e.g. 10 to 7 passes -3. The field is updated last, so the
		// animator sees the old amount.
		set {
			if (cashAmount < value) {
				cashAnimator.AddCash ();
			} else {
				cashAnimator.MinusCash (value - cashAmount);
			}
			cashAmount = value;
		}
	}

	/// <summary>
	/// The flash icon's world position turned into screen pixels by the main camera.
	/// </summary>
	public Vector3 FlashScreenPostion {
		get {
			return Camera.main.WorldToScreenPoint (flashIcon.position);
		}
	}

	private Animator _animator;
	/// <summary>
	/// current is what Escape runs; last holds the previous action for OpenView and CloseView.
	/// </summary>
	public DataPair<System.Action> OnEscapeAction;
	public DataPair<System.Action> OnScreenInvisible;

	public static int bestScore;
	/// <summary>
	/// Both the window for a second Escape press that quits and the delay before the game-over
	/// animation.
	/// </summary>
	public const float timeOnExit = 1.0f;
	public const string MENU_IN = "MenuIn";
	public const string MENU_OUT = "MenuOut";
	public const string EXIT = "Exit";
	public const string THEMES = "Themes";
	public const string BALLS = "Balls";
	public const string TAP_TO_PLAY = "tap to play";
	public const string TAP_TO_MENU = "tap to menu";
	public const string BACKGROUND_IN = "BackgroundIn";
	public const string BACKGROUND_OFF = "BackgroundOFF";
	public const string BACKGROUND_ON="BackgroundOn";
	public const string BACKGROUND_OUT = "BackgroundOut";
	public const string GAME_OVER = "GameOver";
	public const string HUD_IN = "HUD_In";
	public const string HUD_OUT = "HUD_Out";
	public const string RESET = "Reset";
	public const string FLASH = "Flash";
	public const string NEW_RECORD = "NEW RECORD!";
	public const string NICE_TRY = "NICE TRY!";
	public const string NEW_BEST = "BEST SCORE";
	public const string PLAYER_BEST_SCORE = "BestScore";
	public const string EMPTY_SCREEN = "Empty";
	public const string EMPTY_STRING = "";

	/// <summary>
	/// Cached strings for 0 to 9999, indexed by score and cash so text updates reuse strings;
	/// values must stay within that range or indexing throws.
	/// </summary>
	public static string[] digits;

	// Use this for initialization
	void Start () {
		_animator = GetComponent<Animator> ();
		startBestScoreTextPos = gameResultText.rectTransform.anchoredPosition;
		// A copy of the result text's start position with x set to zero, centered on its anchor.
		centeredBestScoreTextPos = gameResultText.rectTransform.anchoredPosition;
		centeredBestScoreTextPos.x = 0;

		// Must be filled before the Cash text is set below, because that line indexes this array.
		digits = new string[10000];

		for (int g = 0; g < 10000; g++) {
			digits [g] = g.ToString();
		}

		Gameplay.Instance.EventOnGameOver += OnGameOver;
		Gameplay.Instance.EventOnSuccessPassedCube += OnAddScore;
		// Lightning without a coin adds one cash through the Cash setter, which also runs the cash
		// animation.
		Gameplay.Instance.EventOnGotLighting += gotCoin => {
			if(!gotCoin) Cash++;
		};
		Gameplay.Instance.EventOnBallDestroyed += () => {
			_animator.SetTrigger(FLASH);
		};
		bestScore = PlayerPrefs.GetInt (PLAYER_BEST_SCORE, 0);
		cash.text = digits[this.Cash];

		// Default slots: Escape arms or confirms quitting, and the screen-invisible point returns
		// to the menu.
		OnEscapeAction.current = OnEscapeInMenu;
		OnScreenInvisible.current = OnScreenInvisibleToMenu;
		// The cash text follows the animator's ticks and reads the raw field, which is already
		// loaded by this point.
		cashAnimator.EventOnChangeCash+= () => cash.text=digits[cashAmount];
	}

	/// <summary>
	/// Runs after the delay, so score is cleared only after OnGameOver has copied it into the final
	/// score text.
	/// </summary>
	private void PlayGameOverAnimation(){
		_animator.SetTrigger (GAME_OVER);
		_animator.SetTrigger (BACKGROUND_IN);
		score = 0;
		gameScore.text = digits[0];
	}

	/// <summary>
	/// Turns the relative delay into an absolute time and checks once per frame; called at time 5.0
	/// with delay 1.0, the action runs on the first frame after 6.0.
	/// </summary>
	private System.Collections.IEnumerator DoAfterDelay(float delay, System.Action action){
		delay += Time.time;
		while (delay > Time.time) {
			yield return null;
		}
		action.Invoke ();
	}

	void Update () {
		if (!InputIsLocked && OnEscapeAction.current != null && Input.GetKeyDown (KeyCode.Escape)) {
			OnEscapeAction.current.Invoke ();
		}
	}

	/// <summary>
	/// A first press plays EXIT and opens a window of timeOnExit seconds; a second press inside it
	/// quits. Pressing at 3.0 sets the timer to 4.0: a press at 3.5 quits, a press at 4.2 opens the
	/// window again.
	/// </summary>
	private void OnEscapeInMenu(){
		if (exitTimer > Time.time)
			Application.Quit ();
		else {
			_animator.SetTrigger (EXIT);
			exitTimer = Time.time + timeOnExit;
		}
	}

	private void OnScreenInvisibleToMenu(){
		_animator.SetTrigger (MENU_IN);
	}

	private void OnAddScore(){
		score++;
		gameScore.text = digits[score];
	}

	void OnApplicationQuit(){
		// Cash is written to PlayerPrefs only here.
		PlayerPrefs.SetInt ("Cash", this.Cash);
	}

	/// <summary>
	/// Shows GameOver Text And Buttons
	/// </summary>
	void OnGameOver(){
		finalScore.text = digits[score];
		StartCoroutine(DoAfterDelay (timeOnExit, PlayGameOverAnimation));
		_animator.SetTrigger (HUD_OUT);
		if (score > UI.bestScore) {
			
			gameResultText.text = NEW_BEST;
			PlayerPrefs.SetInt(PLAYER_BEST_SCORE, score);
			UI.bestScore = score;
			Cloud.BestScore = score;
		} else {
			gameResultText.text = NICE_TRY;
		}
	}

	/// <summary>
	/// On Button Click Launches The Game, Hides Buttons, Shows Hud
	/// </summary>
	public void OnPlayButton(){
		if (InputIsLocked)
			return;
		// Leaves the menu, hides the background and shows the HUD, then raises the start event.
		_animator.SetTrigger (MENU_OUT);
		_animator.SetTrigger (BACKGROUND_OUT);
		_animator.SetTrigger (HUD_IN);
		if (EventOnStartNewGame != null)
			EventOnStartNewGame.Invoke ();
	}

	public void OnHomeButton(){
		if (InputIsLocked)
			return;
		// The slot is set after the reset trigger; this works because the handler runs only later,
		// from the animation event.
		ResetScreen ();
		OnScreenInvisible.current = OnScreenInvisibleAfterHomeButton;
	}

	/// <summary>
	/// Resets the game while the screen is covered, then goes back to the menu.
	/// </summary>
	private void OnScreenInvisibleAfterHomeButton(){
		if(EventOnScreenInvisibleResetGame != null) EventOnScreenInvisibleResetGame();
		OnScreenInvisibleToMenu ();
	}

	public void OnRestartGame(){
		if (InputIsLocked)
			return;
		ResetScreen ();
		OnScreenInvisible.current = OnScreenInvisibleAfterResetButton;
	}

	/// <summary>
	/// Shows an empty screen with HUD, restores the default slot, then resets the game before
	/// starting a new one.
	/// </summary>
	private void OnScreenInvisibleAfterResetButton(){
		_animator.SetTrigger (BACKGROUND_OFF);
		_animator.SetTrigger (EMPTY_SCREEN);
		_animator.SetTrigger (HUD_IN);
		OnScreenInvisible.current = OnScreenInvisibleToMenu;
		if(EventOnScreenInvisibleResetGame != null) EventOnScreenInvisibleResetGame();
		if (EventOnStartNewGame != null)
			EventOnStartNewGame.Invoke ();
	}

	public void OnRateAppButton(){
		if(EventOnRateAppButtonClick != null) EventOnRateAppButtonClick();
	}

	/// <summary>
	/// Closes themes by restoring both default slots and playing a reset, so the menu returns at
	/// the invisible point.
	/// </summary>
	private void OnEscapeThemesMenu(){
		if(EventOnCloseThemeMenu != null) EventOnCloseThemeMenu();
		OnEscapeAction.current = OnEscapeInMenu;
		OnScreenInvisible.current = OnScreenInvisibleToMenu;
		ResetScreen ();
	}

	public void OnLeaderboardButton(){
		if (InputIsLocked)
			return;
		if(EventOnLeaderboardsButtonClick != null) EventOnLeaderboardsButtonClick();
	}

	public void OnThemesButton(){
		if (InputIsLocked)
			return;
		if(EventOnThemesButton != null) EventOnThemesButton();
		// Swaps both slots, so Escape now closes themes and the coming invisible point opens the
		// themes screen.
		OnEscapeAction.current = OnEscapeThemesMenu;
		OnScreenInvisible.current = FromMenuToThemes;
		ResetScreen ();
	}

	public void OnBallsButton(){
		if (InputIsLocked)
			return;
		// Same pattern as themes: Escape closes the balls view, and the coming invisible point
		// opens it.
		OnEscapeAction.current = OnEscapeBallsView;
		OnScreenInvisible.current = OnScreenInvisibleFromMenuToBalls;
		ResetScreen ();
	}

	/// <summary>
	/// Plays the reset first; the balls view is closed and the menu shown only when the screen
	/// becomes invisible.
	/// </summary>
	private void OnEscapeBallsView(){
		ResetScreen ();
		OnScreenInvisible.current = OnScreenInvisibleFromBallsToMenu;
		OnEscapeAction.current = OnEscapeInMenu;
	}

	/// <summary>
	/// Works once: puts the default slot back before raising the open event.
	/// </summary>
	private void OnScreenInvisibleFromMenuToBalls(){
		_animator.SetTrigger (BALLS);
		OnScreenInvisible.current = OnScreenInvisibleToMenu;
		if(EventOnOpenBallsView!=null) EventOnOpenBallsView();
	}

	private void OnScreenInvisibleFromBallsToMenu(){
		if(EventOnCloseBallsView!=null) EventOnCloseBallsView();
		OnScreenInvisibleToMenu ();
	}

	private void FromMenuToThemes(){
		_animator.SetTrigger (THEMES);
		OnScreenInvisible.current = OnScreenInvisibleToMenu;
	}

	/// <summary>
	/// Called by an animation event when the screen is fully covered; runs whatever the slot holds,
	/// if anything.
	/// </summary>
	public void AnimEventOnScreenInvisible(){
		if (OnScreenInvisible.current != null) {
			OnScreenInvisible.current.Invoke ();
		}
	}

	public void AnimEventOnUnlockInput(){
		InputIsLocked = false;
	}

	public void AnimEventOnLockInput(){
		InputIsLocked = true;
	}

	/// <summary>
	/// Resets the screen temporarily overriding OnScreenInvisible action;
	/// </summary>
	/// <param name="onScreenInvisible">On screen invisible.</param>
	public void ResetScreen(System.Action onScreenInvisible){
		InputIsLocked = true;

		var lastScreenIvisible = OnScreenInvisible;
		OnScreenInvisible.current = onScreenInvisible;
		OnScreenInvisible.current += () => {
			InputIsLocked = false;
			OnScreenInvisible = lastScreenIvisible;
		};
		ResetScreen ();
	}

	/// <summary>
	/// Saves the previous slot actions in last before setting new ones; only one level is kept, so
	/// a second OpenView before CloseView overwrites the saved pair.
	/// </summary>
	public void OpenView(System.Action onScreenInvisible, System.Action onEscape){
		ResetScreen ();
		OnScreenInvisible.RememberAndSet (onScreenInvisible);
		OnEscapeAction.RememberAndSet (onEscape);
	}

	/// <summary>
	/// Puts back the actions saved by OpenView; last is not cleared.
	/// </summary>
	public void CloseView(){
		OnScreenInvisible.Recover ();
		OnEscapeAction.Recover ();
	}

	public void SetBackground(bool value){
		_animator.SetTrigger (value ? BACKGROUND_ON : BACKGROUND_OFF);
	}

	/// <summary>
	/// Plays the reset sound and RESET trigger; the current OnScreenInvisible slot decides what
	/// follows when AnimEventOnScreenInvisible fires.
	/// </summary>
	public void ResetScreen(){
		AudioManager.Instance.Play (onResetScreen);
		_animator.SetTrigger (RESET);
	}

	public void PlayAnimation(string trigger){
		_animator.SetTrigger (trigger);
	}

	public void AnimationEventOnBallAppeared(){
		AudioManager.Instance.Play (onBallAppeared);
	}

	public void AnimationEventOnTextFell(){
		AudioManager.Instance.Play (onTextFell);
		AudioManager.Instance.Play (onButtonsAppear);
	}

	/// <summary>
	/// Game over locks input from this animation point.
	/// </summary>
	public void AnimationEventOnGameOverSound1(){
		InputIsLocked = true;
		AudioManager.Instance.Play (gameOverSound1);
	}

	public void AnimationEventOnGameOverSound2(){
		AudioManager.Instance.Play (gameOverSound2);
	}

	/// <summary>
	/// Leaving the menu also locks input until an unlock animation event.
	/// </summary>
	public void AnimaitonEventOnMenuOut(){
		InputIsLocked = true;
		AudioManager.Instance.Play (onMenuOut);
	}
}
