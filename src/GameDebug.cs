/*
 * Wraps Unity's Debug logging for C# and Lua: ordinary logs and warnings are printed only while
 * isEditor is true, while errors and exceptions are always forwarded.
 */
using UnityEngine;
using SLua;

[CustomLuaClass]
public class GameDebug {
    public static bool isEditor = true;

    public static void Log(object message) {
        if (isEditor) {
            Debug.Log(message);
        }
    }

    public static void LogWarning(object message) {
        if (isEditor) {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(object message) {
        Debug.LogError(message);
    }

    public static void LogException(System.Exception exception) {
        Debug.LogException(exception);
    }
}
