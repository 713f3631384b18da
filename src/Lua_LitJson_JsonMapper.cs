/*
 * Exposes LitJson.JsonMapper's static serialization calls to Lua. Each _s function reads its
 * arguments from stack index 1 because it is called without a self. It dispatches to an overload
 * by argument count or types and answers with true plus any result. A call that no overload fits
 * gets false and a message rather than a Lua error. reg adds the functions to the type table
 * before the metatable is created.
 */
extern alias LitJsonPackage;
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonMapper : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int constructor(System.IntPtr l) {
        try {
            LitJson.JsonMapper o;
            o=new LitJson.JsonMapper();
            pushValue(l, true);
            pushValue(l, o);
            return 2;
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int ToJson_s(System.IntPtr l) {
        try {
            int argc = LuaDLL.lua_gettop(l);
            if(argc==1){
                System.Object a1;
                checkType<System.Object>(l,1,out a1);
                System.String ret=LitJson.JsonMapper.ToJson(a1);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            else if(argc==2){
                System.Object a1;
                checkType<System.Object>(l,1,out a1);
                LitJson.JsonWriter a2;
                checkType(l,2,out a2);
                LitJson.JsonMapper.ToJson(a1,a2);
                pushValue(l,true);
                return 1;
            }
            // Reached for zero arguments or for more than two.
            pushValue(l,false);
            LuaDLL.lua_pushstring(l,"No matched override function ToJson to call");
            return 2;
        }
        catch(Exception e){
			return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int ToObject_s(System.IntPtr l) {
        try {
            int argc = LuaDLL.lua_gettop(l);
            // Branches are tried in order and the first match wins: a JsonReader, then any
            // TextReader, then a string. Each is parsed into JsonData.
            if(matchType(l,argc,1,typeof(LitJson.JsonReader))){
                LitJson.JsonReader a1;
                checkType(l,1,out a1);
                LitJson.JsonData ret=LitJson.JsonMapper.ToObject(a1);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            else if(matchType(l,argc,1,typeof(System.IO.TextReader))){
                System.IO.TextReader a1;
                checkType<System.IO.TextReader>(l,1,out a1);
                LitJson.JsonData ret=LitJson.JsonMapper.ToObject(a1);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            else if(matchType(l,argc,1,typeof(System.String))){
                System.String a1;
                checkType(l,1,out a1);
                LitJson.JsonData ret=LitJson.JsonMapper.ToObject(a1);
                pushValue(l, true);
                pushValue(l, ret);
                return 2;
            }
            // Reached when the first argument matches none of the three types.
            pushValue(l,false);
            LuaDLL.lua_pushstring(l,"No matched override function ToObject to call");
            return 2;
        }
        catch(Exception e){
			return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int ToWrapper_s(System.IntPtr l) {
        try {
            int argc = LuaDLL.lua_gettop(l);
            // The first argument is a Lua function turned into a WrapperFactory delegate. The
            // second decides whether the data comes from a JsonReader or is parsed from a string.
            if(matchType(l,argc,1,typeof(LitJson.WrapperFactory),typeof(LitJson.JsonReader))){
                LitJsonPackage::LitJson.WrapperFactory a1;
                checkDelegate(l,1,out a1);
                LitJson.JsonReader a2;
                checkType(l,2,out a2);
                LitJson.IJsonWrapper ret=LitJson.JsonMapper.ToWrapper(a1,a2);
                pushValue(l, true);
                // Pushed with IJsonWrapper as its declared type, whatever concrete type the
                // factory returned.
                pushInterface(l, ret, typeof(LitJson.IJsonWrapper));
                return 2;
            }
            else if(matchType(l,argc,1,typeof(LitJson.WrapperFactory),typeof(System.String))){
                LitJsonPackage::LitJson.WrapperFactory a1;
                checkDelegate(l,1,out a1);
                System.String a2;
                checkType(l,2,out a2);
                LitJson.IJsonWrapper ret=LitJson.JsonMapper.ToWrapper(a1,a2);
                pushValue(l, true);
                pushInterface(l, ret, typeof(LitJson.IJsonWrapper));
                return 2;
            }
            pushValue(l,false);
            LuaDLL.lua_pushstring(l,"No matched override function ToWrapper to call");
            return 2;
        }
        catch(Exception e){
			return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int UnregisterExporters_s(System.IntPtr l) {
        try {
            // Takes no arguments and returns only the success flag, as UnregisterImporters_s does.
            LitJson.JsonMapper.UnregisterExporters();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int UnregisterImporters_s(System.IntPtr l) {
        try {
            LitJson.JsonMapper.UnregisterImporters();
            pushValue(l, true);
            return 1;
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l) {
        // Members must be added while the type table from getTypeTable is open.
        // createTypeMetatable comes last and attaches the constructor.
        getTypeTable(l,"LitJson.JsonMapper");
        addMember(l,ToJson_s);
        addMember(l,ToObject_s);
        addMember(l,ToWrapper_s);
        addMember(l,UnregisterExporters_s);
        addMember(l,UnregisterImporters_s);
        createTypeMetatable(l,constructor, typeof(LitJson.JsonMapper));
    }
}
