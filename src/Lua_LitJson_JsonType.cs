/*
 * Registers LitJson.JsonType's members by name and number in a Lua enum table, then pops that
 * table from the Lua stack.
 */
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonType : LuaObject {
    static public void reg(IntPtr l) {
        getEnumTable(l,"LitJson.JsonType");
        addMember(l,0,"None");
        addMember(l,1,"Object");
        addMember(l,2,"Array");
        addMember(l,3,"String");
        addMember(l,4,"Int");
        addMember(l,5,"Long");
        addMember(l,6,"Double");
        addMember(l,7,"Boolean");
        LuaDLL.lua_pop(l, 1);
    }
}
