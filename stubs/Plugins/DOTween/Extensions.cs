// Stand-in for DOTween's extension methods: tween settings (SetEase, SetLoops, OnComplete...),
// Kill on a tween, Sequence building and the shortcuts on Transform,
// RectTransform and UI Graphic (DOMove, DOLocalRotate, DOShakePosition, DOPath, DOColor...).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// DOTween also turns any value below -1 into -1 (infinite loops) and ignores the call on a
        /// tween that is no longer active. This stub only replaces 0 with 1.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { float at = s.duration; s.Add(at, t); s.lastAppendAt = at; return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastAppendAt, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.lastAppendAt = s.duration; s.duration += interval; return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t) => t?.Kill(false);
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random s_Random = new System.Random();

        static Tweener Vec3(object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float d, bool snapping)
        {
            var t = new ValueTweener<Vector3>(g, s, end, d) { target = target };
            if (snapping) t.snap = VectorOptions.Snap;
            return t;
        }
        static Tweener Vec2(object target, DOGetter<Vector2> g, DOSetter<Vector2> s, Vector2 end, float d, bool snapping)
        {
            var t = new ValueTweener<Vector2>(g, s, end, d) { target = target };
            if (snapping) t.snap = VectorOptions.Snap;
            return t;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping)
            => Vec3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Vec3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping)
            => Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => Vec2(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => new ValueTweener<Color>(() => target.color, c => target.color = c, endValue, duration) { target = target };
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => new ValueTweener<float>(() => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration) { target = target };

        /// <summary>Rotates localRotation: Fast takes the shortest way per axis, FastBeyond360 goes the
        /// whole way to endValue (a full turn included), LocalAxisAdd rotates by endValue around the local axes.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Vector3 from = default(Vector3);
            Quaternion startRot = Quaternion.identity;
            return new FuncTweener(target, duration, tw => { from = target.localEulerAngles; startRot = target.localRotation; }, (tw, e, inc) =>
            {
                if (mode == RotateMode.LocalAxisAdd)
                {
                    target.localRotation = startRot * Quaternion.Euler(endValue * (e + inc));
                    return;
                }
                Vector3 to = endValue;
                for (int i = 0; i < 3 && mode == RotateMode.Fast; i++)
                {
                    float d = (to[i] - from[i]) % 360f;
                    if (d > 180f) d -= 360f; else if (d < -180f) d += 360f;
                    to[i] = from[i] + d;
                }
                target.localRotation = Quaternion.Euler(from + (to - from) * (e + inc));
            });
        }

        /// <summary>Shakes localPosition through (vibrato * duration) random points, each roughly opposite the
        /// previous one (within randomness degrees), shrinking when fadeOut, and ends at the start position.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato,
                                              float randomness, bool snapping, bool fadeOut)
        {
            Vector3 origin = default(Vector3);
            Vector3[] pts = null;
            var t = new FuncTweener(target, duration, tw =>
            {
                origin = target.localPosition;
                int n = Math.Max(2, (int)(vibrato * duration));
                pts = new Vector3[n + 1];
                double ang = s_Random.NextDouble() * 360.0;
                float zs = 1f;
                for (int k = 1; k < n; k++)
                {
                    if (k > 1) ang += 180.0 + (s_Random.NextDouble() * 2 - 1) * randomness;
                    double r = ang * Math.PI / 180.0;
                    zs = -zs;
                    var dir = new Vector3((float)Math.Cos(r), (float)Math.Sin(r), zs * (float)s_Random.NextDouble());
                    float decay = fadeOut ? 1f - (k - 1) / (float)(n - 1) : 1f;
                    pts[k] = Vector3.Scale(dir, strength) * decay;
                }
            }, (tw, e, inc) =>
            {
                float f = Mathf.Clamp01(e) * (pts.Length - 1);
                int i = Math.Min((int)f, pts.Length - 2);
                var v = origin + Vector3.LerpUnclamped(pts[i], pts[i + 1], f - i);
                target.localPosition = snapping ? VectorOptions.Snap(v) : v;
            });
            return t.SetEase(Ease.Linear);
        }

        /// <summary>
        /// gizmoColor is accepted but never used here; in DOTween it sets the colour of the path
        /// drawn in the editor's Scene view.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType,
                                     PathMode pathMode, int resolution, Color? gizmoColor)
            => PathTween(target, () => target.position, v => target.position = v, path, duration, pathType, resolution);

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType,
                                          PathMode pathMode, int resolution, Color? gizmoColor)
            => PathTween(target, () => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution);

        // Moves from the current position through every waypoint at constant speed. pathMode only sets
        // how a look-ahead orientation would be computed, which nothing here uses.
        static Tweener PathTween(Transform target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3[] wps, float duration,
                                 PathType type, int resolution)
        {
            Path p = null;
            return new FuncTweener(target, duration, tw =>
            {
                var all = new Vector3[wps.Length + 1];
                all[0] = get(); Array.Copy(wps, 0, all, 1, wps.Length);
                p = new Path(type, all, resolution);
            }, (tw, e, inc) =>
            {
                set(p.GetPoint(e) + (p.wps[p.wps.Length - 1] - p.wps[0]) * inc);
            });
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOComplete(this Component target, bool withCallbacks) => DOTween.Complete(target, withCallbacks);
    }
}
