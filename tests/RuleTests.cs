/*
 * Checks, one at a time, the rules the features depend on: integer Mod, Gradient arithmetic, cube
 * mesh colouring, ball ownership, cash feedback, DataPair, the ItemHolder pool, theme switching,
 * cube stopping in each mode and the leaderboard-to-best-score sync. Most of these tests still
 * build a full scene with Play.Start, because ItemHolder, ThemesController and the cash UI are
 * reached through it.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the game's features rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void ModWrapsNegativesIntoTheRing()
    {
        // For these cases Mod lands in 0..9 for a modulus of 10: -1 gives 9, -10 gives 0 and 13
        // gives 3.
        Assert.Equal(9, (-1).Mod(10));
        Assert.Equal(0, (-10).Mod(10));
        Assert.Equal(3, 13.Mod(10));
    }

    [Fact]
    public void GradientsLerpAndGlowTowardsWhite()
    {
        Gradient dark = new Gradient(new Color32(100, 0, 200, 255), new Color32(0, 50, 100, 255));
        Gradient light = new Gradient(new Color32(200, 100, 0, 255), new Color32(100, 150, 0, 255));

        // Lerp at 0.5 averages each channel. The top colour's red is (100+200)/2 = 150 and its
        // blue is (200+0)/2 = 100.
        Gradient half = Gradient.Lerp(dark, light, 0.5f);
        Assert.Equal(new Color32(150, 50, 100, 255), half.topColor);
        Assert.Equal(new Color32(50, 100, 50, 255), half.bottomColor);
        // Glow(0.5) moves each channel halfway to 255 and drops the fraction. Red 100 becomes 177
        // and green 0 becomes 127. Glow(1) gives pure white.
        Gradient glow = Gradient.Glow(0.5f, dark);
        Assert.Equal(new Color32(177, 127, 227, 255), glow.topColor);
        Assert.Equal(new Color32(127, 152, 177, 255), glow.bottomColor);
        Assert.Equal(new Color32(255, 255, 255, 255), Gradient.Glow(1f, dark).topColor);
    }

    [Fact]
    public void ACubesGradientPaintsItsOwnMeshBottomAndTop()
    {
        Host host = Play.Start();
        Cube cube = Play.Cubes(host)[0], other = Play.Cubes(host)[1];
        Color32 top = new Color32(1, 2, 3, 255), bottom = new Color32(9, 8, 7, 255);

        // Setting a cube's Gradient writes the colors32 of its own mesh. Vertices 1, 2, 8 and 11
        // get the bottom colour and the other 8 of the 12 get the top colour. Cube 1's mesh is
        // left as it was.
        cube.Gradient = new Gradient(top, bottom);
        Color32[] colors = cube.GetComponentInChildren<MeshFilter>().mesh.colors32;
        int[] bottoms = { 1, 2, 8, 11 };
        for (int i = 0; i < 12; i++)
            Assert.Equal(bottoms.Contains(i) ? bottom : top, colors[i]);
        Assert.Equal(new Gradient(top, bottom), cube.Gradient);
        Assert.NotEqual(top, other.GetComponentInChildren<MeshFilter>().mesh.colors32[0]);
    }

    [Fact]
    public void ABallIsBoughtByItsFlagItsVideosOrFromScratch()
    {
        Play.Start();
        Ball gold = ItemHolder.Instance.Get(1), classic = ItemHolder.Instance.Get(0);

        // Gold counts as bought once AdWatched reaches 50, or when its flag is set. Classic at
        // index 0 stays bought even after its flag is cleared.
        Assert.False(gold.Bought);
        gold.AdWatched = 49;
        Assert.False(gold.Bought);
        gold.AdWatched = 50;
        Assert.True(gold.Bought);
        gold.AdWatched = 0;
        gold.Bought = true;
        Assert.True(gold.Bought);
        gold.Bought = false;
        Assert.False(gold.Bought);
        classic.Bought = false;
        Assert.True(classic.Bought);
    }

    [Fact]
    public void CashGainsPlayTheAddClipAndLossesShowTheMinus()
    {
        Host host = Play.Start(1, () => PlayerPrefs.SetInt("Cash", 4));

        // Raising Cash by 3 plays Cash Add and shows 7. Lowering it by 2 plays Cash Minus, shows 5
        // and writes -2 to the minus label.
        host.scene.ui.Cash += 3;
        string screen = host.Run("wait 0.1");
        Assert.Contains("Cash Add", screen);
        Assert.Contains("cash 7", screen);
        host.scene.ui.Cash -= 2;
        screen = host.Run("wait 0.1");
        Assert.Contains("Cash Minus", screen);
        Assert.Contains("cash 5", screen);
        Assert.Equal("-2", host.scene.minus.text);
    }

    [Fact]
    public void ADataPairRemembersOneLevel()
    {
        DataPair<int> pair = new DataPair<int>(1);

        // A DataPair keeps one earlier value. After 3 and then 4 are set, Recover restores 3, and
        // a second Recover stays at 3 because 1 is no longer kept.
        pair.RememberAndSet(2);
        Assert.Equal(2, pair.current);
        pair.Recover();
        Assert.Equal(1, pair.current);
        pair.RememberAndSet(3);
        pair.RememberAndSet(4);
        pair.Recover();
        pair.Recover();
        Assert.Equal(3, pair.current);
    }

    [Fact]
    public void TheItemHolderReusesParkedBalls()
    {
        Play.Start();
        Ball first = ItemHolder.Instance.Get(1);

        // Put parks the ball inactive, and the next Get(1) hands back that same instance, active
        // again. A second Get while it is still out builds a new ball, after which Length reads 3.
        ItemHolder.Instance.Put(first);
        Assert.False(first.gameObject.activeInHierarchy);
        Assert.Same(first, ItemHolder.Instance.Get(1));
        Assert.True(first.gameObject.activeInHierarchy);
        Ball second = ItemHolder.Instance.Get(1);
        Assert.NotSame(first, second);
        Assert.Equal(3, ItemHolder.Instance.Length);
    }

    [Fact]
    public void AChangedThemeIsRecoveredAndASetThemeIsSaved()
    {
        Host host = Play.Start();
        GameTheme[] themes = host.scene.themes;
        GameObject water = Play.Field<Drawable>(themes[2], "water").gameObject;
        // The fog theme's background isn't made yet: a reset leaves it so, and hiding it makes it hidden.
        themes[1].Reset();
        themes[1].Active = false;
        Assert.False(Play.Field<Drawable>(themes[1], "background").gameObject.activeInHierarchy);
        Assert.False(host.scene.gameplay.Fog.enabled);

        // ChangeTheme(1) swaps the active theme without saving it. RecoverTheme brings Water back
        // with the fog off, and ACTIVE_THEME is still unset, so it reads as the -1 default.
        ThemesController.instance.ChangeTheme(1);
        Assert.Same(themes[1], ThemesController.instance.ActiveTheme);
        Assert.False(water.activeInHierarchy);
        Assert.True(host.scene.gameplay.Fog.enabled);
        ThemesController.instance.RecoverTheme();
        Assert.Same(themes[2], ThemesController.instance.ActiveTheme);
        Assert.True(water.activeInHierarchy);
        Assert.False(host.scene.gameplay.Fog.enabled);
        Assert.Equal(-1, PlayerPrefs.GetInt(ThemesController.ACTIVE_THEME, -1));

        // SetTheme(0) is the call that saves the index and hands the theme to gameplay.
        ThemesController.instance.SetTheme(0);
        Assert.Equal(0, PlayerPrefs.GetInt(ThemesController.ACTIVE_THEME, -1));
        Assert.Same(themes[0], Play.Field<GameTheme>(host.scene.gameplay, "theme"));
    }

    [Fact]
    public void AHorizontalCubeStopsWhereTappedUnlessPerfectAndCountsWhileOnTheTrack()
    {
        Host host = Play.Start(GameMode.HORIZONTAL);
        host.Run("play");

        // A good tap freezes the horizontal cube at its offset for the next 30 frames, while a
        // perfect tap snaps it to z = 0. Both taps count, so the score reaches 2 with no second
        // chance shown.
        Cube good = Play.Good(host);
        float z = good.Position.z;
        host.Frames(30);
        Assert.Equal(z, good.Position.z);
        Cube perfect = Play.Perfect(host);
        Assert.Equal(0f, perfect.Position.z);
        Play.Until(host, () => host.scene.score.text == "2");
        Assert.False(host.scene.secondChance.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AVerticalCubeSnapsToTheTrackAndQuickTapsMakeAStreak()
    {
        Host host = Play.Start(GameMode.VERTICAL);
        host.Run("play");

        // Vertical cubes snap to y = 0 even on a good tap. Four good taps in a row give a bloom
        // flash within one second.
        Cube good = Play.Good(host);
        Assert.Equal(0f, good.Position.y);
        for (int i = 0; i < 3; i++)
            Assert.Equal(0f, Play.Good(host).Position.y);
        Play.Until(host, () => host.scene.bloom.flashes.Count > 0, 1f);
    }

    [Fact]
    public void AHigherLeaderboardScoreBecomesTheSavedBestScore()
    {
        // A score of 30 reported before the Host exists beats the saved 5. On start it replaces
        // the saved best, and the menu shows best 30.
        Host host = Play.Start(1, () => {
            PlayerPrefs.SetInt(UI.PLAYER_BEST_SCORE, 5);
            PlayGamesPlatform.Activate().ReportScore(30, Cloud.MainLeaderboardID, ok => { });
        });

        Assert.Equal(30, PlayerPrefs.GetInt(UI.PLAYER_BEST_SCORE, 0));
        Assert.Contains("best 30", host.Screen());
    }

    [Fact]
    public void OnAFirstStartTheShownThemeIsTheActiveOneInTheMenu()
    {
        Host host = Play.Start();
        host.Run("themes");

        // On a fresh start theme 2 is active, so selecting it offers neither preview nor set,
        // while theme 0 offers both.
        Assert.Contains("preview off  set off", host.Run("theme 2"));
        Assert.Contains("preview on  set on", host.Run("theme 0"));
    }

    [Fact]
    public void AVideoWatchedInTheShopAfterASecondChanceOfferCounts()
    {
        // The shop is opened and closed, and a second chance is declined. After that, back from
        // the first ball reaches Ball Video, and its first video still counts as 1/3.
        Host host = Play.Start(GameMode.HORIZONTAL);
        host.Run("balls");
        host.Run("key Escape");
        host.Run("play");
        Play.Miss(host);
        Play.Until(host, () => host.Screen().Contains("second chance"));
        host.Run("nothanks");
        Play.Until(host, () => host.Screen().Contains("[game over]"));
        host.Run("home");
        host.Run("balls");
        host.Run("back");

        Assert.Contains("videos 1/3", host.Run("watchad"));
    }
}
