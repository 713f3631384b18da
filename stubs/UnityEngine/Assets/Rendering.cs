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

    /// <summary>Properties live in dictionaries so they read back; an unset property reads as 0 / clear / null.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        int m_RenderQueue = -1;

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; name = source.name; CopyPropertiesFromMaterial(source); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        /// <summary>-1 means "from the shader": 3000 for UI/Sprites/Particles shaders, else 2000.</summary>
        public int renderQueue
        {
            get
            {
                if (m_RenderQueue >= 0) return m_RenderQueue;
                var n = shader != null ? shader.name : "";
                return n.StartsWith("UI/") || n.StartsWith("Sprites/") || n.StartsWith("Particles/") ? 3000 : 2000;
            }
            set { m_RenderQueue = value; }
        }

        public bool HasProperty(string name) => m_Floats.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInt(string name, int value) => m_Floats[name] = value;
        public int GetInt(string name) => (int)GetFloat(name);
        public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
        public Vector4 GetVector(string name) => m_Vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        public void SetColor(string name, Color value) => m_Vectors[name] = value;
        public Color GetColor(string name) { var v = GetVector(name); return new Color(v.x, v.y, v.z, v.w); }
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var t) ? t : null;

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (var kv in mat.m_Floats) m_Floats[kv.Key] = kv.Value;
            foreach (var kv in mat.m_Vectors) m_Vectors[kv.Key] = kv.Value;
            foreach (var kv in mat.m_Textures) m_Textures[kv.Key] = kv.Value;
            m_RenderQueue = mat.m_RenderQueue;
        }
    }

    public class Renderer : Component
    {
        Material m_Shared;
        bool m_Owns;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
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
            set { m_Shared = value; m_Owns = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public sealed class ParticleSystemRenderer : Renderer { }

    /// <summary>No particles are simulated; play state and time are kept (time runs with Time.time while playing).</summary>
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        float m_Time, m_Since;
        public bool isPlaying => m_Playing;
        public float time
        {
            get { return m_Playing ? m_Time + Time.time - m_Since : m_Time; }
            set { m_Time = value; m_Since = Time.time; }
        }
        IEnumerable<ParticleSystem> With(bool children) => children ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in With(withChildren)) if (!p.m_Playing) { p.m_Since = Time.time; p.m_Playing = true; } }
        public void Stop(bool withChildren = true) { foreach (var p in With(withChildren)) { p.m_Playing = false; p.m_Time = 0; } }
        /// <summary>Removes the live particles; the stand-in has none, so only the play state remains.</summary>
        public void Clear(bool withChildren = true) { }
    }

    public sealed class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
    }

    public sealed class AudioClip : Object
    {
        AudioClip() { }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Nothing is heard; a played clip counts as playing until its length has passed (or forever when looping).</summary>
    public sealed class AudioSource : Behaviour
    {
        float m_Start = float.NaN;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool isPlaying => !float.IsNaN(m_Start) && clip != null && (loop || Time.time - m_Start < clip.length / Math.Max(Math.Abs(pitch), 1e-6f));
        public void Play() => m_Start = Time.time;
        public void Stop() => m_Start = float.NaN;
    }

    public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    /// <summary>Keys sorted by time; Evaluate is cubic Hermite between keys with their tangents, clamped outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = (value ?? new Keyframe[0]).OrderBy(k => k.time).ToArray(); } }
        public int length => m_Keys.Length;
        public Keyframe this[int index] => m_Keys[index];
        public int AddKey(float time, float value) { keys = m_Keys.Append(new Keyframe(time, value)).ToArray(); return Array.FindIndex(m_Keys, k => k.time == time); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float s = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
        }
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            var last = m_Keys[m_Keys.Length - 1];
            if (time >= last.time) return last.value;
            int i = 0;
            while (m_Keys[i + 1].time < time) i++;
            Keyframe a = m_Keys[i], b = m_Keys[i + 1];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }

    /// <summary>Curves are kept for the clip's length; the stand-in does not apply them to objects.</summary>
    public sealed class AnimationClip : Object
    {
        readonly List<AnimationCurve> m_Curves = new List<AnimationCurve>();
        public WrapMode wrapMode { get; set; }
        public float length => m_Curves.Count == 0 ? 0 : m_Curves.Max(c => c.length == 0 ? 0 : c[c.length - 1].time);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { if (curve != null) m_Curves.Add(curve); }
    }

    /// <summary>time runs with Time.time times speed while the state plays; a non-looping state stops past its length.</summary>
    public sealed class AnimationState
    {
        bool m_Playing;
        float m_Time, m_Since, m_Speed = 1;
        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
        public AnimationClip clip { get; }
        public string name { get; set; }
        public WrapMode wrapMode { get; set; }
        public float length => clip.length;
        public float speed { get { return m_Speed; } set { Rebase(); m_Speed = value; } }
        public float time { get { return m_Playing ? m_Time + (Time.time - m_Since) * m_Speed : m_Time; } set { m_Time = value; m_Since = Time.time; } }
        public bool enabled
        {
            get
            {
                if (m_Playing && wrapMode != WrapMode.Loop && wrapMode != WrapMode.PingPong && wrapMode != WrapMode.ClampForever)
                {
                    float t = time;
                    if (m_Speed >= 0 ? t >= length : t <= 0) { m_Playing = false; m_Time = 0; }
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
        public AnimationClip clip { get; set; }

        public AnimationState this[string name] => m_States.FirstOrDefault(s => s.name == name);
        public AnimationClip GetClip(string name) => this[name]?.clip;
        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(s => s.name == newName);
            m_States.Add(new AnimationState(clip, newName));
            if (this.clip == null) this.clip = clip;
        }

        public bool isPlaying => m_States.Any(s => s.enabled);
        public bool IsPlaying(string name) => this[name]?.enabled ?? false;
        public bool Play() => clip != null && Play(m_States.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name);
        /// <summary>Stops the other states and plays this one from its current time (Stop rewinds).</summary>
        public bool Play(string animation)
        {
            var state = this[animation];
            if (state == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (var s in m_States) if (s != state) s.Stop();
            state.enabled = true;
            return true;
        }
        public void Stop() { foreach (var s in m_States) s.Stop(); }
        public void Stop(string name) => this[name]?.Stop();
    }
}
