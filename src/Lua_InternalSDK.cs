/*
 * Binds an SDK wrapper class to Lua through SLua, so scripts can construct it and call its
 * methods. Each method wrapper reads self from slot 1 and its arguments from the following slots.
 * Lua functions passed as callbacks are converted into Action<string> delegates. reg registers the
 * wrappers and attaches CommonSDK as the parent type.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[Preserve]
public class Lua_InternalSDK : LuaObject {
    /// <summary>
    /// Reads no arguments and always creates a fresh instance, pushing the success marker and then
    /// the object for 2 return values.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int constructor(IntPtr l) {
        try {
            var ret=new InternalSDK();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Copy(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            string a1;
            // The string argument sits in slot 2 because slot 1 holds the instance.
            checkType(l, 2, out a1);
            self.Copy(a1);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Paste(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            // Paste takes no arguments; its result is pushed after the success marker, so this
            // wrapper returns 2 values.
            var ret=self.Paste();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int GetBatteryState(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            var ret=self.GetBatteryState();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Login(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            string a1;
            checkType(l, 2, out a1);
            System.Action<string> a2;
            // checkDelegate wraps the Lua function in slot 3 as an Action<string>; the SDK invokes
            // it later with a string argument.
            checkDelegate(l, 3, out a2);
            self.Login(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int WatchAds(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            string a1;
            checkType(l, 2, out a1);
            string a2;
            checkType(l, 3, out a2);
            System.Action<string> a3;
            // WatchAds takes two strings in slots 2 and 3 and two separate callbacks in slots 4
            // and 5, which must be passed in exactly that order.
            checkDelegate(l, 4, out a3);
            System.Action<string> a4;
            checkDelegate(l, 5, out a4);
            self.WatchAds(a1, a2, a3, a4);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Share(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            bool a1;
            // Share has the longest signature here: a bool in slot 2, four strings in slots 3 to
            // 6, and a callback in slot 7.
            checkType(l, 2, out a1);
            string a2;
            checkType(l, 3, out a2);
            string a3;
            checkType(l, 4, out a3);
            string a4;
            checkType(l, 5, out a4);
            string a5;
            checkType(l, 6, out a5);
            System.Action<string> a6;
            checkDelegate(l, 7, out a6);
            self.Share(a1, a2, a3, a4, a5, a6);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int ShareUI(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            string a1;
            checkType(l, 2, out a1);
            System.Action<string> a2;
            checkDelegate(l, 3, out a2);
            self.ShareUI(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int ReplacementOrder(IntPtr l) {
        try {
            InternalSDK self = (InternalSDK)checkSelf(l);
            string a1;
            checkType(l, 2, out a1);
            System.Action<string> a2;
            checkDelegate(l, 3, out a2);
            self.ReplacementOrder(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"InternalSDK");
        addMember(l,Copy);
        addMember(l,Paste);
        addMember(l,GetBatteryState);
        addMember(l,Login);
        addMember(l,WatchAds);
        addMember(l,Share);
        addMember(l,ShareUI);
        addMember(l,ReplacementOrder);
        // Passing the constructor lets Lua create instances. Naming CommonSDK as the parent means
        // members not registered here resolve through that type's binding.
        createTypeMetatable(l,constructor, typeof(InternalSDK), typeof(CommonSDK));
    }
}
