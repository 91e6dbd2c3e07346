// Stand-in for the Unity engine, not Unity: time, input, saved preferences, the screen and the
// application. The host (the example or a test) sets the input, the platform and the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;
        public static float timeScale = 1f;
        public static float deltaTime => Engine.FrameTime * timeScale;
        public static float time => (float)now;
        public static int frameCount { get; private set; }
        internal static void Reset() { now = 0; timeScale = 1f; frameCount = 0; }
        internal static void Advance() { frameCount++; now += deltaTime; }
    }

    public enum KeyCode { None, F1 }

    public static class Input
    {
        // A button or key pressed is "down" for the next frame, released "up" for the next frame.
        class State { public bool held; public int down = -1, up = -1; }
        static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joysticks = new string[0];

        internal static void Reset() { buttons.Clear(); axes.Clear(); joysticks = new string[0]; }

        public static void SetButton(string name, bool pressed)
        {
            if (!buttons.TryGetValue(name, out var s)) buttons[name] = s = new State();
            if (s.held == pressed) return;
            s.held = pressed;
            if (pressed) s.down = Time.frameCount + 1; else s.up = Time.frameCount + 1;
        }
        public static void SetAxis(string name, float value) => axes[name] = value;
        public static void SetJoysticks(params string[] names) => joysticks = names;
        public static void PressKey(KeyCode key) { SetButton("key " + key, true); SetButton("key " + key, false); }

        /// <summary>
        /// A button name that was never set reads as not pressed here, while Unity throws for a
        /// button name its Input Manager does not define.
        /// </summary>
        static State Get(string name) => buttons.TryGetValue(name, out var s) ? s : new State();
        /// <summary>
        /// An axis that was never set reads 0 here, while Unity throws for an axis name its Input
        /// Manager does not define.
        /// </summary>
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        public static bool GetButton(string name) => Get(name).held || Get(name).down == Time.frameCount;
        public static bool GetButtonDown(string name) => Get(name).down == Time.frameCount;
        public static bool GetButtonUp(string name) => Get(name).up == Time.frameCount;
        public static bool GetKeyDown(KeyCode key) => GetButtonDown("key " + key);
        public static string[] GetJoystickNames() => joysticks;
    }

    // Kept in a file under Application.persistentDataPath, so they last between runs.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loaded_from;
        internal static void Reset() => values = null;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values()
        {
            if (values != null && loaded_from == File) return values;
            values = new Dictionary<string, string>();
            loaded_from = File;
            if (System.IO.File.Exists(File))
                foreach (var line in System.IO.File.ReadAllLines(File))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                }
            return values;
        }

        /// <summary>
        /// Here every set rewrites the whole file at once, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        static void Set(string key, string value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = new List<string>();
            foreach (var p in values) lines.Add(p.Key + "\t" + p.Value);
            System.IO.File.WriteAllLines(File, lines);
        }

        public static bool HasKey(string key) => Values().ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        public static int GetInt(string key, int defaultValue = 0) =>
            Values().TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values().TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out var f) ? f : defaultValue;
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }
        internal static void Reset() { width = 1920; height = 1080; fullScreen = true; }
        /// <summary>
        /// The new size applies at once here, while Unity applies a resolution change only after
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        static Screen() { Reset(); }
    }

    public enum RuntimePlatform { WindowsPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate = -1;
        internal static bool quit;
        public static bool isQuitting => quit;
        /// <summary>
        /// This is a settable field holding a fixed folder, while Unity's persistentDataPath is
        /// read-only and derived from the company and product names.
        /// </summary>
        public static string persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HorrorRoguelike");
        /// <summary>
        /// Here this only raises the flag, while Unity shuts the player down.
        /// </summary>
        public static void Quit() { quit = true; }
        internal static void Reset() { platform = RuntimePlatform.WindowsPlayer; targetFrameRate = -1; quit = false; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }
}
