// Stand-in for DOTween's path and option types (DG.Tweening.Plugins.Core.PathCore.Path,
// DG.Tweening.Plugins.Options.VectorOptions): a waypoint path walked at constant speed.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
        public static Vector3 Snap(Vector3 v) => new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        public static Vector2 Snap(Vector2 v) => new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y));
    }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Waypoints joined by straight lines (Linear) or a Catmull-Rom spline through them (CatmullRom),
    /// sampled into a length table so GetPoint moves at constant speed.</summary>
    public class Path
    {
        public readonly PathType type;
        public readonly Vector3[] wps;
        public readonly float length;
        readonly Vector3[] samples;
        readonly float[] dist;

        public Path(PathType type, Vector3[] waypoints, int subdivisionsXSegment)
        {
            this.type = type; wps = waypoints;
            int segs = Math.Max(1, wps.Length - 1), sub = type == PathType.Linear ? 1 : Math.Max(1, subdivisionsXSegment) * 4;
            samples = new Vector3[segs * sub + 1];
            dist = new float[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                int seg = Math.Min(i / sub, segs - 1);
                samples[i] = Segment(seg, (i - seg * sub) / (float)sub);
                if (i > 0) dist[i] = dist[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
            }
            length = dist[dist.Length - 1];
        }

        Vector3 P(int i) => wps[Math.Max(0, Math.Min(i, wps.Length - 1))];

        Vector3 Segment(int i, float t)
        {
            if (wps.Length == 1) return wps[0];
            Vector3 p0 = P(i - 1), p1 = P(i), p2 = P(i + 1), p3 = P(i + 2);
            if (type == PathType.Linear) return Vector3.LerpUnclamped(p1, p2, t);
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        /// <summary>Point at fraction perc (0..1) of the path length.</summary>
        public Vector3 GetPoint(float perc)
        {
            // This stub always maps perc through the length table, so equal steps of perc cover
            // equal distances; DOTween's GetPoint takes a convertToConstantPerc flag and does no
            // such conversion when it is left false.
            if (length <= 0f || perc <= 0f) return samples[0];
            if (perc >= 1f) return samples[samples.Length - 1];
            float d = perc * length;
            int lo = 0, hi = dist.Length - 1;
            while (hi - lo > 1) { int m = (lo + hi) / 2; if (dist[m] < d) lo = m; else hi = m; }
            float span = dist[hi] - dist[lo];
            return Vector3.LerpUnclamped(samples[lo], samples[hi], span > 0f ? (d - dist[lo]) / span : 0f);
        }
    }
}
