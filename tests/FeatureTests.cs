/*
 * Drives the example's scene end to end through its text commands. Each test starts a fresh Host
 * with Play.Start, which wipes PlayerPrefs and the platform's best scores, runs an optional setup
 * action, then builds the scene. Commands go in through host.Run, and results are read from the
 * screen text, printed output or private fields via Play.Field. Steps that depend on timing use
 * Play's tap helpers and Play.Until, which advance frames until a condition holds. Tests that need
 * a given GameMode use the overload of Play.Start that searches seeds.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game does, from the start of the scene, through the commands that
/// the example takes.
/// </summary>
public class FeatureTests
{
    /// <summary>
    /// Calls Appodeal.initialize with the app key and a zero second argument. Tests that expect a
    /// miss to go straight to game over, or a video to fail with BallInfo NoVideo, call this first.
    /// ASecondChance skips it and is offered a second chance instead.
    /// </summary>
    static void NoVideo() { Appodeal.initialize(Ad.AppKey, 0); }

    [Fact]
    public void StartShowsTheMenuWithATrackAndTheSavedScores()
    {
        // The setup action runs after PlayerPrefs is wiped and before the Host is built, so the
        // very first menu screen shows these saved values.
        Host host = Play.Start(1, () => { PlayerPrefs.SetInt(UI.PLAYER_BEST_SCORE, 7); PlayerPrefs.SetInt("Cash", 12); });

        Assert.StartsWith("[menu] score 0  cash 12  best 7", host.Screen());
        // A fresh track lays out its 12 cubes at x = 0, 1, ..., 11, one unit apart. The reset
        // tests compare against this same layout.
        Assert.Equal(Enumerable.Range(0, 12).Select(x => (float)x), Play.Cubes(host).Select(c => c.Position.x));
        // The private playing flag stays false until the play command.
        Assert.False(Play.Field<bool>(host.scene.gameplay, "playing"));
    }

    [Theory]
    [InlineData(GameMode.HORIZONTAL)]
    [InlineData(GameMode.VERTICAL)]
    public void ARoundCountsPassedCubesAndEndsOnAMiss(GameMode mode)
    {
        // Seeds are tried from 1 upward until the drawn mode matches, so each theory case gets a
        // round in the mode it asks for.
        Host host = Play.Start(mode);
        NoVideo();
        Assert.Contains("[game]", host.Run("play"));
        // Two perfect taps pass two cubes and the miss ends the round. The score label only
        // reaches 2 after later frames, so it is polled with Play.Until.
        Play.Perfect(host);
        Play.Perfect(host);
        Play.Miss(host);
        Play.Until(host, () => host.scene.score.text == "2");
        Play.Until(host, () => host.Screen().Contains("[game over]"));

        // Nothing was saved before, so a score of 2 beats the default best of 0: the result reads
        // NEW_BEST and 2 is saved.
        Assert.Equal("2", host.scene.finalScore.text);
        Assert.Equal(UI.NEW_BEST, host.scene.result.text);
        Assert.Equal(2, PlayerPrefs.GetInt(UI.PLAYER_BEST_SCORE, 0));

        // After restart, a miss scores 0, which does not beat the saved 2. The result is NICE_TRY
        // and the saved best stays at 2.
        host.Run("restart");
        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("[game over]"));
        Assert.Equal("0", host.scene.finalScore.text);
        Assert.Equal(UI.NICE_TRY, host.scene.result.text);
        Assert.Equal(2, PlayerPrefs.GetInt(UI.PLAYER_BEST_SCORE, 0));
        host.Run("home");
        // The leaderboard prints its best score to the console, so Play.Printed captures it.
        Assert.Contains("best 2", Play.Printed(() => host.Run("leaderboard")));
    }

    [Fact]
    public void APerfectStreakLightsPickupsForCashAndWidensTheCubes()
    {
        Host host = Play.Start(GameMode.HORIZONTAL);
        NoVideo();
        host.Run("play");
        // The cube after the good one is found by wrapping its index round the 12 cubes, so index
        // 11 gives 0. The streak only starts once that cube's Z_Scale reads 1.75.
        Cube good = Play.Good(host);
        Cube next = Play.Cubes(host)[(Array.IndexOf(Play.Cubes(host), good) + 1) % 12];
        Play.Until(host, () => next.Z_Scale == 1.75f);

        Play.Perfect(host);
        Play.Perfect(host);
        // Two perfect taps in a row give no bloom flash. The third gives one flash, lights that
        // cube's pickup and snaps the cube to z = 0.
        Assert.Empty(host.scene.bloom.flashes);
        Cube third = Play.Perfect(host);
        Play.Until(host, () => host.scene.bloom.flashes.Count == 1);
        Assert.True(Play.Field<Lighting>(third, "lighting").Active);
        Assert.Equal(0f, third.Position.z);
        // After the third perfect tap, the active cube's Z_Scale grows past 1.99 and the lit
        // pickup puts 1 on the cash label.
        Play.Until(host, () => Play.Active(host).Z_Scale > 1.99f);
        Play.Until(host, () => host.scene.cash.text == "1");
    }

    [Fact]
    public void ASecondChanceContinuesPastTheMissedCubeOrEndsTheRound()
    {
        Host host = Play.Start(GameMode.HORIZONTAL);
        host.Run("play");
        // Without NoVideo, a miss brings up the second chance offer, and gameplay stays disabled
        // while the offer shows.
        Cube missed = Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("second chance"));
        Assert.False(host.scene.gameplay.enabled);

        // continue re-enables gameplay and snaps the missed cube onto the track at z = 0, and the
        // ball then rolls on past it. A second miss in the same round is offered the chance again,
        // and nothanks ends the round.
        host.Run("continue");
        Assert.True(host.scene.gameplay.enabled);
        Assert.DoesNotContain("second chance", host.Screen());
        Assert.Equal(0f, missed.Position.z);
        Play.Until(host, () => Play.Ball(host).Position.x > missed.Position.x + 0.5f);
        Assert.True(Play.Field<bool>(host.scene.gameplay, "playing"));

        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("second chance"));
        host.Run("nothanks");
        Play.Until(host, () => host.Screen().Contains("[game over]"));
    }

    [Fact]
    public void RestartAndHomeResetTheTrack()
    {
        Host host = Play.Start(GameMode.HORIZONTAL);
        NoVideo();
        host.Run("play");
        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("[game over]"));

        // restart goes straight into a new round: playing is true, the ball is back near x = 0 and
        // the cubes are back at x = 0..11.
        Assert.Contains("[game]", host.Run("restart"));
        Assert.True(Play.Field<bool>(host.scene.gameplay, "playing"));
        Assert.True(Play.Ball(host).Position.x < 0.1f);
        Assert.Equal(Enumerable.Range(0, 12).Select(x => (float)x), Play.Cubes(host).Select(c => c.Position.x));

        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("[game over]"));
        // home, unlike restart, leaves playing false with the ball at exactly x = 0.
        Assert.Contains("[menu]", host.Run("home"));
        Assert.False(Play.Field<bool>(host.scene.gameplay, "playing"));
        Assert.Equal(0f, Play.Ball(host).Position.x);
    }

    [Fact]
    public void TheShopWrapsAroundAndShowsPricesAndButtons()
    {
        // With 10 cash, Ball Gold at price 10 is affordable, so its BUY is on, while Ball Video at
        // 500 shows BUY off. forward from the last ball wraps to Ball Classic, and back from the
        // first wraps to Ball Video.
        Host host = Play.Start(1, () => PlayerPrefs.SetInt("Cash", 10));

        Assert.Contains("shop: Ball Classic  price 0  videos 0/0  [SET] off  preview off", host.Run("balls"));
        Assert.Contains("shop: Ball Gold  price 10  videos 0/50  [BUY]  preview on", host.Run("forward"));
        Assert.Contains("shop: Ball Video  price 500  videos 0/3  [BUY] off  preview on", host.Run("forward"));
        Assert.Contains("shop: Ball Classic", host.Run("forward"));
        Assert.Contains("shop: Ball Video", host.Run("back"));
        Assert.Contains("[menu]", host.Run("key Escape"));
        // Escape in the shop returns to the menu and deactivates the shop object.
        Assert.False(host.scene.shop.activeInHierarchy);
    }

    [Fact]
    public void BuyingWithCashUnlocksTheBallAndSetMakesItTheNextRoundsBall()
    {
        Host host = Play.Start(1, () => PlayerPrefs.SetInt("Cash", 15));
        host.Run("balls");
        host.Run("forward");

        // 15 cash minus Gold's price of 10 leaves 5. The minus label shows -10 and the button
        // turns to SET.
        string screen = host.Run("buy");
        Assert.Contains("cash 5", screen);
        Assert.Contains("BallInfo Unlock", screen);
        Assert.Contains("[SET]  preview on", screen);
        Assert.Equal("-10", host.scene.minus.text);

        // The second buy press acts as SET: ball 1 becomes GameInfo.ActiveBall, and both SET and
        // preview turn off.
        Assert.Contains("[SET] off  preview off", host.Run("buy"));
        Assert.Equal(1, GameInfo.ActiveBall);
        host.Run("key Escape");
        host.Run("play");
        Assert.Equal("Ball Gold", Play.Ball(host).name);
        Assert.True(Play.Ball(host).gameObject.activeInHierarchy);

        // A new Host built on the same PlayerPrefs, without Play.Start wiping them, still spawns
        // Ball Gold, so the choice was saved.
        host = new Host(2);
        Assert.Equal("Ball Gold", Play.Ball(host).name);
    }

    [Fact]
    public void CashEarnedInARoundMakesTheLastViewedBallBuyableWhenTheShopReopens()
    {
        // 9 cash is one short of Gold's price of 10, so BUY is off. Three perfect taps light a
        // pickup worth 1, which brings cash to 10. When the shop reopens it shows Gold again, now
        // with BUY on.
        Host host = Play.Start(GameMode.HORIZONTAL, () => PlayerPrefs.SetInt("Cash", 9));
        NoVideo();
        host.Run("balls");
        Assert.Contains("shop: Ball Gold  price 10  videos 0/50  [BUY] off", host.Run("forward"));
        host.Run("key Escape");
        host.Run("play");
        for (int i = 0; i < 3; i++)
            Play.Perfect(host);
        Play.Until(host, () => host.scene.cash.text == "10");
        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("[game over]"));
        host.Run("home");

        Assert.Contains("shop: Ball Gold  price 10  videos 0/50  [BUY]  preview on", host.Run("balls"));
    }

    [Fact]
    public void WatchedVideosUnlockABallAtItsAdPrice()
    {
        // Each watchad on Ball Video counts one video, giving 1/3 and then 2/3. At 3/3 the ball
        // unlocks without any cash and shows SET.
        Host host = Play.Start();
        host.Run("balls");
        host.Run("forward");
        host.Run("forward");

        Assert.Contains("videos 1/3  [BUY] off", host.Run("watchad"));
        Assert.Contains("videos 2/3  [BUY] off", host.Run("watchad"));
        string screen = host.Run("watchad");
        Assert.Contains("videos 3/3  [SET]  preview on", screen);
        Assert.Contains("BallInfo Unlock", screen);

        // After NoVideo, watching a video for Ball Gold fails: BallInfo NoVideo is shown and the
        // count stays at 0/50.
        NoVideo();
        host.Run("back");
        screen = host.Run("watchad");
        Assert.Contains("BallInfo NoVideo", screen);
        Assert.Contains("videos 0/50", screen);
    }

    [Fact]
    public void APreviewPlaysTheChosenBallByComputerThenReturnsToTheShop()
    {
        Host host = Play.Start();
        Ball own = Play.Ball(host);
        host.Run("balls");
        host.Run("forward");

        // previewball swaps in Ball Gold and plays the round by computer. After 120 frames the
        // ball has moved past x = 1.
        Assert.Contains("[preview]", host.Run("previewball"));
        Assert.Equal("Ball Gold", Play.Ball(host).name);
        Assert.True(Play.Field<bool>(host.scene.gameplay, "playing"));
        host.Frames(120);
        Assert.True(Play.Ball(host).Position.x > 1f);

        // Within 5 seconds the preview returns to the shop. It puts back the same Ball instance
        // the player owned and clears both playing and simaulateInputByComputer.
        Play.Until(host, () => host.Screen().Contains("[shop]"), 5f);
        Assert.Same(own, Play.Ball(host));
        Assert.False(Play.Field<bool>(host.scene.gameplay, "playing"));
        Assert.False(Play.Field<bool>(host.scene.gameplay, "simaulateInputByComputer"));
        Assert.Contains("shop: Ball Gold", host.Run("wait 0.1"));
    }

    [Fact]
    public void ThemesArePreviewedAndSetAndEachColoursWhatItOwns()
    {
        Host host = Play.Start();
        // themes[2] is Water, which is active on a fresh start. Its water mesh is tinted with the
        // current fog colour, and its vertices move between frames; vertex 40 is one sampled
        // point.
        GameTheme[] themes = host.scene.themes;
        Drawable water = Play.Field<Drawable>(themes[2], "water");
        Mesh waves = water.GetComponent<MeshFilter>().mesh;
        Assert.Equal((Color)Gameplay.currentThemeColors.fog, water.GetComponent<MeshRenderer>().sharedMaterial.GetColor(Lighting.COLOR));
        float y = waves.vertices[40].y;
        host.Frames(10);
        Assert.NotEqual(y, waves.vertices[40].y);

        host.Run("themes");
        // Selecting theme 0 marks it [x] while Water stays active. previewtheme makes theme 0
        // active and hides the water, and Escape brings Water back.
        Assert.Contains("themes: 0[x] 1[ ] 2[ ]  preview on  set on  active Water", host.Run("theme 0"));
        host.Run("previewtheme");
        Assert.Same(themes[0], ThemesController.instance.ActiveTheme);
        Assert.False(water.gameObject.activeInHierarchy);
        Assert.Equal((Color)Gameplay.currentThemeColors.fog, host.scene.camera.backgroundColor);
        Assert.Contains("active Water", host.Run("key Escape"));
        Assert.True(water.gameObject.activeInHierarchy);

        // settheme saves index 1 under ACTIVE_THEME, hands the theme to gameplay and turns its fog
        // on. After play starts, the fog colour and the background material follow
        // currentThemeColors.
        host.Run("theme 1");
        Assert.Contains("preview off  set off  active Fog", host.Run("settheme"));
        Assert.Equal(1, PlayerPrefs.GetInt(ThemesController.ACTIVE_THEME, 2));
        Assert.Same(themes[1], Play.Field<GameTheme>(host.scene.gameplay, "theme"));
        Assert.True(host.scene.gameplay.Fog.enabled);
        host.Run("key Escape");
        host.Run("play");
        host.Frames(30);
        Drawable background = Play.Field<Drawable>(themes[1], "background");
        Assert.Equal((Color)Gameplay.currentThemeColors.fog, RenderSettings.fogColor);
        Assert.Equal((Color)Gameplay.currentThemeColors.background, background.GetComponent<MeshRenderer>().material.GetColor(Lighting.COLOR));
    }

    [Fact]
    public void TheLeaderboardSignsInAndTakesTheLocalBestScore()
    {
        Host host = Play.Start(1, () => PlayerPrefs.SetInt(UI.PLAYER_BEST_SCORE, 9));

        // Building the Host leaves the local user signed in. The printed leaderboard shows the
        // saved best of 9 under MainLeaderboardID.
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("leaderboard " + Cloud.MainLeaderboardID + ": best 9", Play.Printed(() => host.Run("leaderboard")));
    }

    [Fact]
    public void RateOpensTheStoreAddress()
    {
        Host host = Play.Start();

        // rate prints the address it opens.
        Assert.Contains("open: " + Cloud.AppMarketLink, Play.Printed(() => host.Run("rate")));
    }

    [Fact]
    public void EscapeTwiceWithinASecondQuitsAndSavesTheCash()
    {
        // Buying Gold for 10 leaves 2 cash, which is the value the quit must save.
        Host host = Play.Start(1, () => PlayerPrefs.SetInt("Cash", 12));
        host.Run("balls");
        host.Run("forward");
        host.Run("buy");
        host.Run("key Escape");

        // The first Escape in the menu shows UI Exit. After 1.2 seconds that window has passed, so
        // the next Escape only starts a new one, and the Escape after that quits.
        Assert.Contains("UI Exit", host.Run("key Escape"));
        host.Run("wait 1.2");
        Assert.False(Engine.HasQuit);
        host.Run("key Escape");
        Assert.False(Engine.HasQuit);
        host.Run("key Escape");
        Assert.True(Engine.HasQuit);
        Assert.Equal(2, PlayerPrefs.GetInt("Cash", 0));
    }

    [Fact]
    public void SpacePaintsTheCubesWithThePickerAndRResetsTheTrack()
    {
        Host host = Play.Start();
        // themePicker is a ColorTheme held by gameplay. Space copies its cube gradient onto every
        // cube and its fog colour into RenderSettings.
        ColorTheme picker = Play.Field<ColorTheme>(host.scene.gameplay, "themePicker");

        host.Run("key Space");
        Assert.All(Play.Cubes(host), c => Assert.Equal(picker.cubeGradient, c.Gradient));
        Assert.Equal((Color)picker.fogColor, RenderSettings.fogColor);

        host.Run("play");
        host.Run("wait 2");
        // R in the middle of a round stops play and puts the ball and cubes back at their start
        // positions.
        host.Run("key R");
        Assert.Equal(0f, Play.Ball(host).Position.x);
        Assert.False(Play.Field<bool>(host.scene.gameplay, "playing"));
        Assert.Equal(Enumerable.Range(0, 12).Select(x => (float)x), Play.Cubes(host).Select(c => c.Position.x));
    }

    [Fact]
    public void ABallThatBreaksInVerticalModeShattersAndTheCameraShakes()
    {
        // In vertical mode a miss breaks the ball. The loop runs up to 600 steps of 0.02 s until
        // Camera Shake is printed, and it keeps all the printed text so that UI Flash can be
        // checked as well.
        Host host = Play.Start(GameMode.VERTICAL);
        NoVideo();
        host.Run("play");
        Play.Miss(host);
        GameObject pieces = Play.Field<DestructibleObject>(Play.Ball(host), "destructibleBall").gameObject;
        string played = "";
        for (int i = 0; i < 600 && !played.Contains("Camera Shake"); i++)
            played += host.Run("wait 0.02");

        Assert.Contains("UI Flash", played);
        Assert.True(pieces.activeInHierarchy);
        Assert.False(Play.Ball(host).PhysicActive);
    }

    [Fact]
    public void TheDebugMoverGoesBackAndForthAndLogsTheColourCount()
    {
        Host host = null;
        // Starting the scene logs 12. The debug cube then moves along z, reaching about 7 after
        // 2.5 s and about 17 after 5 more seconds.
        Assert.Contains("log: 12", Play.Printed(() => host = Play.Start()));
        Transform mover = host.scene.debugCube.transform;

        host.Run("wait 2.5");
        Assert.InRange(mover.position.z, 6.9f, 7.1f);
        host.Run("wait 5");
        Assert.InRange(mover.position.z, 16.9f, 17.1f);
    }
}
