// Stand-in for the engine's device and player services: the Android Java bridge (AndroidJavaObject/
// AndroidJavaClass: a device bridge that records every call in AndroidJavaObject.calls, logs it and returns
// default values), and the namespaces UnityEngine.SceneManagement and UnityEngine.Assertions.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>One call that went over the Java bridge; method "&lt;init&gt;" is a constructor.</summary>
    public sealed class AndroidJavaCall
    {
        public string className, methodName;
        public object[] args;
        public bool isStatic;
        public override string ToString() => className + (isStatic ? "." : "#") + methodName + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")";
    }

    public class AndroidJavaObject
    {
        /// <summary>Every call made on any Java object or class, oldest first (a stand-in extra for tests).</summary>
        public static readonly List<AndroidJavaCall> calls = new List<AndroidJavaCall>();
        readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; Record("<init>", args, false); }
        internal AndroidJavaObject(string className) { m_ClassName = className; }

        T Record<T>(string method, object[] args, bool isStatic)
        {
            var c = new AndroidJavaCall { className = m_ClassName, methodName = method, args = args ?? new object[0], isStatic = isStatic };
            calls.Add(c);
            Debug.Log("AndroidJava: " + c);
            return default(T);
        }
        void Record(string method, object[] args, bool isStatic) => Record<object>(method, args, isStatic);

        public void Call(string methodName, params object[] args) => Record(methodName, args, false);
        public virtual T Call<T>(string methodName, params object[] args) => Record<T>(methodName, args, false);
        public void CallStatic(string methodName, params object[] args) => Record(methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Record<T>(methodName, args, true);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// src only imports these two namespaces (nothing in them is called); one type each keeps the imports valid.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { }
}
