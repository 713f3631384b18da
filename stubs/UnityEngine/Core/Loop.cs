// Stand-in for the Unity engine's player loop: MonoBehaviour messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy), coroutines, Invoke timers and Time.
// Host.Step() advances one frame; the host program (examples/Player) and the tests call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal class Timer { public float at; public Action action; public MonoBehaviour owner; }
        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Timer> s_Timers = new List<Timer>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount { get; private set; }

        internal static void Register(Behaviour b) => s_Behaviours.Add(b);
        /// <summary>Runs after LateUpdate, before end-of-frame coroutines (the UI rebuilds dirty graphics here).</summary>
        internal static event Action s_EndOfFrame;

        // Calls a message method (any visibility, declared on the type or a base) if the object has one.
        internal static void Send(object target, string message, object arg = null)
        {
            var m = Find(target.GetType(), message);
            if (m == null) return;
            var ps = m.GetParameters();
            try
            {
                var r = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static MethodInfo Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract);
            return s_Methods[(type, name)] = m;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, Update, coroutines, timers, LateUpdate, end of frame, OnGUI, destroys.</summary>
        public static void Step(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            frameCount++;
            foreach (var b in Live()) if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Send(b, "Start"); }
            // FixedUpdate runs exactly once per Step whatever deltaTime is, whereas Unity runs it
            // zero or more times per frame to keep pace with Time.fixedDeltaTime.
            SendAll("FixedUpdate");
            SendAll("Update");
            RunTimers();
            RunCoroutines(false);
            SendAll("LateUpdate");
            s_EndOfFrame?.Invoke();
            // OnGUI gets one call per Step here; Unity calls it several times a frame, once for
            // the layout event and once for repaint, plus once for each input event.
            SendAll("OnGUI");
            RunCoroutines(true);
            FlushDestroys();
        }

        static void SendAll(string message)
        {
            foreach (var b in Live()) if (b.m_Started && b.isActiveAndEnabled) Send(b, message);
        }

        static Behaviour[] Live()
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            return s_Behaviours.ToArray();
        }

        internal static void FlushDestroys()
        {
            var list = s_PendingDestroy.ToArray();
            s_PendingDestroy.Clear();
            foreach (var o in list) Object.DestroyImmediate(o);
        }

        static void RunTimers()
        {
            foreach (var t in s_Timers.ToArray())
            {
                if (t.at > Time.time + 1e-5f || !s_Timers.Contains(t)) continue;
                if (t.owner != null && t.owner.m_Destroyed) { s_Timers.Remove(t); continue; }
                s_Timers.Remove(t);
                try { t.action(); } catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in s_Coroutines.ToArray())
            {
                if (c.done || c.waitingFor != null) continue;
                if (c.owner.m_Destroyed || !c.owner.isActiveAndEnabled) { c.Stop(); continue; }
                if ((c.current is WaitForEndOfFrame) != endOfFrame) continue;
                if (c.Ready()) c.MoveNext();
            }
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run) and clears the loop, as quitting does.</summary>
        public static void Reset()
        {
            foreach (var g in GameObject.s_All.ToArray()) if (g.transform.parent == null) Send(g, "OnApplicationQuit");
            foreach (var b in Live()) Send(b, "OnApplicationQuit");
            foreach (var g in GameObject.s_All.ToArray()) if (!g.m_Destroyed && g.transform.parent == null) Object.DestroyImmediate(g);
            s_Behaviours.Clear(); s_PendingDestroy.Clear(); s_Timers.Clear(); s_Coroutines.Clear();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!isActiveAndEnabled) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            var c = new Coroutine { owner = this, stack = { routine } };
            Host.s_Coroutines.Add(c);
            c.MoveNext();
            return c;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { foreach (var c in Host.s_Coroutines.ToArray()) if (c.owner == this) c.Stop(); }

        public void Invoke(string methodName, float time)
        {
            Host.s_Timers.Add(new Host.Timer { at = Time.time + time, owner = this, action = () => Host.Send(this, methodName) });
        }
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal object current;
        internal Coroutine waitingFor;
        internal bool done;
        float resumeAt;

        internal bool Ready()
        {
            switch (current)
            {
                case WaitForSeconds w: return Time.time + 1e-5f >= resumeAt;
                case WaitForSecondsRealtime w: return Time.realtimeSinceStartup + 1e-5f >= resumeAt;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        internal void MoveNext()
        {
            while (!done)
            {
                var top = stack[stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.RemoveAt(stack.Count - 1);
                    current = null;
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                current = top.Current;
                if (current is IEnumerator nested) { stack.Add(nested); continue; }
                if (current is Coroutine c && !c.done) { waitingFor = c; c.waiters.Add(this); return; }
                if (current is WaitForSeconds ws) resumeAt = Time.time + ws.m_Seconds;
                if (current is WaitForSecondsRealtime wr) resumeAt = Time.realtimeSinceStartup + wr.waitTime;
                return;
            }
        }
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        void Finish()
        {
            done = true;
            Host.s_Coroutines.Remove(this);
            foreach (var w in waiters.ToArray()) { w.waitingFor = null; w.current = null; if (!w.done) w.MoveNext(); }
        }
        internal void Stop() { done = true; Host.s_Coroutines.Remove(this); }
    }

    public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float m_End = -1;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get { if (m_End < 0) m_End = Time.realtimeSinceStartup + waitTime; return Time.realtimeSinceStartup < m_End; }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress => isDone ? 1f : 0f;
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// This equals Time.time with no reset, while Unity restarts timeSinceLevelLoad from zero
        /// whenever a scene loads.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Host.frameCount;
        internal static void Advance(float dt)
        {
            // realtimeSinceStartup grows by the simulated step rather than by wall-clock time as
            // in Unity, so WaitForSecondsRealtime counts the deltaTime passed to Step and is only
            // free of timeScale.
            unscaledDeltaTime = dt; realtimeSinceStartup += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
    }
}
