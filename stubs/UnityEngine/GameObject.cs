// Stand-in for UnityEngine.GameObject: a named node with a Transform and components, active flag,
// tag/layer, component lookup, messages, and the static Find helpers over the live scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeFlag = true, inScene, persistent;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        /// <summary>
        /// With register false the object stays out of the registry and gets no lifecycle calls
        /// until Engine.AddToScene takes it in.
        /// </summary>
        internal GameObject(string name, bool register)
        {
            this.name = name;
            comps.Add(new Transform { go = this });
            if (register) Engine.AddToScene(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        public int layer { get; set; }
        public bool activeSelf { get { return activeFlag; } }
        public bool activeInHierarchy
        {
            get { Transform p = transform.parentT; return activeFlag && (p == null || p.go.activeInHierarchy); }
        }
        public void SetActive(bool value)
        {
            if (activeFlag == value) return;
            activeFlag = value;
            Engine.Refresh(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = Serializer.NewComponent(type);
            c.go = this;
            comps.Add(c);
            if (inScene) Engine.RefreshOne(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return comps.FindAll(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

        public Component GetComponentInChildren(Type type)
        {
            foreach (Component c in Collect(type, false)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect(type, includeInactive).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

        List<Component> Collect(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            foreach (GameObject g in Engine.Subtree(this))
                if (includeInactive || g.activeInHierarchy)
                    foreach (Component c in g.comps) if (type.IsInstanceOfType(c) && !c.destroyed) list.Add(c);
            return list;
        }
        static T[] Cast<T>(Component[] a) { var r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

        // Unity 4 shortcut properties.
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        { Engine.SendMessage(this, methodName, value, options); }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject g in Engine.LiveObjects())
            {
                if (g.name != first || !g.activeInHierarchy) continue;
                if (slash < 0) { if (name.StartsWith("/") && g.transform.parentT != null) continue; return g; }
                if (g.transform.parentT != null && name.StartsWith("/")) continue;
                Transform t = g.transform.Find(path.Substring(slash + 1));
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that nobody has gives null here; Unity throws for a tag that is not defined in
            // its tag list.
            foreach (GameObject g in Engine.LiveObjects()) if (g.tagName == tag && g.activeInHierarchy) return g;
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
