// Stand-in only (no Unity counterpart): drives the runtime for the host and tests — the frame loop,
// the object registry and lifecycle (Awake/OnEnable/Start/Update/LateUpdate/OnGUI/OnDisable/OnDestroy),
// messages found by reflection, deferred destruction, scene loading and simulated input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 30f;
        public static bool QuitRequested { get; private set; }

        static string projectDir, dataDir;
        public static string ProjectDir { get { return projectDir ?? (projectDir = FindProjectDir()); } }
        public static string DataDir
        {
            get { return dataDir ?? (dataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? Path.Combine(ProjectDir, "data")); }
            set { dataDir = value; PlayerPrefs.Unload(); }
        }
        static string FindProjectDir()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static bool inFrame;
        static int pendingLevel = -1;
        static bool pendingQuit;
        static List<string> sceneNames;

        public static IList<GameObject> Objects { get { return LiveObjects().AsReadOnly(); } }

        public static void Reset(string dataDir = null)
        {
            // Objects left from the last run are only marked destroyed; no OnDisable or OnDestroy
            // is sent to them.
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear(); destroyQueue.Clear(); Scheduler.Clear();
            pendingLevel = -1; pendingQuit = false; QuitRequested = false; inFrame = false;
            sceneNames = null;
            Time.Reset(); Input.Reset(); GUILayout.Reset(); Physics.Reset(); Resources.Reset(); Application.Reset();
            if (dataDir != null) DataDir = dataDir; else PlayerPrefs.Unload();
        }

        public static void LoadFirstScene() { Application.LoadLevel(0); ProcessPendingLevel(false); }
        public static void Load(string sceneName) { Application.LoadLevel(sceneName); ProcessPendingLevel(true); }
        public static void Touch(float x, float y, float seconds) { Input.AddTouch(x, y, seconds); }
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
        public static void PressGui(string caption) { GUILayout.pressed.Add(caption); }
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused, true); }
        // The app in the background for that long: paused, the real-time clock moves on with no frames, resumed.
        public static void Background(float seconds) { Pause(true); Time.unscaled += seconds; Pause(false); }

        public static void Run(float seconds)
        {
            // The millionth subtracted stops a clock that lands a hair short of the end from
            // taking one more step.
            double end = Time.unscaled + seconds - 1e-6;
            while (Time.unscaled < end && !QuitRequested) Step();
        }

        public static void Step()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Step called inside a frame");
            inFrame = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                StartPass();
                // FixedUpdate and physics run exactly once per frame, and not at all at timeScale
                // zero; Unity runs as many fixed steps as elapsed time needs.
                if (Time.timeScale > 0)
                {
                    ForEach("FixedUpdate");
                    Physics.Step();
                }
                ForEach("Update");
                Scheduler.Tick();
                ForEach("LateUpdate");
                ForEach("OnGUI");
                GUILayout.pressed.Clear();
                ProcessDestroys();
                ProcessPendingLevel(true);
                if (pendingQuit) DoQuit();
            }
            finally { inFrame = false; }
        }

        static void StartPass()
        {
            // A behaviour enabled during another's Start gets its Start in a later round of the
            // same pass; after 20 rounds any left wait for the next frame.
            for (int round = 0; round < 20; round++)
            {
                bool any = false;
                foreach (GameObject g in objects.ToArray())
                    foreach (Component c in g.comps.ToArray())
                    {
                        var mb = c as MonoBehaviour;
                        if (mb == null || !mb.onState || mb.started) continue;
                        mb.started = true; any = true;
                        CallMessage(mb, "Start", null, false);
                    }
                if (!any) break;
            }
        }

        static void ForEach(string message)
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.dying || g.destroyed) continue;
                foreach (Component c in g.comps.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.onState && mb.started) CallMessage(mb, message, null, false);
                }
            }
        }

        // Sends a message to every MonoBehaviour of active objects (awake ones).
        static void Broadcast(string message, object arg, bool hasArg)
        {
            foreach (GameObject g in objects.ToArray())
                foreach (Component c in g.comps.ToArray())
                {
                    var mb = c as MonoBehaviour;
                    if (mb != null && mb.awoken && IsLive(mb)) CallMessage(mb, message, arg, hasArg);
                }
        }

        // ---- registry and lifecycle ----
        internal static List<GameObject> LiveObjects() { return objects.FindAll(g => !g.dying && !g.destroyed); }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            var stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.go);
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in LiveObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.comps) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void AddToScene(GameObject root, bool activate = true)
        {
            foreach (GameObject g in Subtree(root))
                if (!g.inScene) { g.inScene = true; objects.Add(g); }
            if (activate) Refresh(root);
        }

        internal static bool IsLive(Component c)
        {
            GameObject g = c.go;
            return !c.destroyed && !c.dying && g != null && g.inScene && !g.dying && !g.destroyed && g.activeInHierarchy;
        }

        internal static void Refresh(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
                foreach (Component c in g.comps.ToArray()) RefreshOne(c);
        }

        // Awake once when first active, OnEnable/OnDisable when the active-and-enabled state flips.
        internal static void RefreshOne(Component c)
        {
            var ps = c as ParticleSystem;
            if (ps != null) { bool l = IsLive(ps); if (l && !ps.wasLive) ps.Activated(); ps.wasLive = l; }
            var b = c as Behaviour;
            if (b == null) return;
            if (IsLive(b) && !b.awoken) { b.awoken = true; CallMessage(b, "Awake", null, false); }
            bool live = IsLive(b), on = live && b.enabled;
            if (on && !b.onState) { b.onState = true; b.EngineEnable(); CallMessage(b, "OnEnable", null, false); }
            else if (!on && b.onState) { b.onState = false; CallMessage(b, "OnDisable", null, false); }
            if (!live && b is MonoBehaviour) Scheduler.Stop(co => co.owner == b);
        }

        internal static void AwakeAsset(Object asset)
        {
            CallMessage(asset, "Awake", null, false);
            CallMessage(asset, "OnEnable", null, false);
        }

        internal static void QueueDestroy(Object obj) { if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj); }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject) { DestroyObject((GameObject)obj); return; }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            var c = obj as Component;
            if (c == null) { obj.destroyed = true; return; }
            c.dying = true;
            RefreshOne(c);
            var b = c as Behaviour;
            if (b != null && b.awoken) CallMessage(b, "OnDestroy", null, false);
            c.destroyed = true;
            if (c.go != null) c.go.comps.Remove(c);
        }

        static void DestroyObject(GameObject root)
        {
            List<GameObject> all = Subtree(root);
            foreach (GameObject g in all) g.dying = true;
            foreach (GameObject g in all) foreach (Component c in g.comps.ToArray()) RefreshOne(c);
            foreach (GameObject g in all)
                foreach (Component c in g.comps.ToArray())
                {
                    var b = c as Behaviour;
                    if (b != null && b.awoken) CallMessage(b, "OnDestroy", null, false);
                }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.comps) c.destroyed = true;
                g.destroyed = true;
                objects.Remove(g);
            }
            Transform p = root.transform.parentT;
            if (p != null) p.children.Remove(root.transform);
        }

        // ---- messages by reflection ----
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            // The walk stops at this runtime's own UnityEngine classes, so their methods, such as
            // Component.SendMessage, never answer a message.
            for (Type t = type; t != null && !(t.Namespace == "UnityEngine" && t.Assembly == typeof(Engine).Assembly); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    // A method of the wanted arity wins; failing that, one of the other arity is
                    // kept, so Hit(int) answers a message sent without a value.
                    if (found == null || (n == 1) == withArg) found = m;
                    if ((n == 1) == withArg) break;
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        // Calls target.name(arg) if such a method exists (public or not); returns whether it did.
        // Exceptions are logged as Unity does, and an IEnumerator result runs as a coroutine.
        internal static bool CallMessage(Object target, string name, object arg, bool hasArg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, hasArg);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = new object[ps.Length];
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                // A missing argument becomes the parameter type's default, such as 0 for an int,
                // or null for a reference type.
                args[0] = arg != null ? arg : pt.IsValueType ? Activator.CreateInstance(pt) : null;
            }
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator && target is MonoBehaviour) Scheduler.Start((MonoBehaviour)target, (IEnumerator)r);
            }
            catch (Exception e) { LogException(e); }
            return true;
        }

        internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options)
        {
            bool found = false;
            if (!g.destroyed && g.activeInHierarchy)
                foreach (Component c in g.comps.ToArray())
                    if (c is MonoBehaviour && !c.destroyed) found |= CallMessage(c, name, value, value != null);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Debug.LogError(e.ToString());
        }

        // ---- scenes and quitting ----
        internal static List<string> SceneNames()
        {
            if (sceneNames == null)
            {
                string file = Path.Combine(ProjectDir, "002_AnimationOrTween", "Scenes", "SceneList.json");
                // Without the list every index is out of range, so RequestLevel rejects all
                // levels.
                sceneNames = File.Exists(file) ? JsonSerializer.Deserialize<List<string>>(File.ReadAllText(file)) : new List<string>();
            }
            return sceneNames;
        }

        internal static void RequestLevel(int index)
        {
            if (index < 0 || index >= SceneNames().Count)
            {
                Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pendingLevel = index;
        }

        static void ProcessPendingLevel(bool sendLevelLoaded)
        {
            if (pendingLevel < 0) return;
            int index = pendingLevel;
            pendingLevel = -1;
            string name = SceneNames()[index];
            string file = Path.Combine(ProjectDir, "002_AnimationOrTween", "Scenes", name + ".json");
            if (!File.Exists(file)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no file " + file); return; }
            ProcessDestroys();
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.parentT == null && !g.persistent) DestroyObject(g);
            Application.SetLevel(index, name);
            List<GameObject> roots = Serializer.LoadScene(file);
            // Every root joins the registry before any Awake or OnEnable, so those calls already
            // find the whole new scene.
            foreach (GameObject r in roots) AddToScene(r, false);
            foreach (GameObject r in roots) if (!r.destroyed) Refresh(r);
            Debug.Log("Loaded scene " + name);
            if (sendLevelLoaded) Broadcast("OnLevelWasLoaded", index, true);
        }

        /// <summary>
        /// Inside a frame the quit waits until the frame's end, so OnApplicationQuit is never sent
        /// in the middle of Update.
        /// </summary>
        internal static void RequestQuit() { if (inFrame) pendingQuit = true; else DoQuit(); }

        static void DoQuit()
        {
            pendingQuit = false;
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit", null, false);
            QuitRequested = true;
        }
    }
}
