/*
 * Registers LitJson.JsonToken's names and numbers as a Lua enum table, then pops the table that
 * getEnumTable left on the stack.
 */
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonToken : LuaObject {
    static public void reg(IntPtr l) {
        getEnumTable(l,"LitJson.JsonToken");
        // These numbers are what get_Token returns.
        addMember(l,0,"None");
        addMember(l,1,"ObjectStart");
        addMember(l,2,"PropertyName");
        addMember(l,3,"ObjectEnd");
        addMember(l,4,"ArrayStart");
        addMember(l,5,"ArrayEnd");
        addMember(l,6,"Int");
        addMember(l,7,"Long");
        addMember(l,8,"Double");
        addMember(l,9,"String");
        addMember(l,10,"Boolean");
        addMember(l,11,"Null");
        LuaDLL.lua_pop(l, 1);
    }
}
