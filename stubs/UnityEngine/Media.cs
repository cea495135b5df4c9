// Stand-ins for UnityEngine's animation, audio and rendering parts without a renderer: Animation
// (named clips that "play" for their length in game time), AudioSource/AudioClip (play for the clip
// length in real time), Renderer/Material/Texture/TextAsset, ParticleSystem and Camera (a plain 60-degree
// perspective projection of world points to the 800x480 screen). A play, and the stop of a playing source, is logged.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Loop = 2, PingPong = 4, ClampForever = 8 }

    public class AnimationClip : Object
    {
        public float length;
    }

    // One named clip of an Animation; it advances lazily from game time and a non-looping one
    // stops (and rewinds) at its end; ClampForever ones keep playing at the last frame.
    internal class AnimationState
    {
        internal Animation owner;
        internal AnimationClip clip;
        internal string name;
        double last;
        float t;
        bool on;
        void Sync()
        {
            if (on) t += (float)(Time.scaled - last);
            last = Time.scaled;
            WrapMode m = owner.wrapMode;
            if (on && m != WrapMode.Loop && m != WrapMode.PingPong && t >= clip.length)
            {
                if (m == WrapMode.ClampForever) t = clip.length; else { on = false; t = 0; }
            }
        }
        internal bool Playing { get { Sync(); return on; } }
        internal void Set(bool play, bool rewind) { Sync(); on = play; if (rewind) t = 0; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        [SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        [NonSerialized] List<AnimationState> states;

        AnimationState State(string name)
        {
            if (states == null)
            {
                states = new List<AnimationState>();
                foreach (AnimationClip c in clips) if (c != null) states.Add(new AnimationState { owner = this, clip = c, name = c.name });
            }
            AnimationState s = states.Find(x => x.name == name);
            if (s == null && clip != null && clip.name == name) states.Add(s = new AnimationState { owner = this, clip = clip, name = name });
            return s;
        }

        public bool isPlaying { get { State(""); return states.Exists(s => s.Playing); } }
        public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.Playing; }
        public bool Play() { return clip != null && Play(clip.name); }
        public bool Play(string animation)
        {
            AnimationState st = State(animation);
            if (st == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states) if (s != st) s.Set(false, true);
            st.Set(true, true);
            return true;
        }
        public void Stop() { State(""); foreach (AnimationState s in states) s.Set(false, true); }
        public void Rewind() { State(""); foreach (AnimationState s in states) s.Set(s.Playing, true); }
        internal override void EngineEnable() { if (playAutomatically && clip != null) Play(); }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, playOnAwake = true;
        [NonSerialized] double start = -1;

        // Plays in real time (audio ignores timeScale) for the clip length, forever when looping.
        public bool isPlaying
        {
            get
            {
                if (start < 0 || clip == null) return false;
                if (!loop && time >= clip.length) { start = -1; return false; }
                return true;
            }
        }
        float time { get { return start < 0 ? 0 : (float)(Time.unscaled - start) * Math.Abs(pitch); } }
        // A source on an inactive object does not play.
        public void Play() { if (!gameObject.activeInHierarchy) return; start = Time.unscaled; if (clip != null) Debug.Log("Audio: " + clip.name + " plays"); }
        public void Stop() { if (isPlaying) Debug.Log("Audio: " + clip.name + " stops"); start = -1; }
        internal override void EngineEnable() { if (playOnAwake && clip != null) Play(); }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        Texture2D() { }
        public Texture2D(int width, int height) { }
    }

    // Nothing is drawn, so a texture offset is not kept.
    public class Material : Object
    {
        public Texture mainTexture;
        Material() { }
        public void SetTextureOffset(string propertyName, Vector2 offset) { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public Material[] sharedMaterials = new Material[0];
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
        }
        public Material[] materials { get { return sharedMaterials; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    // The game keeps references to some; none is read.
    public class TextAsset : Object { }

    // Plays for `duration` of game time (forever when looping); starts on activation if playOnAwake.
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true, playOnAwake = true;
        [NonSerialized] double start = -1;
        [NonSerialized] internal bool wasLive;
        public bool isPlaying
        {
            get
            {
                if (start < 0 || !Engine.IsLive(this)) return false;
                if (!loop && Time.scaled - start >= duration) { start = -1; return false; }
                return true;
            }
        }
        public void Play() { start = Time.scaled; }
        public void Clear() { }
        internal void Activated() { if (playOnAwake) Play(); }
    }

    public class Camera : Behaviour
    {
        const float FieldOfView = 60f;
        float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                foreach (Object o in Engine.FindAll(typeof(Camera))) if (((Camera)o).enabled) list.Add((Camera)o);
                return list.ToArray();
            }
        }
        public static Camera main
        {
            get
            {
                Camera[] all = allCameras;
                foreach (Camera c in all) if (c.go.tag == "MainCamera") return c;
                return all.Length > 0 ? all[0] : null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        static float HalfHeight(float depth) { return Math.Max(depth, 1e-4f) * (float)Math.Tan(FieldOfView * Mathf.Deg2Rad / 2); }

        // Camera space ignores the transform's scale, as Unity does; y is up, z is the depth.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(Screen.width / 2f * (1 + l.x / (h * aspect)), Screen.height / 2f * (1 + l.y / h), l.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = HalfHeight(s.z);
            var l = new Vector3((s.x / (Screen.width / 2f) - 1) * h * aspect, (s.y / (Screen.height / 2f) - 1) * h, s.z);
            return transform.position + transform.rotation * l;
        }

    }
}
