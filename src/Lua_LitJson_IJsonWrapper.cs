/*
 * Exposes LitJson's IJsonWrapper interface to Lua scripts through SLua. Each static method is a
 * Lua-callable function that reads the wrapped object from stack slot 1 and any argument from slot
 * 2. It calls the matching interface member and pushes a true success flag, followed by a result
 * if there is one. `reg` builds the Lua type table "LitJson.IJsonWrapper" from these functions and
 * its read-only type-check properties. It must run on a Lua state before scripts can call these
 * members on a wrapper value.
 */
using System;
using UnityEngine.Scripting;
using SLua;
using UnityEngine;
using LitJson;
using Object = UnityEngine.Object;
/// <summary>
/// Stateless class: every member is static and works only on the Lua stack handed to it, so one set
/// of functions serves every wrapper object.
/// </summary>
[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_IJsonWrapper : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetBoolean(IntPtr l) {
		try {
			// checkSelf takes the object from stack slot 1. If it is not an IJsonWrapper, the cast
			// throws and the catch below reports the error to Lua instead of letting the exception
			// cross into native code.
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetBoolean();
			// The leading true marks success; the value after it is the real result, so the return
			// of 2 counts both pushed values.
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			// Any exception, from the cast or from the getter, such as asking for a boolean from a
			// non-boolean node, is turned into a Lua error by the base class.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetDouble(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetDouble();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetInt(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetInt();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetJsonType(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetJsonType();
			pushValue(l,true);
			// The JsonType enum crosses to Lua as its integer value, not as a name.
			pushEnum(l,(int)ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetLong(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetLong();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetString(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			var ret=self.GetString();
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetBoolean(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			System.Boolean a1;
			// The new value is read from stack slot 2. A Lua value of the wrong type makes
			// checkType throw, which is caught below.
			checkType(l,2,out a1);
			self.SetBoolean(a1);
			// Setters produce no result, so only the success flag is pushed and the function
			// returns 1.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetDouble(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			System.Double a1;
			checkType(l,2,out a1);
			self.SetDouble(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetInt(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			System.Int32 a1;
			checkType(l,2,out a1);
			self.SetInt(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetJsonType(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			LitJson.JsonType a1;
			// checkEnum reads slot 2 as a JsonType, so Lua passes the enum's integer value here.
			checkEnum(l,2,out a1);
			self.SetJsonType(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetLong(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			System.Int64 a1;
			checkType(l,2,out a1);
			self.SetLong(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetString(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.SetString(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int ToJson(IntPtr l) {
		try {
			// The count includes the object itself, so 1 means no arguments and 2 means one
			// argument.
			int count = LuaDLL.lua_gettop(l);
			// One argument on the stack (just self) selects the string-returning overload. Two
			// select the overload that writes into a JsonWriter and returns nothing, so only the
			// flag is pushed for it.
			if(count==1){
				LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
				var ret=self.ToJson();
				pushValue(l,true);
				pushValue(l,ret);
				return 2;
			}
			else if(count==2){
				LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
				LitJson.JsonWriter a1;
				checkType(l,2,out a1);
				self.ToJson(a1);
				pushValue(l,true);
				return 1;
			}
			// Any other count is answered with false plus a message rather than an exception. Lua
			// callers must check the first return value to notice the mismatch.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function ToJson to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsArray(IntPtr l) {
		try {
			// The Is* getters all follow this shape: a success flag, then the boolean property
			// value.
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsArray);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsBoolean(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsBoolean);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsDouble(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsDouble);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsInt(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsInt);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsLong(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsLong);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsObject(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsObject);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_IsString(IntPtr l) {
		try {
			LitJson.IJsonWrapper self=(LitJson.IJsonWrapper)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsString);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// Order matters: the type table is fetched first, members are added to it, and
		// createTypeMetatable finishes the type last.
		getTypeTable(l,"LitJson.IJsonWrapper");
		addMember(l,GetBoolean);
		addMember(l,GetDouble);
		addMember(l,GetInt);
		addMember(l,GetJsonType);
		addMember(l,GetLong);
		addMember(l,GetString);
		addMember(l,SetBoolean);
		addMember(l,SetDouble);
		addMember(l,SetInt);
		addMember(l,SetJsonType);
		addMember(l,SetLong);
		addMember(l,SetString);
		addMember(l,ToJson);
		// The null in the setter position leaves each Is* property without a setter, so Lua can
		// read these flags but not assign them.
		addMember(l,"IsArray",get_IsArray,null,true);
		addMember(l,"IsBoolean",get_IsBoolean,null,true);
		addMember(l,"IsDouble",get_IsDouble,null,true);
		addMember(l,"IsInt",get_IsInt,null,true);
		addMember(l,"IsLong",get_IsLong,null,true);
		addMember(l,"IsObject",get_IsObject,null,true);
		addMember(l,"IsString",get_IsString,null,true);
		// Passing null where a constructor would go registers no way to create an IJsonWrapper
		// from Lua; instances must come from C#.
		createTypeMetatable(l,null, typeof(LitJson.IJsonWrapper));
	}
}
