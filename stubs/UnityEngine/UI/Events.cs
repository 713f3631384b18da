// Stand-in for the Unity engine's UnityEngine.Events: UnityAction delegates and UnityEvent with
// runtime listeners (AddListener/RemoveAllListeners/Invoke) for 0 or 1 argument.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the runtime listeners; Invoke calls a snapshot, so listeners may change the list.</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> m_Calls = new List<Delegate>();
        protected void AddCall(Delegate d) { if (d != null) m_Calls.Add(d); }
        protected Delegate[] Calls() => m_Calls.ToArray();
        public void RemoveAllListeners() => m_Calls.Clear();

        // A cloned component gets fresh events: like the engine, runtime listeners are not copied.
        internal static void RenewEvents(object owner)
        {
            for (var t = owner.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(owner) is UnityEventBase e && !f.IsInitOnly)
                        f.SetValue(owner, Activator.CreateInstance(e.GetType(), true));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void Invoke() { foreach (UnityAction a in Calls()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls()) a(arg0); }
    }
}
