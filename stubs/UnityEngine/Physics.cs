// Stand-ins for UnityEngine's physics: Collider (Box), Rigidbody and Collision. Physics.Step moves non-kinematic bodies by their velocity (no gravity or collision
// response) and turns world-space AABB overlaps into OnTrigger*/OnCollision* messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentT) { Rigidbody r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; }
                return null;
            }
        }
        internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
        // World-space box around the transformed local shape.
        public Bounds bounds
        {
            get
            {
                Bounds l = LocalBounds;
                Vector3 lo = l.min, hi = l.max;
                var b = new Bounds(transform.TransformPoint(lo), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity = Vector3.zero, angularVelocity = Vector3.zero;
        public bool isKinematic;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();
        internal static void Reset() { contacts.Clear(); }

        static List<Collider> LiveColliders()
        {
            var list = new List<Collider>();
            foreach (GameObject g in Engine.LiveObjects())
                if (g.activeInHierarchy)
                    foreach (Component c in g.comps) { var col = c as Collider; if (col != null && col.enabled && !col.destroyed) list.Add(col); }
            return list;
        }

        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (GameObject g in Engine.LiveObjects())
            {
                Rigidbody rb = g.activeInHierarchy ? g.GetComponent<Rigidbody>() : null;
                if (rb != null && !rb.isKinematic && rb.velocity != Vector3.zero) g.transform.position += rb.velocity * dt;
            }
            List<Collider> cols = LiveColliders();
            var bounds = cols.ConvertAll(c => c.bounds);
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Any pair with at least one rigidbody, kinematic or not, counts here, whether
                    // the colliders are triggers or solid; Unity sends collision messages only
                    // when a non-kinematic body is involved.
                    if ((bodies[i] == null && bodies[j] == null) || (bodies[i] != null && bodies[i] == bodies[j])) continue;
                    if (!bounds[i].Intersects(bounds[j])) continue;
                    Collider a = cols[i], b = cols[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now[((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID()] = new[] { a, b };
                }
            // A pair that was in old but is missing from now is simply dropped without any message
            // in this stub, while Unity sends OnTriggerExit or OnCollisionExit.
            var old = contacts;
            contacts = now;
            foreach (var kv in now) Send(kv.Value[0], kv.Value[1], old.ContainsKey(kv.Key) ? "Stay" : "Enter");
        }

        static void Send(Collider a, Collider b, string phase)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Deliver(a, "OnTrigger" + phase, b);
                Deliver(b, "OnTrigger" + phase, a);
                return;
            }
            Deliver(a, "OnCollision" + phase, new Collision { collider = b });
            Deliver(b, "OnCollision" + phase, new Collision { collider = a });
        }

        // To the collider's object, and to the rigidbody's object when the body sits on a parent.
        static void Deliver(Collider self, string message, object arg)
        {
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
            foreach (GameObject g in targets)
                foreach (Component c in g.comps.ToArray())
                    if (c is MonoBehaviour && Engine.IsLive(c)) Engine.CallMessage(c, message, arg, true);
        }

    }
}
