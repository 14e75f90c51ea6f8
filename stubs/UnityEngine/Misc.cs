// Stand-in for Unity's small engine services: Time, PlayerPrefs (in memory), Debug, Application,
// Screen, Input (set by the host), QualitySettings, Gizmos, WWW (no network), the
// inspector attributes, and SceneManager, whose LoadScene raises sceneLoaded for the host to build the scene.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float scaledDelta, unscaledDelta;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : scaledDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
        public static int frameCount { get { return Engine.frameCount; } }
        internal static float levelLoadTime;

        internal static void BeginFrame(float dt)
        {
            unscaledDelta = dt;
            scaledDelta = dt * timeScale;
            time += scaledDelta;
            // Advances only by the dt the host passes in, unlike Unity, where realtimeSinceStartup
            // follows the wall clock.
            realtimeSinceStartup += dt;
        }
        internal static void Reset()
        {
            scaledDelta = unscaledDelta = 0f;
            time = realtimeSinceStartup = fixedTime = levelLoadTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values stay in this dictionary for the life of the process only, unlike Unity, which
        /// saves them to disk so they survive a restart.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
    }

    public static class Debug
    {
        public static readonly List<string> messages = new List<string>();
        /// <summary>
        /// Messages only go into the public list with a text prefix for their kind, unlike Unity,
        /// which sends them to the console and log.
        /// </summary>
        static void Write(string kind, object m) { messages.Add(kind + m); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        /// <summary>
        /// Draws nothing here, unlike Unity, which shows the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
    }

    public static class Application
    {
        public static bool quitRequested { get; internal set; }
        /// <summary>
        /// Only raises a flag for the host to read, unlike a Unity player, which shuts the
        /// application down.
        /// </summary>
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes can be set here, unlike Unity, where Screen.width and Screen.height are
        /// read-only.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public enum KeyCode { None, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, C = 99, D = 100, E = 101, F = 102, Q = 113, R = 114, S = 115, W = 119, LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324 }

    // Input as the host sets it: axes, buttons, keys and touches.
    public static class Input
    {
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static readonly HashSet<string> buttons = new HashSet<string>();
        public static readonly HashSet<string> buttonsDown = new HashSet<string>();
        public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static readonly List<Touch> touches = new List<Touch>();

        /// <summary>
        /// An axis or button that was never set reads as zero or released here, unlike Unity, which
        /// throws for a name missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetButton(string buttonName) { return buttons.Contains(buttonName); }
        public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static void Clear()
        {
            axes.Clear(); buttons.Clear(); buttonsDown.Clear(); keys.Clear(); touches.Clear();
        }
    }

    public static class QualitySettings
    {
        public static string[] names { get; set; } = { "Very Low", "Low", "Medium", "High" };
        static int level = 2;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = Math.Max(0, Math.Min(index, names.Length - 1)); }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    // No network here: every request ends at once with an error.
    public class WWW
    {
        public WWW(string url) { }
        public bool isDone { get { return true; } }
        public string error { get { return "Cannot resolve destination host"; } }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    public class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute(float height) { this.height = height; } }
    public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active = new Scene { buildIndex = 0 };
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return active; }

        // Called during a frame, the load happens at its end as in Unity; called from outside, at once.
        public static void LoadScene(int sceneBuildIndex)
        {
            if (Engine.inFrame) Engine.pendingScene = sceneBuildIndex;
            else DoLoad(sceneBuildIndex);
        }

        internal static void DoLoad(int index)
        {
            foreach (GameObject g in Engine.objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) Engine.DestroyNow(g);
            active = new Scene { buildIndex = index };
            Time.levelLoadTime = Time.time;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
        internal static void ResetScene() { active = new Scene { buildIndex = 0 }; sceneLoaded = null; }
    }
}
