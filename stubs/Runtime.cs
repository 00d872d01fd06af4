// Stands in for the Unity runtime services: Time, Input, Application, Debug, PlayerPrefs, Screen,
// SystemInfo, the inspector attributes and the SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1f;

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = timeSinceLevelLoad = 0;
            fixedDeltaTime = Engine.frameTime;
            timeScale = 1f;
        }

        internal static void Advance(float step)
        {
            unscaledDeltaTime = step;
            unscaledTime += step;
            deltaTime = step * timeScale;
            // fixedDeltaTime follows each frame's scaled step here, so fixed time advances with
            // frame time; in Unity it is a settable fixed interval, 0.02 seconds by default, and
            // fixed updates run on their own schedule.
            fixedDeltaTime = deltaTime;
            time += deltaTime;
            fixedTime += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public enum KeyCode { Escape = 27 }

    public class Gyroscope
    {
        public bool enabled;
    }

    /// <summary>The device's input. The engine's part presses and releases the pointer and keys.</summary>
    public static class Input
    {
        static bool _held;
        static int _downFrame = -1, _upFrame = -1;
        static readonly Dictionary<KeyCode, int> _keyUp = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition;
        public static bool simulateMouseWithTouches;
        public static readonly Gyroscope gyro = new Gyroscope();

        internal static void Reset()
        {
            _held = false;
            _downFrame = _upFrame = -1;
            _keyUp.Clear();
            mousePosition = Vector3.zero;
        }

        /// <summary>The engine's part: the pointer goes down at a position in the next frame.</summary>
        public static void Press(Vector2 position)
        {
            mousePosition = position;
            _held = true;
            _downFrame = Engine.frame + 1;
        }

        /// <summary>The engine's part: the pointer moves while held.</summary>
        public static void Move(Vector2 position) { mousePosition = position; }

        /// <summary>The engine's part: the pointer comes up at a position in the next frame.</summary>
        public static void Release(Vector2 position)
        {
            mousePosition = position;
            _held = false;
            _upFrame = Engine.frame + 1;
        }

        /// <summary>The engine's part: a key is released in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { _keyUp[key] = Engine.frame + 1; }

        /// <summary>
        /// Only button 0 is tracked, so other buttons always read false; Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && (_held || _downFrame == Engine.frame); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _downFrame == Engine.frame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _upFrame == Engine.frame; }
        public static bool GetKeyUp(KeyCode key) { return _keyUp.TryGetValue(key, out int f) && f == Engine.frame; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, French = 14, Portuguese = 28, Spanish = 34 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string version = "1.0.0";
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "basketball-game-data");

        /// <summary>What OpenURL was asked; nothing opens here.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        /// <summary>Whether Quit was asked; nothing exits here.</summary>
        public static bool quitRequested;

        static Application() { Engine.resetting += () => { openedURLs.Clear(); quitRequested = false; }; }

        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>Everything logged, for the engine's part to read.</summary>
        public static readonly List<string> logs = new List<string>();

        /// <summary>Whether logs go to standard output.</summary>
        public static bool echo = true;

        static void Write(string text)
        {
            logs.Add(text);
            if (echo) System.Console.WriteLine(text);
        }

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// The text gets an Error prefix and joins the same list as Log; Unity leaves the text as
        /// it is and marks the entry as an error.
        /// </summary>
        public static void LogError(object message) { Write("Error: " + message); }
    }

    /// <summary>Strings, ints and floats kept by key; Save writes them under the persistent data path.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values;

        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static PlayerPrefs() { Engine.resetting += () => _values = null; }

        static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (System.IO.File.Exists(File))
                {
                    LitJson.JsonData data = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(File));
                    foreach (string key in data.Keys)
                    {
                        LitJson.JsonData v = data[key];
                        _values[key] = v.IsString ? (object)(string)v : v.IsInt ? (object)(int)v : (object)(float)(double)v;
                    }
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }

        /// <summary>
        /// Values reach the file only when Save is called; Unity also writes them out when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            var data = new LitJson.JsonData();
            data.SetJsonType(LitJson.JsonType.Object);
            foreach (var pair in Values)
                data[pair.Key] = pair.Value is string s ? new LitJson.JsonData(s) : pair.Value is int i ? new LitJson.JsonData(i) : new LitJson.JsonData((double)(float)pair.Value);
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, data.ToJson());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed here; Unity reports the current screen or window size in pixels.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope = false;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped; Unity keeps them so that the inspector shows the field as a
        /// slider.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData data;

        /// <summary>Null when the scene is not loaded.</summary>
        public string name { get { return data != null && data.loaded ? data.name : null; } }
        public bool isLoaded { get { return data != null && data.loaded; } }

        public GameObject[] GetRootGameObjects() { return data == null ? new GameObject[0] : data.Roots(); }
    }

    public static class SceneManager
    {
        /// <summary>The engine's part: every scene load asked, in order.</summary>
        public static readonly List<string> loadHistory = new List<string>();

        static SceneManager() { Engine.resetting += loadHistory.Clear; }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            loadHistory.Add(sceneName);
            Engine.loadQueue.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            var op = new AsyncOperation();
            Engine.loadOperations.Add(op);
            return op;
        }

        public static bool UnloadScene(string sceneName)
        {
            bool wasLoaded = GetSceneByName(sceneName).isLoaded;
            Engine.UnloadScene(sceneName);
            return wasLoaded;
        }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { data = Engine.loaded.LastOrDefault(s => s.name == name) };
        }

        public static Scene GetActiveScene() { return new Scene { data = Engine.activeScene }; }
    }
}
