/*
 * Exposes LitJson.JsonReader to Lua. The constructor wraps a string or a TextReader, Read advances
 * the reader and returns its boolean result, and Token and Value report its current state.
 * AllowComments and AllowSingleQuotedStrings can be read and set, while EndOfInput, EndOfJson,
 * Token and Value are read-only. Every wrapper returns true first, and exceptions become Lua
 * errors through error.
 */
using System;
using SLua;

[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonReader : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int constructor(System.IntPtr l) {
        try {
            int argc = LuaDLL.lua_gettop(l);
            LitJson.JsonReader o;
            // Index 1 is the type table, so the source is at index 2. A string is checked before a
            // TextReader, and the first match wins.
            if(matchType(l,argc,2,typeof(System.String))){
                System.String a1;
                checkType(l,2,out a1);
                o=new LitJson.JsonReader(a1);
                pushValue(l, true);
                pushValue(l, o);
                return 2;
            }
            else if(matchType(l,argc,2,typeof(System.IO.TextReader))){
                System.IO.TextReader a1;
                checkType<System.IO.TextReader>(l,2,out a1);
                o=new LitJson.JsonReader(a1);
                pushValue(l, true);
                pushValue(l, o);
                return 2;
            }
            // Reached when the argument is neither a string nor a TextReader.
            return error(l, "New object failed.");
        }
        catch (Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int Close(System.IntPtr l) {
        try {
            // checkSelf takes the reader from index 1, the object the method was called on.
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			self.Close();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e){
			return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int Read(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			// Returns the success flag followed by Read's own boolean, so Lua must check the
			// second value to know whether to keep reading.
			System.Boolean ret=self.Read();
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch(Exception e){
			return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_AllowComments(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			// Getters take no argument besides the reader and return two values: true and the
			// property's current value.
			pushValue(l,self.AllowComments);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_AllowComments(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
            System.Boolean v;
            // The new value is argument 2, after the reader itself.
            checkType(l,2,out v);
			self.AllowComments=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_AllowSingleQuotedStrings(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.AllowSingleQuotedStrings);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int set_AllowSingleQuotedStrings(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
            System.Boolean v;
            checkType(l,2,out v);
			self.AllowSingleQuotedStrings=v;
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EndOfInput(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.EndOfInput);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_EndOfJson(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.EndOfJson);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_Token(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			// The token is pushed as its integer value, which Lua compares against the numbers in
			// the LitJson.JsonToken enum table.
			pushEnum(l,(int)self.Token);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [UnityEngine.Scripting.Preserve]
    static public int get_Value(System.IntPtr l) {
        try {
            LitJson.JsonReader self=(LitJson.JsonReader)checkSelf(l);
			pushValue(l,true);
			// Value is pushed as a plain object, so its Lua type follows whatever the reader holds
			// for the current token.
			pushValue(l,self.Value);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [UnityEngine.Scripting.Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"LitJson.JsonReader");
        addMember(l,Close);
        addMember(l,Read);
        // Each property is registered with a getter and a setter; a null setter makes it read-only
        // from Lua.
        addMember(l,"AllowComments",get_AllowComments,set_AllowComments,true);
        addMember(l,"AllowSingleQuotedStrings",get_AllowSingleQuotedStrings,set_AllowSingleQuotedStrings,true);
        addMember(l,"EndOfInput",get_EndOfInput,null,true);
        addMember(l,"EndOfJson",get_EndOfJson,null,true);
        addMember(l,"Token",get_Token,null,true);
        addMember(l,"Value",get_Value,null,true);
        // The metatable is created last, after all members are on the type table.
        createTypeMetatable(l,constructor, typeof(LitJson.JsonReader));
    }
}
