// Stand-in for the engine's renderer-side objects (plain stand-ins: nothing is drawn, played or simulated;
// they keep and compute the state scripts read back): Shader, Material, Renderer, ParticleSystem, Camera,
// AudioClip/AudioSource, legacy Animation (AnimationClip/AnimationState) and AnimationCurve/Keyframe.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Every shader name "exists"; Find gives the same Shader object for the same name.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        Shader() { }
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!s_Shaders.TryGetValue(name, out var s) || s == null) s_Shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>Properties live in dictionaries so they read back; an unset property reads as clear / null.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }
        /// <summary>A copy of source's shader, name and properties.</summary>
        public Material(Material source)
        {
            shader = source.shader; name = source.name;
            foreach (var kv in source.m_Vectors) m_Vectors[kv.Key] = kv.Value;
            foreach (var kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
        }

        public Shader shader { get; }

        public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
        public Vector4 GetVector(string name) => m_Vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetColor(string name, Color value) => m_Vectors[name] = value;
        public Color GetColor(string name) { var v = GetVector(name); return new Color(v.x, v.y, v.z, v.w); }
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        Material m_Shared;
        bool m_Owns;
        public int sortingOrder { get; set; }
        public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; m_Owns = false; } }
        /// <summary>The first read copies the shared material into this renderer's own instance (a default
        /// material if it has none), as the engine does; later reads give that instance.</summary>
        public Material material
        {
            get
            {
                if (!m_Owns || m_Shared == null)
                {
                    m_Shared = m_Shared == null ? new Material(Shader.Find("Standard")) { name = "Default-Material (Instance)" }
                                                : new Material(m_Shared) { name = m_Shared.name + " (Instance)" };
                    m_Owns = true;
                }
                return m_Shared;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public sealed class ParticleSystemRenderer : Renderer { }

    /// <summary>No particles are simulated; only time is kept.</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        public float time { get; set; }
        /// <summary>Removes the live particles; the stand-in has none.</summary>
        public void Clear() { }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = frequency == 0 ? 0 : (float)lengthSamples / frequency };
    }

    /// <summary>Nothing is heard; a played clip counts as playing until its length has passed.</summary>
    public sealed class AudioSource : Behaviour
    {
        float m_Start = float.NaN;
        public AudioClip clip { get; set; }
        public bool isPlaying => !float.IsNaN(m_Start) && clip != null && Time.time - m_Start < clip.length;
        public void Play() => m_Start = Time.time;
        public void Stop() => m_Start = float.NaN;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Keys sorted by time; the stand-in only reads where the curve ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve(params Keyframe[] keys) { m_Keys = keys.OrderBy(k => k.time).ToArray(); }
        internal float end => m_Keys.Length == 0 ? 0 : m_Keys[m_Keys.Length - 1].time;
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
            => new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }

    /// <summary>Curves are kept for the clip's length; the stand-in does not apply them to objects.</summary>
    public sealed class AnimationClip : Object
    {
        readonly List<AnimationCurve> m_Curves = new List<AnimationCurve>();
        public float length => m_Curves.Count == 0 ? 0 : m_Curves.Max(c => c.end);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null) m_Curves.Add(curve); }
    }

    /// <summary>time runs with Time.time times speed while the state plays; the state stops past its length.</summary>
    public sealed class AnimationState
    {
        readonly AnimationClip m_Clip;
        bool m_Playing;
        float m_Time, m_Since, m_Speed = 1;
        internal AnimationState(AnimationClip clip, string name) { m_Clip = clip; this.name = name; }
        public string name { get; }
        public float speed { get { return m_Speed; } set { Rebase(); m_Speed = value; } }
        public float time { get { return m_Playing ? m_Time + (Time.time - m_Since) * m_Speed : m_Time; } set { m_Time = value; m_Since = Time.time; } }
        public bool enabled
        {
            get
            {
                if (m_Playing)
                {
                    float t = time;
                    if (m_Speed >= 0 ? t >= m_Clip.length : t <= 0) { m_Playing = false; m_Time = 0; }
                }
                return m_Playing;
            }
            set { if (value != m_Playing) { Rebase(); m_Playing = value; } }
        }
        void Rebase() { m_Time = time; m_Since = Time.time; }
        internal void Stop() { m_Playing = false; m_Time = 0; }
    }

    public sealed class Animation : Behaviour
    {
        readonly List<AnimationState> m_States = new List<AnimationState>();

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
        }

        public bool IsPlaying(string name) => this[name]?.enabled ?? false;
        /// <summary>Stops the other states and plays this one from its current time.</summary>
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != state) s.Stop();
            state.enabled = true;
            return true;
        }
    }
}
