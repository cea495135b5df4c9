// Stand-ins for UnityEngine's static services: Time, Debug, PlayerPrefs (a JSON file in
// Engine.DataDir), Application (scenes, quit, settings from env vars), Input and Touch (fed by
// Engine.Touch/PressKey), Screen, Resources (JSON files under 002_AnimationOrTween/Resources) and LayerMask.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double scaled, unscaled;
        static float scale = 1f;
        public static int frameCount { get; private set; }
        /// <summary>
        /// Unlike Unity, where deltaTime is the measured length of the previous frame, every frame
        /// here lasts exactly Engine.FrameTime times timeScale.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * scale; } }
        public static float time { get { return (float)scaled; } }
        /// <summary>
        /// This is the sum of unscaled fixed frame times, not wall-clock time since startup as in
        /// Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        internal static void Advance() { frameCount++; scaled += deltaTime; unscaled += Engine.FrameTime; }
        internal static void Reset() { scaled = unscaled = 0; scale = 1f; frameCount = 0; }
    }

    public static class Debug
    {
        static string Text(object m) { return m == null ? "Null" : m.ToString(); }
        static void Write(string s) { Console.WriteLine(s); }
        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }
    }

    // Kept as {"ints":{},"floats":{},"strings":{}} in <DataDir>/prefs.json, written on every change.
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }
        static Store store;
        static string FilePath { get { return Path.Combine(Engine.DataDir, "prefs.json"); } }
        static Store S
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                return store;
            }
        }
        internal static void Unload() { store = null; }

        static void Remove(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }
        public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Remove(key); S.strings[key] = value ?? ""; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { int v; return S.ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { float v; return S.floats.TryGetValue(key, out v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { string v; return S.strings.TryGetValue(key, out v) ? v : defaultValue; }
        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataDir);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
    public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { Chinese, English, French, Japanese, Korean, Portuguese, Russian, Spanish, Unknown }

    public static class Application
    {
        public static int loadedLevel { get; private set; }
        public static string loadedLevelName { get; private set; }
        internal static void SetLevel(int index, string name) { loadedLevel = index; loadedLevelName = name; }
        internal static void Reset() { loadedLevel = -1; loadedLevelName = ""; }
        static Application() { Reset(); }

        public static void LoadLevel(int index) { Engine.RequestLevel(index); }
        public static void LoadLevel(string name)
        {
            int i = Engine.SceneNames().IndexOf(name);
            if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
            else Engine.RequestLevel(i);
        }
        public static void Quit() { Engine.RequestQuit(); }
        /// <summary>
        /// Unlike Unity, which opens the URL, this only logs it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        static T EnvEnum<T>(string name, T fallback) where T : struct
        {
            T v;
            string s = Environment.GetEnvironmentVariable(name);
            return s != null && Enum.TryParse(s, true, out v) ? v : fallback;
        }
        /// <summary>
        /// Unlike Unity, which reports the operating system's language, this reads the
        /// GAME_LANGUAGE environment variable case-insensitively and falls back to English.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return EnvEnum("GAME_LANGUAGE", SystemLanguage.English); } }
        /// <summary>
        /// Unlike Unity's actual runtime platform, this comes from GAME_PLATFORM and falls back to
        /// Android.
        /// </summary>
        public static RuntimePlatform platform { get { return EnvEnum("GAME_PLATFORM", RuntimePlatform.Android); } }
        public static NetworkReachability internetReachability
        {
            // No network is checked, unlike Unity: GAME_OFFLINE set to exactly "1" gives
            // NotReachable, and anything else gives ReachableViaLocalAreaNetwork.
            get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // A simulated touch is Began on its first frame, Moved while held, Ended on its last frame.
    public static class Input
    {
        class Sim { public int frames, frame; public Vector2 pos; }
        static readonly List<Sim> sims = new List<Sim>();
        static readonly List<Touch> current = new List<Touch>();
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        internal static void AddTouch(float x, float y, float seconds)
        {
            int frames = Math.Max(2, (int)Math.Round(seconds / Engine.FrameTime));
            sims.Add(new Sim { frames = frames, frame = -1, pos = new Vector2(x, y) });
        }
        internal static void PressKey(KeyCode key) { pressed.Add(key); }
        internal static void Reset() { sims.Clear(); current.Clear(); pressed.Clear(); down.Clear(); multiTouchEnabled = true; }

        internal static void BeginFrame()
        {
            current.Clear();
            sims.RemoveAll(s => s.frame >= s.frames - 1);
            foreach (Sim s in sims)
            {
                s.frame++;
                TouchPhase ph = s.frame == 0 ? TouchPhase.Began : s.frame == s.frames - 1 ? TouchPhase.Ended : TouchPhase.Moved;
                current.Add(new Touch { position = s.pos, phase = ph });
            }
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        public static int touchCount { get { return multiTouchEnabled ? current.Count : Math.Min(1, current.Count); } }
        public static Touch GetTouch(int index) { return current[index]; }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public enum KeyCode { Escape = 27, Home = 278 }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 480 in this stub, unlike Unity, which reports the actual screen or
        /// window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }

    public struct LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
        // Each name gets a user layer (8, 9, ...) in order of first use.
        public static int NameToLayer(string layerName)
        {
            int l;
            // Unlike Unity, which returns -1 for a layer name not defined in its settings, no name
            // is ever unknown here.
            if (!layers.TryGetValue(layerName, out l)) layers[layerName] = l = layers.Count + 8;
            return l;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static string Root { get { return Path.Combine(Engine.ProjectDir, "002_AnimationOrTween", "Resources"); } }
        internal static void Reset() { cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = LoadRaw(path);
            return o == null ? null : Serializer.Adapt(o, systemTypeInstance, null);
        }

        // Every file under the folder (subfolders too) whose object is of that type, by path order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var result = new List<Object>();
            string dir = FindPath(Root, path.Trim('/'));
            if (dir == null || !Directory.Exists(dir)) return result.ToArray();
            var files = new List<string>(Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                Object o = LoadRaw(rel.Substring(0, rel.Length - 5));
                o = o == null ? null : Serializer.Adapt(o, systemTypeInstance, null);
                if (o != null) result.Add(o);
            }
            return result.ToArray();
        }

        // The asset at a path, loaded once and cached (so two loads give the same object).
        internal static Object LoadRaw(string path)
        {
            Object o;
            if (cache.TryGetValue(path, out o) && o != null) return o;
            string file = FindPath(Root, path + ".json");
            if (file != null)
            {
                try { return Serializer.LoadFile(file, x => cache[path] = x); }
                catch (Exception e) { cache.Remove(path); Debug.LogError("Cannot load " + file + ": " + e.Message); return null; }
            }
            Debug.LogWarning("Resources.Load: nothing at '" + path + "'");
            return null;
        }

        static string FindPath(string root, string rel)
        {
            string p = Path.Combine(root, rel);
            return File.Exists(p) || Directory.Exists(p) ? p : null;
        }
    }
}
