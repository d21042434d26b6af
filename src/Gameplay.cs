/*
 * Drives the game loop: a ring of cube objects forms the track, the ball moves along x, and each
 * frame Update recycles cubes behind the ball, reads taps, blends the environment colors, collects
 * lightning pickups and then tests whether the cube the ball is reaching lines up with it. A tap
 * goes through ChangeAciveCube, which freezes the active cube, scores a match or perfect match and
 * passes the active role to the next cube, judged by z position and z scale in HORIZONTAL mode and
 * by y position and tap timing in VERTICAL mode. Four indices into the same cubes array (oldest
 * cube, active cube, match-check cube, lightning-check cube) each advance modulo its length and
 * must stay in step. A failed match either opens a second-chance view, which pauses this
 * component, or ends the game. Reset reuses the same cube objects for the next round.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

/// <summary>
/// Single scene-wide instance through Singleton; other code subscribes to the events below and
/// calls the public ball swap and preview methods.
/// </summary>
public class Gameplay : Singleton <Gameplay> {
    #region Events
    public event Action EventOnSuccessPassedCube;
    public event Action EventOnChangeActiveCube;
    public event Action EventOnBloomEffect;
    public event Action EventOnCubesGlow;
    public event Action EventOnBallDestroyed;
    public event Action<bool> EventOnGotLighting;
    public event Action EventOnGameOver;
    public event Action<bool> EventOnScaleCubes;
    #endregion

    #region Public variables
    #region Inspector
    /// <summary>
    /// When true, Update drives taps through HandleInputByComputer once the track is active; the
    /// ball preview switches it on and off.
    /// </summary>
    [SerializeField]
    private bool simaulateInputByComputer;
    /// <summary>
    /// Used as a probability in HandleInputByComputer: how often the simulated player waits for a
    /// perfect match instead of tapping on a plain one.
    /// </summary>
    [SerializeField]
    private float computerInputAccuracyPercent = 0.5f;
    /// <summary>
    /// Distance before a cube's x at which HORIZONTAL mode checks the match and the simulated
    /// player aims; VERTICAL mode uses a fixed 1 instead.
    /// </summary>
    [SerializeField]
    private float xHalfCubeSize;
    [SerializeField]
    private float startX_Pos;
    [SerializeField]
    private float ballCubeOffset;
    [SerializeField]
    private float ballSpeed;
    [SerializeField]
    private float cubesOffset;
    /// <summary>
    /// How far past the oldest cube the ball must get before UpdateTrack moves that cube to the
    /// front of the track.
    /// </summary>
    [SerializeField]
    private float replaceCubeDistance;
    /// <summary>
    /// Number of cubes over which cube gradients blend from one theme to the next; Start turns it
    /// into cubeColorStep.
    /// </summary>
    [SerializeField]
    private float changeThemeInCubes;
    /// <summary>
    /// How far the environment color target trails the cube gradient position, wrapped into 0..1 by
    /// GetNextCubeGradient.
    /// </summary>
    [SerializeField]
    private float percentOffset;
    /// <summary>
    /// VERTICAL mode match tolerance on a cube's y.
    /// </summary>
    [SerializeField]
    private float yAllowedOffset;
    /// <summary>
    /// HORIZONTAL mode perfect-match tolerance on the active cube's z.
    /// </summary>
    [SerializeField]
    private float zAllowedOffset;
    [SerializeField]
    private float startCubeSpeed;
    [SerializeField]
    private float cubeMaxSpeed;
    /// <summary>
    /// Cube.movementSpeed grows by 1 / lerpCubeSpeedIn per second until it reaches cubeMaxSpeed.
    /// </summary>
    [SerializeField]
    private float lerpCubeSpeedIn;
    [SerializeField]
    private float cubesMaxScale;
    [SerializeField]
    private float cubesMinScale;
    /// <summary>
    /// Amount the HORIZONTAL cube z scale grows after a full perfect streak or shrinks after a
    /// non-perfect tap, clamped between cubesMinScale and cubesMaxScale.
    /// </summary>
    [SerializeField]
    private float zCubeScaleStep;
    [SerializeField]
    private float accelerateByClick;
    [SerializeField]
    private float accelerationSlowingSpeed;
    [SerializeField]
    private float accelerationSpeed;
    /// <summary>
    /// In VERTICAL mode a tap counts as perfect when it comes within this many seconds of the
    /// previous matched tap.
    /// </summary>
    [SerializeField]
    private float allowedDeltaTimeBetweneChangeActiveCube;
    [SerializeField]
    private float cubesGlowAmount;
    /// <summary>
    /// Number of cube objects in the ring; every track index wraps at this count.
    /// </summary>
    [SerializeField]
    private int trackLenght;
    /// <summary>
    /// Cubes with an index below this get true as the last Initialize and Reset argument;
    /// activeCube starts at activeFrom - 1, the match and lightning checks at activeFrom, and the
    /// camera attaches to the ball once it passes cube activeFrom - 1.
    /// </summary>
    [SerializeField]
    private int activeFrom;
    [SerializeField]
    private int makeCubeActiveBefore;
    /// <summary>
    /// Input starts once the ball passes the cube at index startPlayingFromCube - 1, so the value
    /// must be at least 1.
    /// </summary>
    [SerializeField]
    private int startPlayingFromCube;
    /// <summary>
    /// Perfect taps in a row needed for full glow intensity, the particle and bloom effect and, in
    /// HORIZONTAL mode, each growth of the cube scale.
    /// </summary>
    [SerializeField]
    private int scaleCubesAfterInRow;
    [SerializeField]
    private Cube cubePrefab;
    [SerializeField]
    private CubeScaleMaterialController cubeScaleMaterialController;
    [SerializeField]
    private ColorTheme[] themes;
    /// <summary>
    /// Theme applied to every cube and to the fog when Space is pressed.
    /// </summary>
    [SerializeField]
    private ColorTheme themePicker;
    [SerializeField]
    private ParticleSystem cubesScaleParticle;
    [SerializeField]
    private Mesh mesh;
    [SerializeField]
    private SecondChanceView secondChanceView;
    [SerializeField]
    private Transform cameraTr;
    #endregion


    /// <summary>
    /// Environment colors blended by UpdateColors each time it runs; static, so shared across the
    /// class.
    /// </summary>
    public static ThemeColors currentThemeColors;

    public GlobalFog Fog { get; private set; }
    #endregion


    #region Private variables
    //Main components
    private GameTheme theme;
    private Ball ball;
    private Cube[] cubes;
    private BloomOptimized bloom;

    //temp
    private Vector3 cameraStartPos;
    /// <summary>
    /// Time of the last matched VERTICAL tap, the reference for perfect timing.
    /// </summary>
    private float lastChangeAciveCubeTime;
    /// <summary>
    /// desiredAcceleration jumps by accelerateByClick per tap and decays; acceleration follows it
    /// and is added to the ball speed.
    /// </summary>
    private float acceleration, desiredAcceleration;
    private float cubeColorStep;
    /// <summary>
    /// Starts at 2 so the first GetNextCubeGradient call picks a new theme pair.
    /// </summary>
    private float cubeColorPercent = 2f;
    /// <summary>
    /// Environment blend state, all in 0..1 and wrapping: lastThemePersent is where the blend
    /// started, desiredThemePercent where it heads, _themePercent the progress and
    /// currentThemePercent the result.
    /// </summary>
    private float currentThemePercent, lastThemePersent, desiredThemePercent, _themePercent;
    private float newCubeScale;
    private float cubesStartGlowInensity = 0.6f;
    private float cubesMaxGlowIntensity = 0.9f;
    /// <summary>
    /// Theme pair the environment colors blend between; it takes the cube pair each time the
    /// environment percent wraps past 1.
    /// </summary>
    private int enironmentLastTheme, enivormentDesiredTheme;
    /// <summary>
    /// Cleared after each accepted tap and set again only when the next active cube is activated,
    /// so taps in between are ignored.
    /// </summary>
    private bool canChangeActiveCube = true;
    /// <summary>
    /// makeReplacedCubeActive defers activating a cube that is the oldest in the ring until
    /// UpdateTrack recycles it.
    /// </summary>
    private bool trackIsActive, updateBall, playing, cameraParentedToBall, makeReplacedCubeActive;

    //Game logic
    private GameMode gameMode;
    /// <summary>
    /// Cubes from this index onward around the ring increase in x.
    /// </summary>
    private int firstCubeInTrack; //String cubes
    private int activeCube; //Cube to press
    private int checkMatchCube; //Cube that checks
    private int checkLightingCube; //Cube that gets lightning
    private int cubeDesiredTheme, cubeLastTheme; //for cycling gradients
    private int perfectCubesInRow;

    //Ball preview 
    private bool isBallPreview;
    /// <summary>
    /// Holds the player's ball while a preview ball stands in.
    /// </summary>
    private Ball activeBallHolder;
    private IEnumerator ballPreviewTimer;
    #endregion
    /// <summary>
    /// Locks frame rate and resolution, turns on the main camera's depth texture and caches the
    /// GlobalFog effect on this object.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        Application.targetFrameRate = 60;
        Screen.SetResolution(720, 1280, true);
        Camera.main.depthTextureMode = DepthTextureMode.Depth;
        Fog = GetComponent<GlobalFog>();
    }

    /// <summary>
    /// Builds the starting state: subscribes to view, theme and UI events, picks a random game
    /// mode, takes the active ball from the pool, seeds the first cube theme pair and creates the
    /// track before the first UpdateColors.
    /// </summary>
    void Start () {
        secondChanceView.EventOnCloseView += OnSecondChanceViewClosed;

        // Keeps theme in step with later theme changes; the next line reads the current one.
        ThemesController.instance.EventOnChangeTheme += t => {
            theme = t;
        };
        theme = ThemesController.instance.ActiveTheme;

        Ad.Initialize ();
        // Random.Range with ints excludes the upper bound, so this picks enum value 0 or 1.
        gameMode = (GameMode)UnityEngine.Random.Range (0, 2);

        //Lets create a track for a game
        ball = ItemHolder.Instance.Get(GameInfo.ActiveBall);

        ball.Position = new Vector3 (startX_Pos, ballCubeOffset, 0f);
        cubeColorStep = 1f / changeThemeInCubes;
        cubeDesiredTheme = UnityEngine.Random.Range (0, themes.Length);

        // Match and lightning checks start one cube ahead of the active cube.
        checkMatchCube = checkLightingCube = activeFrom;
        activeCube = activeFrom - 1;
        newCubeScale = cubesMaxScale;

        CreateStartTrack ();

        bloom = GetComponent <BloomOptimized>();

        Cube.movementSpeed = startCubeSpeed;

        cameraStartPos = cameraTr.position;

        Color32 [] meshColors = mesh.colors32;
        for (int i = 0;i<meshColors.Length;i++) {
            meshColors[i] = Color.white;
        }
        mesh.colors32 = meshColors;

        UI.Instance.EventOnStartNewGame += OnStartGame;
        UI.Instance.EventOnScreenInvisibleResetGame += Reset;

        UpdateColors ();

        ball.Reset();
        theme.Upd();
    }

    /// <summary>
    /// Returns every index, speed and color blend to its Start value and repositions the existing
    /// cubes rather than creating new ones; a new random game mode is picked, so direction and z
    /// scale are reapplied to every cube.
    /// </summary>
    void Reset () {
        gameMode = (GameMode)UnityEngine.Random.Range (0, 2);
        newCubeScale = cubesMaxScale;
        canChangeActiveCube = true;
        playing = cameraParentedToBall = makeReplacedCubeActive = trackIsActive = updateBall = false;
        Cube.movementSpeed = startCubeSpeed;
        checkMatchCube = checkLightingCube = activeFrom;
        firstCubeInTrack = perfectCubesInRow = 0;
        acceleration = desiredAcceleration = 0f;
        currentThemePercent = lastThemePersent = desiredThemePercent = _themePercent = 0f;
        cubeColorPercent = 2f;
        activeCube = activeFrom - 1;
        cubeDesiredTheme = UnityEngine.Random.Range(0, themes.Length);

        ball.Position = new Vector3 (startX_Pos, ballCubeOffset, 0f);
        cameraTr.SetParent(null);
        cameraTr.position = cameraStartPos;

        //Track
        float xPosCube = startX_Pos;
        Vector3 dir = gameMode == GameMode.HORIZONTAL ? Vector3.forward : Vector3.up;

        for (int i = 0; i < trackLenght; i++) {
            // Each cube takes the next gradient in sequence, so the color blend restarts along
            // with the track.
            cubes[i].Reset (GetNextCubeGradient (), xPosCube, cubesOffset, cubesOffset, dir, i < activeFrom);

            float zScale = gameMode == GameMode.HORIZONTAL ? cubesMaxScale : 1f;
            cubes[i].Scale = new Vector3 (cubes[i].Scale.x, cubes[i].Scale.y, zScale);

            // Movement direction alternates from cube to cube.
            dir *= (-1);
            xPosCube++;
        }
        // Environment colors start on the same theme pair as the cubes.
        enironmentLastTheme = cubeLastTheme;
        enivormentDesiredTheme = cubeDesiredTheme;

        UpdateColors();

        ball.Reset ();

        theme.Reset();
    }

    void OnStartGame () {
        updateBall = playing = true;
        ball.OnStartGame();
    }

	/// <summary>
	/// Instantiates trackLenght cubes one unit apart in x from startX_Pos with alternating
	/// direction and hooks each to the scale material controller; needs cubeDesiredTheme and
	/// cubeColorStep set first.
	/// </summary>
	void CreateStartTrack () {
        cubes = new Cube[trackLenght];
        float xPosCube = startX_Pos;
        Vector3 dir = gameMode == GameMode.HORIZONTAL ? Vector3.forward : Vector3.up;

        for (int i = 0; i < trackLenght; i++) {
            cubes[i] = Instantiate (cubePrefab);
            cubes[i].Initialize (GetNextCubeGradient(), xPosCube, cubesOffset, cubesOffset, dir, i < activeFrom);
            cubeScaleMaterialController.EventOnMaterialInvisible += cubes[i].OnScalingMeshInvisible;

            if (gameMode == GameMode.HORIZONTAL) {
                cubes[i].Scale = new Vector3(cubes[i].Scale.x, cubes[i].Scale.y, cubesMaxScale);
            }

            dir *= (-1);
            xPosCube++;
        }
        enironmentLastTheme = cubeLastTheme;
        enivormentDesiredTheme = cubeDesiredTheme;
    }

    /// <summary>
    /// Order matters: the track is recycled and input read before CheckCollisions, so a tap made
    /// this frame is counted when the ball reaches a cube.
    /// </summary>
    void Update () {
        if (playing) {

            //Lets find the dynamic cubes
            UpdateTrack ();

            HandleInput ();

            UpdateColors ();

            CheckLighting ();

            theme.Upd ();

            // acceleration can only climb toward desiredAcceleration and never ends above it: with
            // acceleration 3 and desiredAcceleration decayed to 2.9, the step down is overridden
            // and acceleration becomes 2.9 at once.
            if (acceleration > 0f || desiredAcceleration > 0f) {
                desiredAcceleration -= accelerationSlowingSpeed * Time.deltaTime;
                if (desiredAcceleration < 0f) desiredAcceleration = 0f;

                int accLess;
                if (desiredAcceleration > acceleration) {
                    accLess = 1;
                } else {
                    accLess = -1;
                }

                acceleration += accelerationSpeed * accLess * Time.deltaTime;

                if (acceleration > desiredAcceleration) {
                    acceleration = desiredAcceleration;
                } else {
                    if (acceleration < 0f) acceleration = 0f;
                }
            }
            Ball.speed = ballSpeed + acceleration;

            if (Cube.movementSpeed < cubeMaxSpeed) {
                Cube.movementSpeed += (1f / lerpCubeSpeedIn) * Time.deltaTime;
            }

            CheckCollisions ();
        }

        // Space applies themePicker to every cube and the fog, whether or not a round is playing.
        if (Input.GetKeyDown (KeyCode.Space)) {
            for (int i = 0; i < cubes.Length; i++) {
                cubes[i].Gradient = themePicker.cubeGradient;
            }
            RenderSettings.fogColor = themePicker.fogColor;
        }

        if (simaulateInputByComputer && trackIsActive) {
            HandleInputByComputer ();
        }

        // R restarts the round through Reset at any time.
        if (Input.GetKeyDown (KeyCode.R)) {
            Reset ();
        }
    }

    /// <summary>
    /// Cubes move at the physics rate every step; the ball only from OnStartGame until it is
    /// destroyed.
    /// </summary>
    void FixedUpdate () {
        for (int i = 0; i < cubes.Length; i++) {
            cubes[i].Upd ();
        }
        if (updateBall) {
            ball.Upd ();
        }
    }

    void HandleInput () {
        // Taps are ignored during a ball preview and until the ball has passed the start cube.
        if (!isBallPreview && trackIsActive && Input.GetMouseButtonDown (0)) {
            desiredAcceleration += accelerateByClick;

            ChangeAciveCube ();
        }
    }

    /// <summary>
    /// Simulated player, based on the distance from the ball to the active cube's check edge.
    /// Within 0.5 it always taps; within 2 it taps only on a match, and then with probability 1 -
    /// accuracy it taps only if the match is not perfect, otherwise only if it is perfect. With
    /// accuracy 0.5 both branches are equally likely.
    /// </summary>
    void HandleInputByComputer () {
        float cubeX;
        if (gameMode == GameMode.VERTICAL) {
            cubeX = cubes[activeCube].Position.x - 1f;
        } else {
            cubeX = cubes[activeCube].Position.x - xHalfCubeSize;
        }

       
        bool match, perfect;
        CubeMatchBall (activeCube, out match, out perfect);
        if (match) {
            if (cubeX - ball.Position.x < 0.5f) {
                ChangeAciveCube ();
            } else {
                if (cubeX - ball.Position.x < 2f) {
                    if (UnityEngine.Random.value < 1f - computerInputAccuracyPercent) {
                        if (!perfect) {
                            ChangeAciveCube ();
                        }
                    } else {
                        if (perfect) {
                            ChangeAciveCube ();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts once the ball's x reaches the check edge of checkMatchCube. If this cube was never
    /// tapped the tap is forced first, freezing it wherever it is. A mismatch offers a second
    /// chance or ends the game; a match fires EventOnSuccessPassedCube unless previewing.
    /// </summary>
    void CheckCollisions () {
        float checkXPos;
        if (gameMode == GameMode.VERTICAL) {
            checkXPos = cubes[checkMatchCube].Position.x - 1f;
        } else {
            checkXPos = cubes[checkMatchCube].Position.x - xHalfCubeSize;
        }

        if (ball.Position.x >= checkXPos) {
            if (checkMatchCube == activeCube) {
                ChangeAciveCube();
            }

            if (!CubeMatchBall (checkMatchCube)) {
                // check if we can continue game
                if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO)) {
                    ball.StopTrailEmission();
                    secondChanceView.OpenView();
                    enabled = false; // will be set to true after actions in secondChanceView
                    // Returning skips the checkMatchCube advance; OnSecondChanceViewClosed
                    // advances it if the video was watched.
                    return;
                } else {
                    SwitchGameOver();
                }
            } else {
                if (!isBallPreview && EventOnSuccessPassedCube != null) {
                    EventOnSuccessPassedCube();
                }
            }

            checkMatchCube = (checkMatchCube + 1) % cubes.Length;
        }
    }

    /// <summary>
    /// Walks the cubes in order; once the ball is within 0.75 in x of the current one, an active
    /// lightning pickup on it is collected, and the check moves on whether or not there was one.
    /// </summary>
    void CheckLighting () {
        Cube currentCube = cubes[checkLightingCube];
        
        if (currentCube.Position.x - ball.Position.x < 0.75f) {
            if (currentCube.lighting.Active) {
                currentCube.OnGotLighting();
                if (EventOnGotLighting != null) {
                    EventOnGotLighting(isBallPreview);
                }
            }
            checkLightingCube = (checkLightingCube + 1).Mod(cubes.Length);
        }
        
    }

    /// <summary>
    /// Stops play, turns on ball physics and fades out the active cube, then plays the failure
    /// motion for the mode.
    /// </summary>
    void SwitchGameOver () {
        playing = false;

        trackIsActive = false;
        ball.PhysicActive = true;

        Cube currentCube = cubes[activeCube];
        currentCube.LerpGlow(2f, 0f);
        currentCube.OnUnactive();

        switch (gameMode) {
            case GameMode.HORIZONTAL:
                OnGameOver ();

                float zPos = cubes[checkMatchCube].Position.z;
                float gameModeAddition = 0f;
                // If the missed cube's near z edge lies within 0.1 of z = 0, the ball gets a
                // sideways push away from the cube's side; a cube at z = 2 with half scale 1.95
                // gives 0.05, so the push is -1.
                if (Mathf.Abs (zPos) - cubes[checkMatchCube].Z_Scale / 2f < 0.1f) {
                    gameModeAddition = zPos > 0 ? -1 : 1;
                }
                ball.SimulatePhysicMoving (new Vector3 (Ball.speed, 0, gameModeAddition));

                break;
            case GameMode.VERTICAL:
                // For a cube below y = 0 the ball keeps moving and is destroyed at the cube's
                // height plus the ball offset; otherwise it is destroyed at once where it stands.
                if (cubes[checkMatchCube].Position.y < 0) {
                    ball.SimulatePhysicMoving (Vector3.right * Ball.speed);
                    ball.SimulateDestroyInPoint (cubes[checkMatchCube].Position.y + ballCubeOffset + 0.05f, OnBallDestroyed);
                } else {
                    OnBallDestroyed ();
                    ball.SimulateDestroy (ball.Position, Vector3.forward * Ball.speed);
                }

                break;
        }
    }

    /// <summary>
    /// Called by the second-chance view. On a watched video the failed cube is snapped onto z = 0
    /// or y = 0, the same spot a matched cube gets, and the check moves on; otherwise the game ends
    /// as it would have without the offer.
    /// </summary>
    private void OnSecondChanceViewClosed(bool videoWasWatched) {
        enabled = true;
        secondChanceView.gameObject.SetActive (false);

        ball.ResetTrailEmission();

        if (videoWasWatched) {
            switch (gameMode) {
                case GameMode.HORIZONTAL:
                    Vector3 pos = cubes[checkMatchCube].Position;
                    pos.z = 0f;
                    cubes[checkMatchCube].Position = pos;

                    break;
                case GameMode.VERTICAL:
                    pos = cubes[checkMatchCube].Position;
                    pos.y = 0f;
                    cubes[checkMatchCube].Position = pos;

                    break;
            }

            checkMatchCube = (checkMatchCube + 1) % cubes.Length;
        } else {
            SwitchGameOver();
        }
    }

    /// <summary>
    /// Ends the game and also stops ball updates in FixedUpdate.
    /// </summary>
    private void OnBallDestroyed () {
        OnGameOver();

        updateBall = false;

        if (EventOnBallDestroyed != null) {
            EventOnBallDestroyed ();
        }
    }

    private void OnGameOver() {
        if (EventOnGameOver != null) {
            EventOnGameOver();
        }
        playing = false;
    }

    #region Methods

    #region GameMathics
    /// <summary>
    /// perfectMatch is judged on activeCube, not cubeIndex; both callers pass activeCube.
    /// </summary>
    void CubeMatchBall (int cubeIndex, out bool match, out bool perfectMatch) {
        match = CubeMatchBall (cubeIndex);

        if (gameMode == GameMode.VERTICAL) {
            perfectMatch = Time.time - lastChangeAciveCubeTime < allowedDeltaTimeBetweneChangeActiveCube;
        } else {
            perfectMatch = Mathf.Abs (cubes[activeCube].Position.z) < zAllowedOffset;
        }
    }

    /// <summary>
    /// A cube matches when its offset from the ball line is strictly inside the tolerance: VERTICAL
    /// needs |y| &lt; yAllowedOffset, HORIZONTAL |z| &lt; half its z scale, so a cube at z = 1 with
    /// scale 2 does not match.
    /// </summary>
    bool CubeMatchBall (int cubeIndex) {
        float cubeFirst, cubeSecond;

        if (gameMode == GameMode.VERTICAL) {
            cubeFirst = cubes[cubeIndex].Position.y;
            cubeSecond = yAllowedOffset;
        } else {
            cubeFirst = cubes[cubeIndex].Position.z;
            cubeSecond = cubes[cubeIndex].Z_Scale / 2f;
        }

        return Mathf.Abs (cubeFirst) < cubeSecond;
    }

    /// <summary>
    /// Three separate checks: start taking input once the ball passes cube startPlayingFromCube -
    /// 1, attach camera and theme once it passes cube activeFrom - 1, and recycle the oldest cube,
    /// at most one per frame.
    /// </summary>
    private void UpdateTrack() {
        if (playing && !trackIsActive) {
            if (ball.Position.x > cubes[startPlayingFromCube - 1].Position.x) {
                ChangeAciveCube();
                trackIsActive = true;
            }
        }

        if (!cameraParentedToBall) {
            if (ball.Position.x > cubes[activeFrom - 1].Position.x) {
                cameraParentedToBall = true;
                cameraTr.SetParent(ball.transform);
                theme.Follow(ball.transform);
            }
        }

        if (ball.Position.x - cubes[firstCubeInTrack].Position.x >= replaceCubeDistance) {
            // take distance from cube which is located to z from first index
            Cube lastCube = cubes[(firstCubeInTrack + trackLenght - 1) % trackLenght];

            // The recycled cube goes one unit past the newest cube with y and z mirrored,
            // continuing the alternating pattern, and takes the next gradient.
            cubes[firstCubeInTrack].Replace (new Vector3 (lastCube.Position.x + 1, -lastCube.Position.y, -lastCube.Position.z), GetNextCubeGradient(), false);
            if (gameMode == GameMode.HORIZONTAL) {
                cubes[firstCubeInTrack].CopyZ_Scale (lastCube);
            }
            cubes[firstCubeInTrack].CopyInversed(lastCube);

            // Completes an activation deferred by SetActiveCube.
            if (makeReplacedCubeActive) {
                makeReplacedCubeActive = false;
                canChangeActiveCube = true;
                cubes[firstCubeInTrack].LerpGlow(7f, 0.5f);
                cubes[firstCubeInTrack].OnActive();
            }

            firstCubeInTrack = (firstCubeInTrack + 1) % cubes.Length;
        }
    }

    /// <summary>
    /// Handles one tap; the event fires on every call even when the guard rejects it. An accepted
    /// tap scores the active cube, updates the perfect streak and HORIZONTAL scale, freezes the
    /// cube and moves activeCube on; a match then starts the GlowCubes sweep, which activates the
    /// new cube later, while a miss activates it directly.
    /// </summary>
    private void ChangeAciveCube() {
        if (EventOnChangeActiveCube != null) {
            EventOnChangeActiveCube();
        }
        // The next index must not be firstCubeInTrack, so the active cube never moves onto the
        // oldest cube in the ring.
        if (!makeReplacedCubeActive && canChangeActiveCube 
            && (activeCube + 1) % trackLenght != firstCubeInTrack) {
            // dont break if activeCube == last cube in trackPart

            bool match, perfect;
            Vector3 cubePos = cubes[activeCube].Position;

            float lightingIntensity = cubesGlowAmount;
            bool setCubeActive = false;

            CubeMatchBall (activeCube, out match, out perfect);

            if (perfect) { // perfectMatch, special feature for next cube in track

                perfectCubesInRow++;
                // With scaleCubesAfterInRow 4 and a streak of 2, t is 0.5 and the glow intensity
                // 0.75, halfway from 0.6 to 0.9; at a streak of 4 or more t is 1 and the cube
                // keeps its lighting.
                float t = Mathf.InverseLerp(0, scaleCubesAfterInRow, perfectCubesInRow);
                lightingIntensity = Mathf.Lerp(cubesStartGlowInensity, cubesMaxGlowIntensity, t);

                setCubeActive = t >= 1;
            } else {
                perfectCubesInRow = 0;
            }

            switch (gameMode) {
                case GameMode.VERTICAL:
                    if (match) {
                        cubes[activeCube].Position = new Vector3 (cubePos.x, 0f, cubePos.z);
                        lastChangeAciveCubeTime = Time.time;
                    }

                    break;
                case GameMode.HORIZONTAL:
                    float oldScale = newCubeScale;
                    
                    if (perfect) {
                        // A perfect tap snaps the cube onto the center line.
                        cubes[activeCube].Position = new Vector3 (cubePos.x, cubePos.y, 0f);
                        if (perfectCubesInRow >= scaleCubesAfterInRow) {
                            newCubeScale += zCubeScaleStep;
                        }
                    } else {
                        newCubeScale -= zCubeScaleStep;
                    }

                    newCubeScale = Mathf.Clamp (newCubeScale, cubesMinScale, cubesMaxScale);

                    // Cubes ahead are rescaled only when the clamp let the value change.
                    if (oldScale != newCubeScale) {
                        SetScaleRestCubes (activeCube, newCubeScale, !perfect);
                        if (EventOnScaleCubes != null) {
                            EventOnScaleCubes (newCubeScale > oldScale);
                        }
                    }
                    break;
            }

            canChangeActiveCube = false;
            cubes[activeCube].IsStatic = true;

            activeCube = (activeCube + 1) % cubes.Length;

            if (match) {
                StartCoroutine (GlowCubes (activeCube, 0f, lightingIntensity, setCubeActive));
            } else {
                // On a miss the cube just left is deactivated; Mod turns index 0 - 1 into the last
                // cube.
                cubes[(activeCube - 1).Mod(cubes.Length)].OnUnactive();
                SetActiveCube(activeCube);
            }
        }
    }

    /// <summary>
    /// If the cube is the oldest in the ring or play has stopped, activation is deferred to
    /// UpdateTrack's next recycle and canChangeActiveCube stays false until then.
    /// </summary>
    void SetActiveCube(int activeCube) {
        if (activeCube != firstCubeInTrack && playing) {
            cubes[activeCube].OnActive();
            cubes[activeCube].LerpGlow(7f, 0.7f);
            canChangeActiveCube = true;
        } else {
            makeReplacedCubeActive = true;
        }
    }

    /// <summary>
    /// Walks forward from from + 1 while cubes lie further in x than from, giving each the new z
    /// scale; the walk stops at the oldest cube, which lies behind.
    /// </summary>
    void SetScaleRestCubes (int from, float zScale, bool scaleDown) {
        if (scaleDown) {
            cubeScaleMaterialController.OnScaleDownCubes ();
        } else {
            cubeScaleMaterialController.OnScaleUpCubes ();
        }

        int currentCube = (from + 1) % trackLenght;

        while (cubes[currentCube].Position.x > cubes[from].Position.x) {
            cubes [currentCube].Z_Scale = zScale;
            currentCube = (currentCube + 1) % trackLenght;
        }
    }
    #endregion
    #region Environment
    /// <summary>
    /// Advances the environment blend; before the camera follows the ball the rate is divided by
    /// activeFrom. The blend runs forward from lastThemePersent to desiredThemePercent, wrapping at
    /// 1: from 0.8 to 0.1 percentDelta is 0.3. Lerp clamps _themePercent, so the value rests at the
    /// target until the next gradient call resets it.
    /// </summary>
    void UpdateColors () {
        float speed;
        if (cameraParentedToBall) {
            speed = ballSpeed + acceleration;
        } else {
            speed = (ballSpeed + acceleration) / activeFrom;
        }
        _themePercent += speed * Time.deltaTime;

        float percentDelta;
        if (lastThemePersent >= desiredThemePercent) {
            percentDelta = 1f - lastThemePersent + desiredThemePercent;
        } else {
            percentDelta = desiredThemePercent - lastThemePersent;
        }
        currentThemePercent = Mathf.Lerp (0f, percentDelta, _themePercent);
        currentThemePercent += lastThemePersent;

        // Past 1 the value wraps and the environment moves on to the cube theme pair.
        if (currentThemePercent > 1f) {
            currentThemePercent--;
            enironmentLastTheme = cubeLastTheme;
            enivormentDesiredTheme = cubeDesiredTheme;
        }

        currentThemeColors = GetThemeColors ();
    }

    /// <summary>
    /// Returns the gradient for the next placed cube. With changeThemeInCubes 4 the step is 0.25:
    /// cubes use 0.25, 0.5 and 0.75, and the call that finds 1.0 starts a new pair from the
    /// previous target theme, which may be picked again.
    /// </summary>
    Gradient GetNextCubeGradient () {
        if (cubeColorPercent >= 1f) {
            cubeLastTheme = cubeDesiredTheme;
            cubeDesiredTheme = UnityEngine.Random.Range (0, themes.Length);

            cubeColorPercent = cubeColorStep;
        }


        // Each new cube restarts the environment blend from its current value.
        _themePercent = 0f;
        lastThemePersent = currentThemePercent;
        // Target is the cube position minus percentOffset, wrapped: 0.25 with an offset of 0.5
        // gives 0.75.
        if (percentOffset <= cubeColorPercent) {
            desiredThemePercent = cubeColorPercent - percentOffset;
        } else {
            desiredThemePercent = 1f + cubeColorPercent - percentOffset;
        }

        Gradient newCubeGradient = Gradient.Lerp (themes[cubeLastTheme].cubeGradient, themes[cubeDesiredTheme].cubeGradient, cubeColorPercent);

        cubeColorPercent += cubeColorStep;

        return newCubeGradient;
    }
    #endregion

    #region Glowing

    #region Coroutine Glow

    /// <summary>
    /// Sweeps a glow through the ring one cube per frame from the oldest cube, fading each cube
    /// behind it. At formerActive, the cube just left, it plays the perfect-streak effects or
    /// deactivates it; on reaching to it calls SetActiveCube instead of glowing it. Normally the
    /// loop stops after to; when to is the oldest cube, lastIndex equals the start and the loop
    /// goes once around the whole ring.
    /// </summary>
    IEnumerator GlowCubes (int to, float delay, float intencity, bool remainLighting) {
        if (EventOnCubesGlow != null) {
            EventOnCubesGlow ();
        }

        // Copied because UpdateTrack may advance the field while the coroutine runs across frames.
        int firstCubeInTrack = this.firstCubeInTrack;
        int currentCubeIndex = firstCubeInTrack;
        Cube previousCube = cubes[currentCubeIndex];

        int formerActive = (to - 1).Mod(trackLenght);
        int lastIndex = to == firstCubeInTrack ? to : (to + 1) % trackLenght;

        cubes[currentCubeIndex].Glow (intencity);
        yield return null;
        do {
            previousCube.LerpGlow (2f, 0f);
            if (currentCubeIndex == formerActive) {
                if (to == firstCubeInTrack) {
                    cubes[currentCubeIndex].LerpGlow(2f, 0f);
                }
                if (remainLighting) {
                    cubesScaleParticle.Stop ();
                    cubesScaleParticle.transform.position = cubes[currentCubeIndex].Position + new Vector3 (0, 2.5f, 0);
                    cubesScaleParticle.Play ();
                    bloom.Flash (0.05f, .5f, 1f);
                    if (EventOnBloomEffect != null) {
                        EventOnBloomEffect();
                    }

                    cubes [currentCubeIndex].OnPerfect ();
                } else {
                    cubes [currentCubeIndex].OnUnactive ();
                }
            }

            if (currentCubeIndex == to) {
                SetActiveCube (to);
            } else {
                cubes[currentCubeIndex].Glow (intencity);
            }

            previousCube = cubes[currentCubeIndex];
            currentCubeIndex = (currentCubeIndex + 1) % trackLenght;

            yield return null;
        } while (currentCubeIndex != lastIndex);
    }
    #endregion

    #endregion

    #region Get themes
    /// <summary>
    /// Blends fog, background and ball colors of the environment theme pair at currentThemePercent.
    /// </summary>
    public ThemeColors GetThemeColors () {
        ThemeColors result;

        result.fog = Color32.Lerp (themes[enironmentLastTheme].fogColor, themes[enivormentDesiredTheme].fogColor, currentThemePercent);
        result.background = Color32.Lerp (themes[enironmentLastTheme].backgroundColor, themes[enivormentDesiredTheme].backgroundColor, currentThemePercent);
        result.ball = Color32.Lerp (themes[enironmentLastTheme].ballColor, themes[enivormentDesiredTheme].ballColor, currentThemePercent);

        return result;
    }
    #endregion

    /// <summary>
    /// Swaps in a preview ball and plays with simulated input; after previewTime the UI reset is
    /// requested, and EndBallPreview restores the player's ball.
    /// </summary>
    public void StartBallPreview (Ball previewBall, float previewTime) {
        ballPreviewTimer = DelayedAction (previewTime, UI.Instance.ResetScreen);
        StartCoroutine (ballPreviewTimer);
        isBallPreview = true;
        simaulateInputByComputer = true;

        activeBallHolder = ball;
        ball = previewBall;
        ball.Position = new Vector3 (startX_Pos, ballCubeOffset, 0f);
        OnStartGame ();
    }

    /// <summary>
    /// Must follow StartBallPreview: stops the timer, resets the round, restores the held ball and
    /// returns the preview ball to the caller.
    /// </summary>
    public Ball EndBallPreview () {
        StopCoroutine (ballPreviewTimer);
        Reset ();
        isBallPreview = false;
        simaulateInputByComputer = false;

        Ball disactiveBall = ball;
        ball = activeBallHolder;

        return disactiveBall;
    }

    /// <summary>
    /// Turns the delay into an absolute end time and polls once per frame until it passes.
    /// </summary>
    IEnumerator DelayedAction (float delay, Action action) {
        delay += Time.time;
        while (delay > Time.time) {
            yield return null;
        }

        action ();
    }
    #endregion

    #region Outside Methods

    /// <summary>
    /// Swaps the ball and puts the new one at the start; the caller gets the old ball back.
    /// </summary>
    public Ball ExchangeBalls (Ball newBall) {
        Ball disactiveBall = ball;
        ball = newBall;
        ball.Position = new Vector3 (startX_Pos, ballCubeOffset, 0f);

        return disactiveBall;
    }

    #region Material controller methods

    public void OnCubesScaled () {
        cubeScaleMaterialController.LerpAlphaTo = 0;
    }
    #endregion
    #endregion
}

#region Some other classes
/// <summary>
/// Mod returns a remainder in 0..n-1 even for negative k: (-1).Mod(5) is 4, where C#'s % alone
/// gives -1.
/// </summary>
public static class AdditionalFunctions {
    public static int Mod (this int k, int n) {
        int remain = k % n;
        return remain < 0 ? remain + n : remain;
    }
}
#endregion
