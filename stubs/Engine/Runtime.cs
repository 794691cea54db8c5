// Stand-in for the Unity engine's runtime services: Time, Debug, Input, Screen, Application,
// PlayerPrefs and the small enums and attribute types the scripts name. Plain, host-driven.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now_;

        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)now_; } }

        internal static void advance(float dt) { now_ += dt; }
        internal static void reset() { now_ = 0; deltaTime = 0; }
    }

    public static class Debug
    {
        /// <summary>Errors and exceptions logged since the last Clear, for the host and the tests.</summary>
        public static int errorCount { get; private set; }

        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message)
        {
            errorCount++;
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e) { LogError(e); }

        public static void clearErrors() { errorCount = 0; }
    }

    public enum KeyCode { None, Escape, Return, Space }

    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown_ = new HashSet<KeyCode>();

        public static int touchCount { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; }

        public static bool GetKeyDown(KeyCode key) { return keysDown_.Contains(key); }

        /// <summary>The host's key press; it lasts until the end of the next frame.</summary>
        public static void pressKey(KeyCode key) { keysDown_.Add(key); }

        internal static void endFrame() { keysDown_.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed defaults the host may change; Unity reports the real display's size.
        /// </summary>
        public static int width { get; set; } = 768;
        public static int height { get; set; } = 1024;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static string srcValue { get; set; } = string.Empty;
        public static bool isWebPlayer { get; set; }

        public static void LoadLevel(int index) { Engine.requestLevel(index, null); }
        public static void LoadLevel(string name) { Engine.requestLevel(-1, name); }
        /// <summary>
        /// Only logs the address; Unity opens it in a browser or other handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quitRequested = true;
        }
    }

    /// <summary>
    /// Kept in memory and, when the environment variable PLAYERPREFS_FILE names a file, loaded from it
    /// on first use and written to it on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
        }

        static Store store_;

        static string file { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE"); } }

        static Store store
        {
            get
            {
                if (store_ == null)
                    store_ = !string.IsNullOrEmpty(file) && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
                return store_;
            }
        }

        /// <summary>
        /// Unity writes its preferences on quit or through PlayerPrefs.Save, which this stub lacks.
        /// </summary>
        static void save()
        {
            if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, JsonSerializer.Serialize(store));
        }

        static T get<T>(Dictionary<string, T> values, string key, T defaultValue)
        {
            return values.TryGetValue(key, out T v) ? v : defaultValue;
        }

        static void set<T>(Dictionary<string, T> values, string key, T value)
        {
            store.strings.Remove(key);
            store.ints.Remove(key);
            store.floats.Remove(key);
            values[key] = value;
            save();
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue) { return get(store.strings, key, defaultValue); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return get(store.ints, key, defaultValue); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return get(store.floats, key, defaultValue); }
        public static void SetString(string key, string value) { set(store.strings, key, value); }
        public static void SetInt(string key, int value) { set(store.ints, key, value); }
        public static void SetFloat(string key, float value) { set(store.floats, key, value); }

        public static bool HasKey(string key)
        {
            return store.strings.ContainsKey(key) || store.ints.ContainsKey(key) || store.floats.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            store_ = new Store();
            save();
        }

        /// <summary>Drops the in-memory copy, as a new launch does; the next use reads the file again.</summary>
        public static void reload() { store_ = null; }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public struct RaycastHit { }

    public class Camera : Behaviour { }

    public class GUITexture : Behaviour
    {
        public Texture texture;
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public string text = string.Empty;
    }
}
