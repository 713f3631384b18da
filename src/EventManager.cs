/*
 * Keeps a static table from event-name strings to one combined delegate, so C# code, and Lua code
 * through the CustomLuaClass binding, can subscribe, unsubscribe and broadcast. Each name is tied
 * to a single delegate signature, with zero to three parameters. Add and remove go through shared
 * checks that create, validate and delete table entries. Broadcast looks up the name and invokes
 * the delegate only if it matches the arguments' signature. LuaBroadcast skips the table and hands
 * the event to a Lua-side dispatcher.
 */
using System;
using System.Collections.Generic;
using SLua;

[CustomLuaClass]
public static class EventManager {
    /// <summary>
    /// Holds one multicast delegate per event name; an entry exists only while it has at least one
    /// handler, apart from the null placeholder OnListenerAdding creates just before a handler is
    /// combined in.
    /// </summary>
    static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    // 添加监听
    public static void AddListener(string evtType, Action handler) {
        // Removing first makes adding idempotent: registering the same handler twice leaves a
        // single copy, so it fires once per broadcast.
        RemveListener(evtType, handler);
        if (OnListenerAdding(evtType, handler)) {
            // On a fresh key the stored value is null, and null + handler yields just handler.
            eventTable[evtType] = (Action)eventTable[evtType] + handler;
        }
    }

    public static void AddListener<T>(string evtType, Action<T> handler) {
        RemveListener<T>(evtType, handler);
        if (OnListenerAdding(evtType, handler)) {
            eventTable[evtType] = (Action<T>)eventTable[evtType] + handler;
        }
    }

    public static void AddListener<T, U>(string evtType, Action<T, U> handler) {
        RemveListener<T, U>(evtType, handler);
        if (OnListenerAdding(evtType, handler)) {
            eventTable[evtType] = (Action<T, U>)eventTable[evtType] + handler;
        }
    }

    public static void AddListener<T, U, V>(string evtType, Action<T, U, V> handler) {
        RemveListener<T, U, V>(evtType, handler);
        if (OnListenerAdding(evtType, handler)) {
            eventTable[evtType] = (Action<T, U, V>)eventTable[evtType] + handler;
        }
    }

    /// <summary>
    /// Creates a null placeholder for unknown names, then throws if the name already holds a
    /// delegate of another signature; otherwise it returns true.
    /// </summary>
    static bool OnListenerAdding(string evtType, Delegate handler) {
        if (!eventTable.ContainsKey(evtType)) {
            eventTable.Add(evtType, null);
        }
        Delegate d = eventTable[evtType];
        if (d != null && d.GetType() != handler.GetType()) {
            throw new Exception("this event has been registed :" + evtType);
        }
        return true;
    }

    // 移除监听
    public static void RemveListener(string evtType, Action handler) {
        // Removal is silent when the name is unknown, empty or registered with another signature.
        if (OnListenerRemoving(evtType, handler)) {
            eventTable[evtType] = (Action)eventTable[evtType] - handler;
            OnListenerRemoved(evtType);
        }
    }

    public static void RemveListener<T>(string evtType, Action<T> handler) {
        if (OnListenerRemoving(evtType, handler)) {
            eventTable[evtType] = (Action<T>)eventTable[evtType] - handler;
            OnListenerRemoved(evtType);
        }
    }

    public static void RemveListener<T, U>(string evtType, Action<T, U> handler) {
        if (OnListenerRemoving(evtType, handler)) {
            eventTable[evtType] = (Action<T, U>)eventTable[evtType] - handler;
            OnListenerRemoved(evtType);
        }
    }

    public static void RemveListener<T, U, V>(string evtType, Action<T, U, V> handler) {
        if (OnListenerRemoving(evtType, handler)) {
            eventTable[evtType] = (Action<T, U, V>)eventTable[evtType] - handler;
            OnListenerRemoved(evtType);
        }
    }

    /// <summary>
    /// Returns false for a missing key, a null delegate or a signature mismatch, so the caller
    /// never subtracts from an incompatible delegate.
    /// </summary>
    static bool OnListenerRemoving(string evtType, Delegate handler) {
        if (eventTable.ContainsKey(evtType)) {
            Delegate d = eventTable[evtType];
            if (d == null) {
                return false;
            } else if (d.GetType() != handler.GetType()) {
                return false;
            }
        } else {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Dropping the key once the last handler is gone makes OnBroadcast report the event as absent
    /// again.
    /// </summary>
    static void OnListenerRemoved(string evtType) {
        if (eventTable[evtType] == null) {
            eventTable.Remove(evtType);
        }
    }

    //广播事件
    public static void Broadcast(string evtType) {
        // The warning fires only when the name has no entry at all.
        if (OnBroadcast(evtType)) {
            Delegate d;
            if (eventTable.TryGetValue(evtType, out d)) {
                // The as cast yields null when listeners were registered with a different
                // signature, so the broadcast then does nothing.
                Action callback = d as Action;
                if(callback != null)
                    callback();
            }
        } else {
            GameDebug.LogWarning("Broadcast has not evt key:" + evtType);
        }
    }

    /// <summary>
    /// Unlike the other overloads, this one logs nothing when the name is unknown.
    /// </summary>
    public static void Broadcast<T>(string evtType, T t) {
        Delegate d;
        if (OnBroadcast(evtType) && eventTable.TryGetValue(evtType, out d)) {
            Action<T> callback = d as Action<T>;
            if (callback != null) {
                callback(t);
            }
        }

    }

    public static void Broadcast<T, U>(string evtType, T t, U u) {
        if (OnBroadcast(evtType)) {
            Delegate d;
            if (eventTable.TryGetValue(evtType, out d)) {
                Action<T, U> callback = d as Action<T, U>;
                if (callback != null)
                    callback(t, u);
            }
        } else {
            GameDebug.LogWarning("Broadcast has not evt key:" + evtType);
        }
    }

    public static void Broadcast<T, U, V>(string evtType, T t, U u, V v) {
        if (OnBroadcast(evtType)) {
            Delegate d;
            if (eventTable.TryGetValue(evtType, out d)) {
                Action<T, U, V> callback = d as Action<T, U, V>;
                if (callback != null) {
                    callback(t, u, v);
                }
                    
            }
        } else {
            GameDebug.LogWarning("Broadcast has not evt key:" + evtType);
        }
    }

    static bool OnBroadcast(string evtType) {
        return eventTable.ContainsKey(evtType);
    }

    /// <summary>
    /// Calls the Lua function Brocast on CToLuaEvent through LuaManager with the name and
    /// arguments; C# listeners in eventTable are not notified.
    /// </summary>
    public static void LuaBroadcast(string evtType, params object[] args)
    {
        LuaManager.CallLuaFunction("CToLuaEvent", "Brocast", evtType, args);
    }
    public static void ClearAll()
    {
        eventTable.Clear();
    }
}
