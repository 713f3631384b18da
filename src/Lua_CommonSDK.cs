using System;
using SLua;
using UnityEngine.Scripting;

/// <summary>
/// Lua binding for CommonSDK. Its methods are those of BaseSDK, which it implements, so they are
/// resolved through the BaseSDK metatable registered before it.
/// </summary>
[Preserve]
public class Lua_CommonSDK : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int constructor(IntPtr l) {
        try {
            var ret=new CommonSDK();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"CommonSDK");
        createTypeMetatable(l,constructor, typeof(CommonSDK), typeof(BaseSDK));
    }
}
