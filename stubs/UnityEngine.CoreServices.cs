// Stand-in for the Unity engine's services: simulated Time, Input fed by the host (keys, mouse),
// Application (platform and paths settable by the host, OpenURL logged, LoadLevel), SceneManager
// and Resources over the scenes and prefabs registered with Engine.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        static float m_TimeScale = 1f;
        static float m_FixedDeltaTime = 0.02f;

        public static float time { get { return Engine.inFixed ? (float)Engine.fixedTime : (float)Engine.time; } }
        public static float deltaTime { get { return Engine.inFixed ? m_FixedDeltaTime : Engine.deltaTime; } }
        /// <summary>
        /// Returns the unsmoothed deltaTime, unlike Unity, which averages it over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledTime { get { return (float)Engine.unscaledTime; } }
        public static float fixedDeltaTime { get { return m_FixedDeltaTime; } set { m_FixedDeltaTime = Math.Max(0.0001f, value); } }
        public static float timeScale { get { return m_TimeScale; } set { m_TimeScale = Math.Max(0f, value); } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public struct Touch
    {
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
        Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
        Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
        LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
        N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
        Delete = 127,
        Keypad0 = 256, Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263,
        Keypad8 = 264, Keypad9 = 265, KeypadPeriod = 266, KeypadDivide = 267, KeypadMultiply = 268, KeypadMinus = 269,
        KeypadPlus = 270, KeypadEnter = 271, KeypadEquals = 272,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288, F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293,
        F13 = 294, F14 = 295, F15 = 296,
        Numlock = 300, CapsLock = 301, ScrollLock = 302, RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
        RightAlt = 307, LeftAlt = 308, RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311,
        RightWindows = 312, AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Mouse3 = 326, Mouse4 = 327, Mouse5 = 328, Mouse6 = 329,
        JoystickButton0 = 330, JoystickButton1 = 331, JoystickButton2 = 332, JoystickButton3 = 333
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedSince = new HashSet<KeyCode>(), releasedSince = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector3 mouse;
        static Touch[] m_Touches = new Touch[0];

        // ---- host side ----
        /// <summary>Host: press or release a key; GetKeyDown/GetKeyUp see it during the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown) { if (held.Add(key)) pressedSince.Add(key); }
            else if (held.Remove(key)) releasedSince.Add(key);
        }
        /// <summary>Host: mouse button 0/1/2 (the same as KeyCode.Mouse0/1/2).</summary>
        public static void SetMouseButton(int button, bool isDown) { SetKey(KeyCode.Mouse0 + button, isDown); }
        public static void SetMousePosition(Vector3 position) { mouse = position; }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(pressedSince);
            up = new HashSet<KeyCode>(releasedSince);
            pressedSince.Clear();
            releasedSince.Clear();
        }

        internal static void Clear()
        {
            held.Clear(); pressedSince.Clear(); releasedSince.Clear(); down.Clear(); up.Clear();
            mouse = Vector3.zero;
            m_Touches = new Touch[0];
            acceleration = Vector3.zero;
        }

        // ---- Unity API ----
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Stays zero in this stub, since only Clear sets it, whereas Unity reports the device's
        /// accelerometer.
        /// </summary>
        public static Vector3 acceleration { get; private set; }
    }

    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        IPhonePlayer = 8, Android = 11
    }

    public static class Application
    {
        static string m_Persistent, m_Streaming;

        /// <summary>Settable by the host (Unity's is read-only): the platform the scripts see.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>Settable by the host; defaults to a folder under the system temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (m_Persistent == null) m_Persistent = Path.Combine(Path.GetTempPath(), "engine-persistent-" + Environment.ProcessId);
                Directory.CreateDirectory(m_Persistent);
                return m_Persistent;
            }
            set { m_Persistent = value; }
        }

        /// <summary>Settable by the host; defaults to StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath { get { return m_Streaming ?? Path.Combine(dataPath, "StreamingAssets"); } set { m_Streaming = value; } }

        /// <summary>
        /// Only writes the URL to Engine.Out; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL " + url); }

        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManager.LoadSceneAsync(levelName); }
    }

    public static class Resources
    {
        /// <summary>The template registered under that path (Engine.RegisterPrefab), or null.</summary>
        public static Object Load(string path) { return Engine.Template(path); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject t = Engine.Template(path);
            if (t == null || systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(t)) return t;
            return typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance.IsInterface ? t.GetComponent(systemTypeInstance) : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly int m_Index;
        internal Scene(int index) { m_Index = index + 1; }

        public int buildIndex { get { return m_Index - 1; } }
        public string name { get { return Engine.SceneName(buildIndex); } }

        public override bool Equals(object other) { return other is Scene s && s.m_Index == m_Index; }
        public override int GetHashCode() { return m_Index; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode)
        {
            // Passes the loaded scene as both arguments, unlike Unity, whose first argument is the
            // scene that was active before.
            if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(s, s);
            sceneLoaded?.Invoke(s, mode);
        }

        public static int sceneCount { get { return Engine.loadedScenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
        public static Scene GetSceneAt(int index) { return new Scene(Engine.loadedScenes[index]); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.RequestLoad(sceneName, -1, mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.RequestLoad(sceneName, -1, mode, true); }
    }
}
