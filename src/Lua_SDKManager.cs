/*
 * Exposes the static members of SDKManager to Lua scripts through SLua. Each wrapper reads its
 * arguments from the Lua stack by position, calls the matching SDKManager member, then pushes true
 * followed by any result, and returns the number of values pushed. reg must run to register these
 * wrappers under the "SDKManager" type table.
 */
using System;
using SLua;
using UnityEngine.Scripting;

[Preserve]
public class Lua_SDKManager : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int Init_s(IntPtr l) {
		try {
			String s;
			checkType(l,1,out s);
			SDKManager.Init(s);
			// The leading true marks success; 1 means only that flag is returned to Lua.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// Any exception, including a wrong argument type, is handed to error instead of
			// crashing the host.
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int RegisterHandler_s(IntPtr l) {
		try {
			String s;
			checkType(l,1,out s);
			System.Action<string> d1;
			// Argument 2 is a Lua value converted into an Action<string> for the handler.
			checkDelegate(l,2,out d1);
			SDKManager.RegisterHandler(s,d1);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int NotifyHandler_s(IntPtr l) {
		try {
			String s;
			checkType(l,1,out s);
			String message;
			checkType(l,2,out message);
			SDKManager.NotifyHandler(s,message);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int ExistHandler_s(IntPtr l) {
		try {
			String s;
			checkType(l,1,out s);
			var ret=SDKManager.ExistHandler(s);
			pushValue(l,true);
			// Two values reach Lua: the success flag, then the boolean from ExistHandler.
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int Clear_s(IntPtr l) {
		try {
			SDKManager.Clear();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[PreserveAttribute]
	static public int get_sdk(IntPtr l) {
		try {
			pushValue(l,true);
			pushInterface(l,SDKManager.sdk,typeof(BaseSDK));
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[PreserveAttribute]
	static public void reg(IntPtr l) {
		getTypeTable(l,"SDKManager");
		addMember(l,Init_s);
		addMember(l,RegisterHandler_s);
		addMember(l,NotifyHandler_s);
		addMember(l,ExistHandler_s);
		addMember(l,Clear_s);
		// The null setter leaves sdk without a setter.
		addMember(l,"sdk",get_sdk,null,false);
		// Builds the metatable for SDKManager with MonoBehaviour as its base type.
		createTypeMetatable(l,null, typeof(SDKManager),typeof(UnityEngine.MonoBehaviour));
	}
}
