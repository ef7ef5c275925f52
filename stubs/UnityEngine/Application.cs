// Stand-in for the Unity engine's Application, Screen and Input (a phone with Android, English, Wi-Fi; input is set by the player program).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { Chinese = 6, English = 10, Italian = 21, Korean = 23, Spanish = 34, Thai = 36, ChineseSimplified = 40, ChineseTraditional = 41 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        static string persistent, cache;
        static string Folder(ref string field, string leaf)
        {
            if (field == null)
            {
                var root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                field = Path.Combine(root, "CarMergeRacer", leaf);
            }
            Directory.CreateDirectory(field);
            return field;
        }
        public static string persistentDataPath => Folder(ref persistent, "persistent");
        public static string temporaryCachePath => Folder(ref cache, "cache");

        // Settings a test may change; Unity reads them from the device.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Every URL the game asked to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();
        /// <summary>
        /// Only records the URL and prints it, unlike Unity, which hands it to the device to open;
        /// tests can read OpenedURLs to see what was asked for.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("[Application] OpenURL " + url); }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    /// <summary>Pointer state: the player program sets it (SetMouseButton, mousePosition); Up/Down last one frame.</summary>
    public static class Input
    {
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];
        public static void SetMouseButton(int button, bool pressed)
        {
            if (held[button] == pressed) return;
            held[button] = pressed;
            (pressed ? down : up)[button] = true;
        }
        internal static void EndFrame() { Array.Clear(down, 0, 3); Array.Clear(up, 0, 3); }
        internal static void Reset() { EndFrame(); Array.Clear(held, 0, 3); mousePosition = Vector3.zero; }
    }
}
