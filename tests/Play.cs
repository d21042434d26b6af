using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The engine stand-in keeps static state, as Unity's does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene on a clean device and plays it as the example's commands do.
/// </summary>
static class Play
{
    public static Host Start(int seed = 1, Action before = null)
    {
        PlayerPrefs.DeleteAll();
        Field<Dictionary<string, long>>(PlayGamesPlatform.Instance, "bestScores").Clear();
        before?.Invoke();
        return new Host(seed);
    }

    // The mode of a round is drawn at random, so this looks for a seed that starts with the one asked for.
    public static Host Start(GameMode mode, Action before = null)
    {
        for (int seed = 1; ; seed++)
        {
            Host host = Start(seed, before);
            if (Mode(host) == mode)
                return host;
        }
    }

    public static T Field<T>(object target, string name) { return Scene.Get<T>(target, name); }

    public static GameMode Mode(Host host) { return Field<GameMode>(host.scene.gameplay, "gameMode"); }

    public static Ball Ball(Host host) { return Field<Ball>(host.scene.gameplay, "ball"); }

    public static Cube[] Cubes(Host host) { return Field<Cube[]>(host.scene.gameplay, "cubes"); }

    public static Cube Active(Host host) { return Cubes(host)[Field<int>(host.scene.gameplay, "activeCube")]; }

    public static float Offset(Cube cube, GameMode mode) { return mode == GameMode.VERTICAL ? cube.Position.y : cube.Position.z; }

    // Waits until the active cube can be stopped with its offset as asked, then taps.
    public static Cube TapWhen(Host host, Func<float, bool> offset)
    {
        for (int i = 0; i < 600; i++)
        {
            if (Field<bool>(host.scene.gameplay, "trackIsActive") && Field<bool>(host.scene.gameplay, "canChangeActiveCube")
                && offset(Offset(Active(host), Mode(host))))
            {
                Cube cube = Active(host);
                host.Run("tap");
                return cube;
            }
            host.Frames(1);
        }
        throw new Xunit.Sdk.XunitException("the active cube never came as asked");
    }

    public static Cube Perfect(Host host) { return TapWhen(host, o => Math.Abs(o) < 0.1f); }

    public static Cube Good(Host host) { return TapWhen(host, o => Math.Abs(o) > 0.45f && Math.Abs(o) < 0.85f); }

    public static Cube Miss(Host host) { return TapWhen(host, o => Math.Abs(o) > 1.5f); }

    public static void Until(Host host, Func<bool> condition, float seconds = 10f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++)
            host.Frames(1);
        Assert.True(condition(), "it never came to pass");
    }

    // What the game printed (log lines, opened addresses, the leaderboard) while the action ran.
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }
}
