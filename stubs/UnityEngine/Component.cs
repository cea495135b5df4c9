// Stand-in for UnityEngine's Component and Behaviour: a part attached to a GameObject, forwarding
// name/tag/lookup/messages to it; Behaviour adds the enabled switch (OnEnable/OnDisable).
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go != null ? go.transform : null; } }
        public override string name
        {
            get { return go != null ? go.name : base.name; }
            set { if (go != null) go.name = value; else base.name = value; }
        }
        public string tag { get { return go.tag; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

        public Collider collider { get { return go.collider; } }
        public Renderer renderer { get { return go.renderer; } }
        public Rigidbody rigidbody { get { return go.rigidbody; } }
        public Animation animation { get { return go.animation; } }

        public void SendMessage(string methodName) { go.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Runtime flags with no Unity counterpart: awoken once Awake was sent, started once Start
        /// was, and onState between OnEnable and the matching OnDisable.
        /// </summary>
        [NonSerialized] internal bool awoken, started, onState;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; if (go != null && go.inScene) Engine.RefreshOne(this); }
        }

        // Hooks for engine behaviours (Animation, AudioSource...) when they become active and enabled.
        internal virtual void EngineEnable() { }
    }
}
