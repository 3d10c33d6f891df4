// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Debug, Handheld and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        // The fixed frame of the host (also the step inside FixedUpdate).
        public static float deltaTime { get { return Engine.FrameTime; } }
    }

    // The pointer and the left button, as the host (Engine.PointerDown/Move/Up) sets them.
    public static class Input
    {
        static Vector3 position;
        static bool held, pressQueued, releaseQueued, down, up;

        public static Vector3 mousePosition { get { return position; } }
        /// <summary>
        /// Only button 0 is tracked; any other button reads false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (held || down); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        internal static void Press(Vector3 screen)
        {
            position = screen;
            held = true;
            pressQueued = true;
        }

        internal static void Move(Vector3 screen) { position = screen; }

        internal static void Release()
        {
            if (held) releaseQueued = true;
            held = false;
        }

        internal static void Reset()
        {
            position = Vector3.zero;
            held = pressQueued = releaseQueued = down = up = false;
        }

        internal static void BeginFrame()
        {
            down = pressQueued;
            up = releaseQueued;
            pressQueued = releaseQueued = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 x 720 in this stub, whatever the host window is; Unity reports the current
        /// screen or window size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Written to the console just like Log in this stub; Unity logs it as an error.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    public static class Handheld
    {
        /// <summary>
        /// Does nothing in this stub; Unity vibrates the device where it can.
        /// </summary>
        public static void Vibrate() { }
    }

    // Kept in memory; with Engine.PlayerPrefsPath set, loaded from that file and written back by Save.
    public static class PlayerPrefs
    {
        internal static string path;
        static Dictionary<string, object> values = new Dictionary<string, object>();

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            if (path == null || !File.Exists(path)) return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
            foreach (var pair in saved)
            {
                string v = pair.Value[1];
                values[pair.Key] = pair.Value[0] == "int" ? int.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }

        internal static void Clear() { values.Clear(); }

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void DeleteKey(string key) { values.Remove(key); }

        public static void Save()
        {
            if (path == null) return;
            var saved = new Dictionary<string, string[]>();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "int" : "string";
                saved[pair.Key] = new[] { type, Convert.ToString(pair.Value, CultureInfo.InvariantCulture) };
            }
            File.WriteAllText(path, JsonSerializer.Serialize(saved));
        }
    }
}
