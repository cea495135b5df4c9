// Stand-in for UnityEngine's MonoBehaviour and ScriptableObject, with the coroutine
// scheduler (Coroutine, YieldInstruction, WaitForSeconds) the engine ticks each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine); }
        public void StopAllCoroutines() { Scheduler.Stop(c => c.owner == this); }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.AwakeAsset(so);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int waitFrame;
        internal float waitTime;
        internal WWW waitWww;
    }

    internal static class Scheduler
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        static bool Alive(MonoBehaviour mb) { return Engine.IsLive(mb); }

        // Runs the first step at once, as Unity does.
        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (!Alive(mb))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = mb, routine = routine };
            running.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Engine.LogException(e); more = false; }
            if (!more || co.done) { co.done = true; running.Remove(co); return; }
            object y = co.routine.Current;
            co.waitFrame = Time.frameCount + 1; co.waitTime = -1; co.waitWww = null;
            // Any other yielded value, including a Coroutine, waits only one frame here; Unity
            // waits for a yielded Coroutine to finish.
            if (y is WaitForSeconds) co.waitTime = Time.time + ((WaitForSeconds)y).seconds;
            else if (y is WWW) co.waitWww = (WWW)y;
        }

        internal static void Stop(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running) if (match(c)) c.done = true;
            running.RemoveAll(c => c.done);
        }

        internal static void Tick()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (!Alive(co.owner)) { co.done = true; running.Remove(co); continue; }
                if (Time.frameCount < co.waitFrame) continue;
                if (co.waitTime >= 0 && Time.time < co.waitTime) continue;
                if (co.waitWww != null && !co.waitWww.isDone) continue;
                Advance(co);
            }
        }

        internal static void Clear() { running.Clear(); }
    }
}
