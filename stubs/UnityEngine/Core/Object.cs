// Stand-in for the Unity engine's object model: Object identity with the "destroyed object == null"
// rule, GameObject/Component hierarchy, active state, components and Instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{

    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = NextId();
        internal static int NextId() => ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && IsNull(this);
        public override int GetHashCode() => m_InstanceID;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0) Host.s_PendingDestroy.Add(obj);
            else Host.s_Timers.Add(new Host.Timer { at = Time.time + t, action = () => DestroyImmediate(obj) });
        }
        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyTree();
            else if (obj is Component c) c.DestroyComponent();
            else obj.m_Destroyed = true;
        }
        /// <summary>
        /// The body is empty, so this call does nothing here; Unity uses it to keep the target
        /// alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            var copy = (T)Clone(original, parent, worldPositionStays);
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = Instantiate(original, parent, false);
            var t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position; t.rotation = rotation;
            return copy;
        }
        public static Object Instantiate(Object original) => Clone(original, null, false);

        static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object with no GameObject gets a shallow copy of every field and keeps the
                // original name; Unity copies serialized data and appends "(Clone)" to the name.
                var c = (Object)original.MemberwiseClone();
                c.m_InstanceID = NextId();
                return c;
            }
            var map = new Dictionary<Object, Object>();
            GameObject go;
            GameObject.s_Cloning = true;
            try
            {
                go = srcGo.CloneTree(map);
                go.name = srcGo.name + "(Clone)";
                foreach (var kv in map) if (kv.Value is Component comp) RemapFields(comp, map);
                go.transform.SetParent(parent, worldPositionStays);
            }
            finally { GameObject.s_Cloning = false; }
            if (go.activeInHierarchy) go.ActivateTree(true);
            return original is GameObject ? go : map[original];
        }

        static void RemapFields(object obj, Dictionary<Object, Object> map)
        {
            for (var t = obj.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var v = f.GetValue(obj);
                    if (v is Object o && map.TryGetValue(o, out var n)) f.SetValue(obj, n);
                    else if (v is System.Collections.IList list)
                    {
                        System.Collections.IList copy;
                        if (v is Array a) copy = (Array)a.Clone();
                        else { copy = (System.Collections.IList)Activator.CreateInstance(v.GetType()); foreach (var e in list) copy.Add(e); }
                        for (int i = 0; i < copy.Count; i++) if (copy[i] is Object e && map.TryGetValue(e, out var ne)) copy[i] = ne;
                        f.SetValue(obj, copy);
                    }
                }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// Only components attached to active GameObjects are searched, so
        /// FindObjectsOfType&lt;GameObject&gt;() gives an empty array here, unlike Unity, which
        /// returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.s_All.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<T>().ToArray();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] m_Types;
        public RequireComponent(params Type[] types) { m_Types = types; }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_Active = true;
        /// <summary>
        /// tag and layer are plain fields with no checks; Unity rejects a layer outside 0 to 31 and
        /// a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            s_All.Add(this);
            var t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            foreach (var c in components) if (!typeof(Transform).IsAssignableFrom(c)) AddComponent(c);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !m_Destroyed && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is compared here; Unity reports an error when t is not a defined tag.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_Active == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy) ActivateTree(!was);
        }

        // Sends Awake/OnEnable or OnDisable through this object's subtree, as the engine does on activation changes.
        internal void ActivateTree(bool active)
        {
            foreach (var c in m_Components.ToArray())
                if (c is Behaviour b) { if (active) b.OnActivated(); else b.OnDeactivated(); }
            foreach (var ch in transform.m_Children.ToArray())
                if (ch.gameObject.m_Active) ch.gameObject.ActivateTree(active);
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            if (c is Transform t)
            {
                var old = transform;
                if (old != null)
                {
                    t.CopyFrom(old);
                    old.m_Destroyed = true;
                    m_Components.Remove(old);
                }
                transform = t;
                m_Components.Insert(0, t);
            }
            else m_Components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.m_Types)
                    if (GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type) && transform != null && transform.GetType() == type) return transform;
            if (type.IsAbstract) throw new ArgumentException("Cannot add an abstract component " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerialized(c);
            Attach(c);
            if (activeInHierarchy && c is Behaviour b) b.OnActivated();
            return c;
        }

        // The engine's serializer leaves no serialized string, array, list or [Serializable] class field null.
        static void FillSerialized(object o)
        {
            for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(o) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsSerializable && !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(o, Activator.CreateInstance(ft));
                }
        }

        // A public or [SerializeField] field of a type the engine serializes (also as an array or List element).
        internal static bool IsSerialized(FieldInfo f)
        {
            if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsNotSerialized || f.IsInitOnly) return false;
            var t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Assembly == typeof(Object).Assembly)
                || (t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t));
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && type.IsInstanceOfType(c));
        public Component GetComponent(string type) => m_Components.FirstOrDefault(c => !c.m_Destroyed && c.GetType().Name == type);
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject g, Type type, bool inactive, List<Component> list)
        {
            if (!inactive && !g.activeInHierarchy) return;
            list.AddRange(g.GetComponents(type));
            foreach (var ch in g.transform.m_Children) Collect(ch.gameObject, type, inactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb) Host.Send(mb, methodName, value);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split('/');
                foreach (var root in s_All.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    var t = root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (parts.Length == 1) return root;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return s_All.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var go = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.m_Active = m_Active; go.tag = tag; go.layer = layer;
            map[this] = go;
            go.transform.CopyFrom(transform);
            map[transform] = go.transform;
            foreach (var c in m_Components)
                if (!(c is Transform) && !c.m_Destroyed) map[c] = c.CloneFor(go);
            foreach (var ch in transform.m_Children)
            {
                var cc = ch.gameObject.CloneTree(map);
                cc.transform.SetParent(go.transform, false);
                cc.transform.CopyFrom(ch);
            }
            return go;
        }
        internal static bool s_Cloning;

        internal void DestroyTree()
        {
            if (m_Destroyed) return;
            if (activeInHierarchy) foreach (var c in m_Components.ToArray()) if (c is Behaviour b) b.OnDeactivated();
            foreach (var ch in transform.m_Children.ToArray()) ch.gameObject.DestroyTree();
            foreach (var c in m_Components.ToArray()) if (c is MonoBehaviour mb && mb.m_Awoken) Host.Send(mb, "OnDestroy");
            foreach (var c in m_Components) c.m_Destroyed = true;
            transform.SetParent(null);
            m_Destroyed = true;
            s_All.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject != null ? gameObject.name : base.name; } set { if (gameObject != null) gameObject.name = value; else base.name = value; } }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public Component GetComponent(string type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => gameObject.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // As the engine clones: serialized fields are copied, the other fields of the project's types are as a new instance has them.
        internal Component CloneFor(GameObject go)
        {
            var c = (Component)MemberwiseClone();
            var fresh = Activator.CreateInstance(GetType(), true);
            for (var t = GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!GameObject.IsSerialized(f)) f.SetValue(c, f.GetValue(fresh));
            c.m_InstanceID = NextId();
            c.gameObject = go;
            if (c is Behaviour b) b.ResetState();
            go.m_Components.Add(c);
            return c;
        }

        internal virtual void DestroyComponent()
        {
            // Destroying a Transform removes its whole GameObject in this stub; Unity refuses that
            // with an error and leaves the object in place.
            if (this is Transform) { gameObject.DestroyTree(); return; }
            if (this is Behaviour b) b.OnDeactivated();
            if (this is MonoBehaviour mb && mb.m_Awoken) Host.Send(mb, "OnDestroy");
            m_Destroyed = true;
            gameObject.m_Components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        internal bool m_Awoken, m_Enabled2, m_Started;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) { if (value) OnActivated(); else OnDeactivated(); }
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
        internal virtual void ResetState() { m_Awoken = m_Enabled2 = m_Started = false; }

        internal void OnActivated()
        {
            if (m_Destroyed) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Host.Register(this);
                Host.Send(this, "Awake");
            }
            if (m_Enabled && !m_Enabled2 && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_Enabled2 = true;
                Host.Send(this, "OnEnable");
            }
        }
        internal void OnDeactivated()
        {
            if (!m_Enabled2) return;
            m_Enabled2 = false;
            if (this is MonoBehaviour mb) mb.StopAllCoroutines();
            Host.Send(this, "OnDisable");
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var o = (ScriptableObject)Activator.CreateInstance(t, true);
            Host.Send(o, "Awake");
            Host.Send(o, "OnEnable");
            return o;
        }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
