// Stand-in for DOTween (tweening engine): Tween/Tweener/Sequence, the DOTween entry point, eases
// and the hidden "[DOTween]" MonoBehaviour that advances every tween from the frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        public object target;
        public TweenCallback onUpdate, onComplete;
        internal float duration, pos;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.Unset;
        internal bool active = true, started, completed, startupDone;
        internal Sequence parent;

        // Length of all loops (infinite loops: infinity; inside a Sequence they count once).
        internal float FullDuration => loops < 0 ? (parent != null ? duration : float.PositiveInfinity) : duration * loops;
        internal virtual void Startup() { }
        internal abstract void Apply(float eased, int loop);

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); } catch (Exception e) { Debug.LogException(e); }
        }

        // Moves to position p (0..FullDuration, loops included), applies the value and fires callbacks.
        // Ease.Unset (0 from Lua) eases with DOTween's default, OutQuad.
        internal void Goto(float p, bool callbacks = true)
        {
            if (!active) return;
            if (!startupDone) { startupDone = true; Startup(); }
            started = true;
            float full = FullDuration;
            p = Math.Max(0f, Math.Min(p, full));
            int loop;
            float frac;
            if (duration <= 0f) { loop = Math.Max(0, loops - 1); frac = 1f; }
            else if (p >= full) { loop = (int)Math.Round(full / duration) - 1; frac = 1f; }
            else { loop = (int)(p / duration); frac = (p - loop * duration) / duration; }
            pos = p;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) frac = 1f - frac;
            Apply(EaseCurve.Evaluate(ease == Ease.Unset ? Ease.OutQuad : ease, frac), loop);
            if (!active) return;
            if (callbacks) Call(onUpdate);
            bool done = p >= full;
            if (done && !completed) { completed = true; if (callbacks && active) Call(onComplete); }
            else if (!done) completed = false;
        }

        // One frame for a top-level tween.
        internal void Update(float dt)
        {
            if (!active || parent != null) return;
            Goto(pos + dt);
            // A completed top-level tween is always killed here, and there is no autoKill setting;
            // DOTween kills a tween on completion only while its autoKill is on, which is the
            // default.
            if (completed && active) Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete(true);
            active = false;
        }

        internal void Complete(bool withCallbacks)
        {
            if (!active || FullDuration == float.PositiveInfinity) return;
            Goto(FullDuration, withCallbacks);
            if (!withCallbacks) completed = true;
            if (parent == null && active) Kill(false);
        }
    }

    public abstract class Tweener : Tween { }

    // Unclamped lerp, add and subtract for the value types tweened by ValueTweener.
    internal static class Ops<T>
    {
        internal static readonly Func<T, T, float, T> Lerp;
        internal static readonly Func<T, T, T> Add, Sub;
        static Ops()
        {
            object l, a, s;
            if (typeof(T) == typeof(float)) { l = (Func<float, float, float, float>)((x, y, k) => x + (y - x) * k); a = (Func<float, float, float>)((x, y) => x + y); s = (Func<float, float, float>)((x, y) => x - y); }
            else if (typeof(T) == typeof(Vector2)) { l = (Func<Vector2, Vector2, float, Vector2>)Vector2.LerpUnclamped; a = (Func<Vector2, Vector2, Vector2>)((x, y) => x + y); s = (Func<Vector2, Vector2, Vector2>)((x, y) => x - y); }
            else if (typeof(T) == typeof(Vector3)) { l = (Func<Vector3, Vector3, float, Vector3>)Vector3.LerpUnclamped; a = (Func<Vector3, Vector3, Vector3>)((x, y) => x + y); s = (Func<Vector3, Vector3, Vector3>)((x, y) => x - y); }
            else if (typeof(T) == typeof(Color)) { l = (Func<Color, Color, float, Color>)((x, y, k) => x + (y - x) * k); a = (Func<Color, Color, Color>)((x, y) => x + y); s = (Func<Color, Color, Color>)((x, y) => x - y); }
            else throw new NotSupportedException("No tween for " + typeof(T));
            Lerp = (Func<T, T, float, T>)l; Add = (Func<T, T, T>)a; Sub = (Func<T, T, T>)s;
        }
    }

    // A tween of one value of type T from a start (read when the tween starts) to an end value.
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        internal T start, end;
        internal Func<T, T> snap;

        internal ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration;
            DOTween.Register(this);
            // This stub reads the start value at creation. DOTween reads it when the tween starts,
            // on its first update after any delay, so a change made to the value before that first
            // frame becomes the start there but not here.
            Startup(); startupDone = true;
        }

        internal override void Startup() { start = getter(); }

        internal override void Apply(float eased, int loop)
        {
            T to = end, from = start;
            if (loopType == LoopType.Incremental && loop > 0)
            {
                T diff = Ops<T>.Sub(to, from);
                for (int i = 0; i < loop; i++) { from = Ops<T>.Add(from, diff); to = Ops<T>.Add(to, diff); }
            }
            T v = Ops<T>.Lerp(from, to, eased);
            setter(snap != null ? snap(v) : v);
        }
    }

    // A tween whose value is computed from the eased progress by the shortcut that made it (rotation,
    // shake, path): startup reads the start state, apply gets (eased progress, incremental loop index).
    internal sealed class FuncTweener : Tweener
    {
        readonly Action<Tween> startup;
        readonly Action<Tween, float, int> apply;
        internal FuncTweener(object target, float duration, Action<Tween> startup, Action<Tween, float, int> apply)
        {
            this.target = target; this.duration = duration; this.startup = startup; this.apply = apply;
            DOTween.Register(this);
            Startup(); startupDone = true;
        }
        internal override void Startup() => startup(this);
        internal override void Apply(float eased, int loop) => apply(this, eased, loopType == LoopType.Incremental ? loop : 0);
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
        internal float lastAppendAt;
        float lastTime = -1f;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; DOTween.Register(this); }

        internal void Add(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null) return;
            t.parent = this; t.startupDone = false; t.started = false;
            items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal override void Apply(float eased, int loop)
        {
            if (loop > lastLoop)
            {
                // Finish the loop just left (its end callbacks and values), then go back for a Restart loop.
                MoveTo(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0f : duration);
                if (loopType == LoopType.Restart) MoveTo(0f);
            }
            lastLoop = loop;
            MoveTo(eased * duration);
        }

        void MoveTo(float tt)
        {
            if (tt >= lastTime)
                foreach (var it in items.ToArray())
                {
                    float lt = tt - it.at;
                    if (lt > 0f || (lt == 0f && it.tween.duration <= 0f) || it.tween.started) it.tween.Goto(lt);
                    if (!active) return;
                }
            else
                for (int i = items.Count - 1; i >= 0; i--)
                    if (items[i].tween.started) items[i].tween.Goto(tt - items[i].at);
            lastTime = tt <= 0f ? -1f : tt;
        }
    }

    internal sealed class DOTweenComponent : MonoBehaviour
    {
        /// <summary>
        /// Tweens advance only in Update, by Time.deltaTime. DOTween can also run a tween in
        /// LateUpdate or FixedUpdate, or on unscaled time, according to the tween's update type,
        /// and it also scales time by DOTween.timeScale.
        /// </summary>
        void Update() => DOTween.Tick(Time.deltaTime);
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();
        static DOTweenComponent s_Component;

        internal static void Register(Tween t)
        {
            s_Tweens.Add(t);
            if (s_Component == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Component = go.AddComponent<DOTweenComponent>();
            }
        }

        // Advances every top-level tween; tweens whose Unity target was destroyed are killed quietly.
        internal static void Tick(float dt)
        {
            foreach (var t in s_Tweens.ToArray())
            {
                if (!t.active || t.parent != null) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                t.Update(dt);
            }
            s_Tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration);
        }

        static int ForTarget(object target, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in s_Tweens.ToArray())
                if (t.active && t.parent == null && Equals(t.target, target)) { act(t); n++; }
            return n;
        }

        public static int Kill(object target, bool complete = false) => ForTarget(target, t => t.Kill(complete));
        public static int Complete(object target, bool withCallbacks) => ForTarget(target, t => t.Complete(withCallbacks));
    }

    // Standard easing equations on t in 0..1.
    internal static class EaseCurve
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1f, C4 = 2f * Mathf.PI / 3f, C5 = 2f * Mathf.PI / 4.5f;
        static float Pow(float t, int n) { float r = 1f; for (int i = 0; i < n; i++) r *= t; return r; }
        static float In(float t, int n) => Pow(t, n);
        static float Out(float t, int n) => 1f - Pow(1f - t, n);
        static float InOut(float t, int n) => t < 0.5f ? Pow(2f, n - 1) * Pow(t, n) : 1f - Pow(-2f * t + 2f, n) / 2f;
        static float P2(float x) => (float)Math.Pow(2, x);
        static float Sin(float x) => (float)Math.Sin(x);
        static float Sqrt(float x) => (float)Math.Sqrt(Math.Max(0f, x));

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }

        internal static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (e)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2);
                case Ease.OutQuad: return Out(t, 2);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return P2(10f * t - 10f);
                case Ease.OutExpo: return 1f - P2(-10f * t);
                case Ease.InOutExpo: return t < 0.5f ? P2(20f * t - 10f) / 2f : (2f - P2(-20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Sqrt(1f - t * t);
                case Ease.OutCirc: return Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - Sqrt(1f - 4f * t * t)) / 2f : (Sqrt(1f - Pow(-2f * t + 2f, 2)) + 1f) / 2f;
                case Ease.InElastic: return -P2(10f * t - 10f) * Sin((t * 10f - 10.75f) * C4);
                case Ease.OutElastic: return P2(-10f * t) * Sin((t * 10f - 0.75f) * C4) + 1f;
                case Ease.InOutElastic:
                    return t < 0.5f ? -(P2(20f * t - 10f) * Sin((20f * t - 11.125f) * C5)) / 2f
                                    : P2(-20f * t + 10f) * Sin((20f * t - 11.125f) * C5) / 2f + 1f;
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1f + C3 * Pow(t - 1f, 3) + C1 * Pow(t - 1f, 2);
                case Ease.InOutBack:
                    return t < 0.5f ? Pow(2f * t, 2) * ((C2 + 1f) * 2f * t - C2) / 2f
                                    : (Pow(2f * t - 2f, 2) * ((C2 + 1f) * (t * 2f - 2f) + C2) + 2f) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }
    }
}
