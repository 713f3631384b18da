/*
 * Exposes LitJson.JsonException to Lua. reg builds the type table around constructor, which picks
 * a C# constructor by the number of Lua arguments and returns a success flag followed by the new
 * exception.
 */
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonException : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int constructor(System.IntPtr l) {
        try {
            // Slot 1 holds the type table, so real arguments start at index 2: argc 1 means no
            // arguments, 2 means a message, and 3 means a message and an inner exception.
            int argc = LuaDLL.lua_gettop(l);
            LitJson.JsonException o;
            if (argc == 1){
                o=new LitJson.JsonException();
                pushValue(l, true);
                pushValue(l, o);
                return 2;
            }
            else if (argc == 2){
                System.String a1;
                checkType(l, 2, out a1);
                o=new LitJson.JsonException(a1);
                pushValue(l, true);
                pushValue(l, o);
                return 2;
            }
            else if (argc == 3) {
                System.String a1;
                checkType(l, 2, out a1);
                System.Exception a2;
                checkType<System.Exception>(l, 3, out a2);
                o=new LitJson.JsonException(a1,a2);
                pushValue(l, true);
                pushValue(l, o);
                return 2;
            }
            return error(l, "New object failed.");
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"LitJson.JsonException");
        // Registers System.ApplicationException as the base type.
        createTypeMetatable(l,constructor, typeof(LitJson.JsonException),typeof(System.ApplicationException));
    }
}
