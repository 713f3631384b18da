// Stand-in for the engine's device and player services: the Android Java bridge (AndroidJavaObject/
// AndroidJavaClass: a device bridge that records every call in AndroidJavaObject.calls, logs it and returns
// default values), UnityEngine.SceneManagement (the host has no scenes: a load keeps every object) and
// UnityEngine.Assertions (a failed check throws AssertionException).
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

    public class AndroidJavaObject : IDisposable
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
        public T Call<T>(string methodName, params object[] args) => Record<T>(methodName, args, false);
        public void CallStatic(string methodName, params object[] args) => Record(methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => Record<T>(methodName, args, true);
        public T Get<T>(string fieldName) => Record<T>("get:" + fieldName, null, false);
        public void Set<T>(string fieldName, T val) => Record("set:" + fieldName, new object[] { val }, false);
        public T GetStatic<T>(string fieldName) => Record<T>("get:" + fieldName, null, true);
        public void SetStatic<T>(string fieldName, T val) => Record("set:" + fieldName, new object[] { val }, true);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => true;
        public bool IsValid() => true;
    }

    /// <summary>The host has no scene files: loading one logs it, renames the active scene and keeps all objects.</summary>
    public static class SceneManager
    {
        static Scene s_Active = new Scene { name = "Main", buildIndex = 0 };
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => s_Active;
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load("Scene" + sceneBuildIndex, sceneBuildIndex, mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneName, -1, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
            => new ResourceRequest(() => { Load(sceneName, -1, mode); return null; });
        static void Load(string name, int index, LoadSceneMode mode)
        {
            Debug.Log("SceneManager.LoadScene(" + name + ", " + mode + "): no scenes on this host; objects are kept");
            var scene = new Scene { name = name, buildIndex = index };
            if (mode == LoadSceneMode.Single) s_Active = scene;
            sceneLoaded?.Invoke(scene, mode);
        }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        static void Check(bool ok, string message, string userMessage) { if (!ok) throw new AssertionException(message, userMessage); }
        public static void IsTrue(bool condition, string message = null) => Check(condition, "Value was False", message);
        public static void IsFalse(bool condition, string message = null) => Check(!condition, "Value was True", message);
        public static void IsNull(object value, string message = null) => Check(value == null || (value is Object o && o == null), "Value was not Null: " + value, message);
        public static void IsNotNull(object value, string message = null) => Check(!(value == null || (value is Object o && o == null)), "Value was Null", message);
        public static void AreEqual<T>(T expected, T actual, string message = null) => Check(EqualityComparer<T>.Default.Equals(expected, actual), $"Values are not equal.\nExpected: {expected} == {actual}", message);
        public static void AreNotEqual<T>(T expected, T actual, string message = null) => Check(!EqualityComparer<T>.Default.Equals(expected, actual), $"Values are equal.\nExpected: {expected} != {actual}", message);
    }
}
