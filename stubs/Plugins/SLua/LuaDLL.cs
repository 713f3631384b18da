// Stand-in for SLua (working replacement on KeraLua, Lua 5.4): the raw Lua calls the bindings make,
// the binding delegate type and the attributes the project's classes carry.
using System;
using System.Runtime.InteropServices;
using KeraLua;

namespace SLua
{
    /// <summary>A binding function: pushes true and its results, or false and a message.</summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate int LuaCSFunction(IntPtr luaState);

    /// <summary>Lua's type code of a slot (lua_type); the bindings only pass it on to matchType.</summary>
    public enum LuaTypes { }

    /// <summary>Marks a class Lua may reach; without a generated binding it is reached by reflection.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface | AttributeTargets.Enum)]
    public class CustomLuaClassAttribute : Attribute { }

    /// <summary>Exposes a method overload to Lua under another name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LuaOverrideAttribute : Attribute
    {
        public string fn;
        public LuaOverrideAttribute(string fn) { this.fn = fn; }
    }

    /// <summary>Marks a binding as called from native code (needed only by ahead-of-time builds).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    /// <summary>The raw calls the bindings use. None of them raises a Lua error: checks throw C# exceptions.</summary>
    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr l)
        {
            LuaState.Get(l, out Lua L);
            return L.GetTop();
        }

        public static void lua_pushstring(IntPtr l, string s)
        {
            LuaState.Get(l, out Lua L);
            if (s == null) L.PushNil(); else L.PushString(s);
        }

        public static LuaTypes lua_type(IntPtr l, int i)
        {
            LuaState.Get(l, out Lua L);
            return (LuaTypes)(int)L.Type(i);
        }

        public static void lua_pop(IntPtr l, int n)
        {
            LuaState.Get(l, out Lua L);
            L.Pop(n);
        }

        public static long luaL_checkinteger(IntPtr l, int i)
        {
            LuaState.Get(l, out Lua L);
            if (L.IsInteger(i)) return L.ToInteger(i);
            if (L.Type(i) == LuaType.Number)
            {
                double d = L.ToNumber(i);
                if (d == Math.Floor(d) && Math.Abs(d) < 9.2e18) return (long)d;
            }
            throw new ArgumentException("expect integer at argument " + i + ", got " + LuaObject.Describe(L, i));
        }
    }
}
