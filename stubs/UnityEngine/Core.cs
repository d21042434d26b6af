// Stand-in for the Unity engine: time, input, saved settings, the application and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        /// <summary>
        /// Fixed at one sixtieth of a second, unlike Unity, where it is the measured length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
    }

    public enum KeyCode
    {
        Space,
        Escape,
        R
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }

        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.mouse; }
    }

    // Ints kept by key for the run.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and lost when the process ends, unlike Unity, which writes them to
        /// disk.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) { return ints.TryGetValue(key, out int value) ? value : defaultValue; }

        public static void SetInt(string key, int value) { ints[key] = value; }

        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Application
    {
        public static int targetFrameRate;

        // OnApplicationQuit goes to every live behaviour, then the host's loop ends.
        public static void Quit()
        {
            Engine.SendToAll("OnApplicationQuit");
            Engine.HasQuit = true;
        }

        public static void OpenURL(string url) { Console.WriteLine("open: " + url); }
    }

    public static class Screen
    {
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
    }

    public enum DepthTextureMode
    {
        Depth
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}
