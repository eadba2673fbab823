// Stand-in for the Unity engine's static services (time, input, screen, application, log, saved
// preferences, scene manager); not the engine: input is set from outside by the example or a test.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>The frame's time scaled by timeScale; fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 mousePosition;

        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);

        /// <summary>Holds an axis at a value until it is set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        /// <summary>The button is down for the next frame.</summary>
        public static void Press(string buttonName) => pressed.Add(buttonName);

        internal static void BeginFrame() { down.UnionWith(pressed); pressed.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Clear() { axes.Clear(); pressed.Clear(); down.Clear(); mousePosition = Vector3.zero; }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        public static int width = 1920, height = 1080;
        public static bool fullScreen = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept in memory; the example saves them to a file as the engine keeps them on disk.</summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> All = new SortedDictionary<string, object>();
        public static bool HasKey(string key) => All.ContainsKey(key);
        public static void DeleteKey(string key) => All.Remove(key);
        public static int GetInt(string key) => All.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => All[key] = value;
        public static string GetString(string key) => All.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => All[key] = value;
    }

    public class AsyncOperation
    {
        /// <summary>The scene loads at the end of the first frame in which this is true.</summary>
        public bool allowSceneActivation = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.RequestLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
    }
}
