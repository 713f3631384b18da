/*
 * Exposes the static members of Language to Lua through SLua, along with a constructor. Because
 * the methods are static, no self is read and arguments start at slot 1. Variable trailing
 * arguments are gathered into an object array before being forwarded.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[Preserve]
public class Lua_Language : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int constructor(IntPtr l) {
        try {
            var ret=new Language();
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
    static public int Init_s(IntPtr l) {
        try {
            Language.Init();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Lang_s(IntPtr l) {
        try {
            string a1;
            // Slot 1 holds the first real argument here, since static calls have no self.
            checkType(l, 1, out a1);
            System.Object[] a2;
            // checkParams gathers every value from slot 2 onward into an array. A call like
            // Language.Lang(key, 5, "x") yields two elements, and a call with only the key yields
            // none.
            checkParams(l, 2, out a2);
            var ret=Language.Lang(a1, a2);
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
    static public int LangAsync_s(IntPtr l) {
        try {
            string a1;
            checkType(l, 1, out a1);
            System.Action<string> a2;
            // The callback in slot 2 must come before the trailing values, which checkParams
            // collects from slot 3 onward.
            checkDelegate(l, 2, out a2);
            System.Object[] a3;
            checkParams(l, 3, out a3);
            Language.LangAsync(a1, a2, a3);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Clear_s(IntPtr l) {
        try {
            Language.Clear();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"Language");
        addMember(l,Init_s);
        addMember(l,Lang_s);
        addMember(l,LangAsync_s);
        addMember(l,Clear_s);
        // Registers the constructor, and no parent type is given, unlike the other bindings.
        createTypeMetatable(l,constructor, typeof(Language));
    }
}
