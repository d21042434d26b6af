using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads the scene, runs the frame loop, turns typed commands into taps, keys and
/// button clicks, and tells what the screen would show.
/// </summary>
public class Host
{
    // Frames run after a click or a key, so that the clips it starts can play.
    public const int Settle = 5;

    public readonly Scene scene;
    string screen = "menu";

    public Host(int seed = 1, bool simulateInput = false)
    {
        scene = Scene.Build(seed, simulateInput);
        Frames(1);
    }

    public void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.HasQuit; i++)
            Engine.Frame();
    }

    public string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return Screen();
        string command = string.Join(" ", words);
        if (words[0] == "tap")
        {
            Engine.Tap();
            Frames(1);
        }
        else if (words[0] == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key))
        {
            Engine.Press(key);
            Frames(Settle);
        }
        else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            Frames((int)Math.Round(seconds * 60f));
        else if (scene.clicks.TryGetValue(command, out Action click))
        {
            // As in Unity, a button that can't be clicked or isn't on screen does nothing.
            Selectable control = scene.controls[command];
            if (!control.interactable || !control.gameObject.activeInHierarchy)
                return command + ": can't be clicked now\n" + Screen();
            Engine.Frame(click);
            Frames(Settle - 1);
        }
        else
            return "unknown command: " + command;
        return Screen();
    }

    public string Screen()
    {
        var lines = new List<string>();
        var played = new List<string>();
        foreach (var (who, animator) in new[] { ("UI", scene.uiAnimator), ("Camera", scene.cameraAnimator), ("Cash", scene.cashAnimator),
            ("BallInfo", scene.ballInfoAnimator), ("Carousel", scene.carouselAnimator), ("SecondChance", scene.secondChanceAnimator) })
        {
            foreach (string trigger in animator.played)
            {
                played.Add(who + " " + trigger);
                if (animator == scene.uiAnimator && Screens.TryGetValue(trigger, out string name))
                    screen = name;
            }
            animator.played.Clear();
        }
        lines.Add(string.Format("[{0}] score {1}  cash {2}  best {3}", screen, scene.score.text, scene.cash.text, UI.bestScore));
        if (Scene.Get<bool>(scene.gameplay, "playing"))
        {
            Cube cube = Scene.Get<Cube[]>(scene.gameplay, "cubes")[Scene.Get<int>(scene.gameplay, "activeCube")];
            bool vertical = Scene.Get<GameMode>(scene.gameplay, "gameMode") == GameMode.VERTICAL;
            lines.Add(string.Format(CultureInfo.InvariantCulture, "ball x {0:0.00}  active cube x {1:0} offset {2:+0.00;-0.00}  {3}",
                Scene.Get<Ball>(scene.gameplay, "ball").Position.x, cube.Position.x, vertical ? cube.Position.y : cube.Position.z, vertical ? "vertical" : "horizontal"));
        }
        if (played.Count > 0)
            lines.Add("played: " + string.Join(", ", played));
        if (screen == "game over")
            lines.Add("final score " + scene.finalScore.text + "  " + scene.result.text);
        if (scene.shop.activeInHierarchy)
            lines.Add(string.Format("shop: {0}  price {1}  videos {2}/{3}  [{4}]{5}  preview {6}", scene.carousel.ActiveBall.name, scene.cashPrice.text,
                scene.adWatched.text, scene.adPrice.text, scene.buyText.text, scene.controls["buy"].interactable ? "" : " off", scene.controls["previewball"].interactable ? "on" : "off"));
        if (screen == "themes")
        {
            string toggles = "";
            for (int i = 0; i < scene.toggles.Length; i++)
                toggles += string.Format("{0}[{1}] ", i, scene.toggles[i].isOn ? "x" : " ");
            lines.Add(string.Format("themes: {0} preview {1}  set {2}  active {3}", toggles, scene.controls["previewtheme"].interactable ? "on" : "off",
                scene.controls["settheme"].interactable ? "on" : "off", ThemesController.instance.ActiveTheme.name));
        }
        if (scene.secondChance.gameObject.activeInHierarchy)
            lines.Add("second chance: continue or nothanks");
        return string.Join("\n", lines);
    }

    static readonly Dictionary<string, string> Screens = new Dictionary<string, string> {
        { UI.MENU_IN, "menu" }, { UI.EXIT, "Escape again to quit" }, { UI.HUD_IN, "game" }, { UI.GAME_OVER, "game over" },
        { UI.BALLS, "shop" }, { UI.THEMES, "themes" }, { UI.EMPTY_SCREEN, "preview" } };
}

public static class Program
{
    // Arguments: a seed for the engine's Random, then "simulate" to let the computer play.
    public static void Main(string[] args)
    {
        Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : 1, args.Length > 1 && args[1] == "simulate");
        Console.WriteLine(host.Screen());
        string line;
        while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Console.WriteLine(host.Run(line));
        }
        if (Engine.HasQuit)
            Console.WriteLine("(the game quit)");
    }
}
