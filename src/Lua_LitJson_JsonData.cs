/*
 * Lets Lua scripts create and work with LitJson JsonData nodes through SLua. `constructor` chooses
 * one JsonData constructor by testing the type of the first argument. The member functions forward
 * to JsonData methods and properties, and `getItem`/`setItem` forward to its string-keyed and
 * integer-indexed indexers. Every function pushes a success flag before any result and converts
 * exceptions into Lua errors. `reg` must run to register these functions, the read-only Count and
 * Is* properties, and the constructor under "LitJson.JsonData".
 */
using System;
using System.Collections.Generic;
using UnityEngine.Scripting;
using SLua;
using UnityEngine;
using LitJson;
using Object = UnityEngine.Object;
[UnityEngine.Scripting.Preserve]
public class Lua_LitJson_JsonData : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l) {
		try {
			// Arguments start at slot 2, so a count of 1 means the call passed no arguments and
			// produces an empty JsonData.
			int count = LuaDLL.lua_gettop(l);
			LitJson.JsonData o;
			if(count==1){
				o=new LitJson.JsonData();
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.Boolean))){
				System.Boolean a1;
				checkType(l,2,out a1);
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.Double))){
				System.Double a1;
				checkType(l,2,out a1);
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.Int32))){
				System.Int32 a1;
				checkType(l,2,out a1);
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.Int64))){
				System.Int64 a1;
				checkType(l,2,out a1);
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.Object))){
				System.Object a1;
				checkType(l,2,out a1);
				// The object overload receives whatever checkType produced for slot 2. Any
				// exception JsonData raises for an unsupported value is reported through the catch
				// below.
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			else if(matchType(l,count,2,typeof(System.String))){
				System.String a1;
				checkType(l,2,out a1);
				o=new LitJson.JsonData(a1);
				pushValue(l,true);
				pushValue(l,o);
				return 2;
			}
			// Unlike the overload mismatches in ToJson and getItem, a failed constructor match is
			// raised as a Lua error, not returned as false plus a message.
			return error(l,"New object failed.");
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int ContainsKey(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			System.String a1;
			// The key comes from slot 2 as a string. A non-string argument makes checkType throw
			// and is reported as a Lua error.
			checkType(l,2,out a1);
			var ret=self.ContainsKey(a1);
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
	static public int Remove(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			System.String a1;
			checkType(l,2,out a1);
			self.Remove(a1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Add(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			System.Object a1;
			checkType(l,2,out a1);
			// Add's return value is passed back to Lua after the success flag.
			var ret=self.Add(a1);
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
	static public int Clear(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			self.Clear();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetJsonType(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			var ret=self.GetJsonType();
			pushValue(l,true);
			// As in the interface binding, the enum is pushed as its integer value.
			pushEnum(l,(int)ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetJsonType(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			LitJson.JsonType a1;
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
	static public int ToJson(IntPtr l) {
		try {
			int count = LuaDLL.lua_gettop(l);
			// Same overload choice as the interface's ToJson. With no arguments a JSON string is
			// returned; with a JsonWriter in slot 2 output goes to that writer and only the flag
			// comes back.
			if(count==1){
				LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
				var ret=self.ToJson();
				pushValue(l,true);
				pushValue(l,ret);
				return 2;
			}
			else if(count==2){
				LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
				LitJson.JsonWriter a1;
				checkType(l,2,out a1);
				self.ToJson(a1);
				pushValue(l,true);
				return 1;
			}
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
	static public int get_Count(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.Count);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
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
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.IsString);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int getItem(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			// The Lua type of slot 2 is read once and shared by both tests, so a string key
			// reaches the string indexer and an integer key the int indexer.
			LuaTypes argc = LuaDLL.lua_type(l, 2);
			// The string test comes first. A key accepted by both tests therefore takes the
			// object-key path.
			if(matchType(l,2,argc,typeof(System.String))){
				System.String a1;
				checkType(l,2,out a1);
				var ret=self[a1];
				pushValue(l,true);
				pushValue(l,ret);
				return 2;
			}
			else if(matchType(l,2,argc,typeof(System.Int32))){
				System.Int32 a1;
				checkType(l,2,out a1);
				var ret=self[a1];
				pushValue(l,true);
				pushValue(l,ret);
				return 2;
			}
			// A key of any other Lua type, such as a table or nil, yields false plus a message
			// instead of an exception.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function getItem to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int setItem(IntPtr l) {
		try {
			LitJson.JsonData self=(LitJson.JsonData)checkSelf(l);
			LuaTypes argc = LuaDLL.lua_type(l, 2);
			if(matchType(l,2,argc,typeof(System.String))){
				System.String a1;
				checkType(l,2,out a1);
				LitJson.JsonData v;
				// The value to store must come from slot 3 as a JsonData. A plain Lua number or
				// string there is not wrapped automatically here and makes checkType throw.
				checkType(l,3,out v);
				self[a1]=v;
				pushValue(l,true);
				return 1;
			}
			else if(matchType(l,2,argc,typeof(System.Int32))){
				System.Int32 a1;
				checkType(l,2,out a1);
				LitJson.JsonData v;
				checkType(l,3,out v);
				self[a1]=v;
				pushValue(l,true);
				return 1;
			}
			// As in getItem, a key type matching neither indexer returns false and a message.
			pushValue(l,false);
			LuaDLL.lua_pushstring(l,"No matched override function setItem to call");
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"LitJson.JsonData");
		addMember(l,ContainsKey);
		addMember(l,Remove);
		addMember(l,Add);
		addMember(l,Clear);
		addMember(l,GetJsonType);
		addMember(l,SetJsonType);
		addMember(l,ToJson);
		// getItem and setItem are registered as ordinary members. The SLua base class is what
		// connects them to Lua indexing.
		addMember(l,getItem);
		addMember(l,setItem);
		addMember(l,"Count",get_Count,null,true);
		addMember(l,"IsArray",get_IsArray,null,true);
		addMember(l,"IsBoolean",get_IsBoolean,null,true);
		addMember(l,"IsDouble",get_IsDouble,null,true);
		addMember(l,"IsInt",get_IsInt,null,true);
		addMember(l,"IsLong",get_IsLong,null,true);
		addMember(l,"IsObject",get_IsObject,null,true);
		addMember(l,"IsString",get_IsString,null,true);
		// Passing constructor here, unlike the null in the IJsonWrapper binding, is what lets Lua
		// scripts create new JsonData instances.
		createTypeMetatable(l,constructor, typeof(LitJson.JsonData));
	}
}
