/*
 * Exposes AssetsBundleMgr to Lua through SLua. Unlike the component bindings, it registers a
 * constructor along with static members. These are the Load and Update entry points and five
 * static fields that tune bundle handling. Every wrapper pushes true as a success flag before any
 * result and routes exceptions to Lua through error. Setting a field from Lua writes straight into
 * the shared static state, so the change is seen by all C# callers too.
 */
using System;
using SLua;
using System.Collections.Generic;
using UnityEngine;

[UnityEngine.Scripting.Preserve]
public class Lua_AssetsBundleMgr : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l) {
		try {
			AssetsBundleMgr o;
			// A plain new is used because the type is registered without a parent, so Lua gets an
			// ordinary object rather than a component.
			o=new AssetsBundleMgr();
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Load_s(IntPtr l) {
		try {
			System.String a1;
			checkType(l,1,out a1);
			ResourcesMgr.OnLoadSucceed a2;
			// checkDelegate turns the Lua function in slot 2 into a C# delegate. Slot 3 becomes
			// the Action and slot 4 the System.Type.
			checkDelegate(l,2,out a2);
			System.Action a3;
			checkDelegate(l,3,out a3);
			System.Type a4;
			checkType(l,4,out a4);
			// The string, success callback, extra Action and type are passed through unchanged.
			AssetsBundleMgr.Load(a1,a2,a3,a4);
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int Update_s(IntPtr l) {
		try {
            // This takes no arguments. Lua must call it itself whenever it wants the manager's
            // Update work to run.
            AssetsBundleMgr.Update();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_releaseTime(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,AssetsBundleMgr.releaseTime);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_releaseTime(IntPtr l) {
		try {
			System.Int32 v;
			// As in the instance setters, the value is read from slot 2 even though no instance is
			// used.
			checkType(l,2,out v);
			AssetsBundleMgr.releaseTime=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_releaseLimit(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,AssetsBundleMgr.releaseLimit);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_releaseLimit(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			AssetsBundleMgr.releaseLimit=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_recordGap(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,AssetsBundleMgr.recordGap);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_recordGap(IntPtr l) {
		try {
			System.Int32 v;
			checkType(l,2,out v);
			AssetsBundleMgr.recordGap=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_ASSETS_BOUND_PATH(IntPtr l) {
		try {
			pushValue(l,true);
			pushValue(l,AssetsBundleMgr.ASSETS_BOUND_PATH);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_ASSETS_BOUND_PATH(IntPtr l) {
		try {
			System.String v;
			checkType(l,2,out v);
			AssetsBundleMgr.ASSETS_BOUND_PATH=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_assetsBundleInfoPools(IntPtr l) {
		try {
			pushValue(l,true);
			// The dictionary object itself is pushed, so Lua works on the same pool the manager
			// uses.
			pushValue(l,AssetsBundleMgr.assetsBundleInfoPools);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_assetsBundleInfoPools(IntPtr l) {
		try {
			System.Collections.Generic.Dictionary<System.String,AssetsBundleInfo> v;
			checkType(l,2,out v);
			// This replaces the entire pool dictionary rather than merging entries into it, so any
			// earlier entries are no longer reachable through this field.
			AssetsBundleMgr.assetsBundleInfoPools=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"AssetsBundleMgr");
		addMember(l,Load_s);
		addMember(l,Update_s);
		// false registers each field as static on the type table rather than per instance.
		addMember(l,"releaseTime",get_releaseTime,set_releaseTime,false);
		addMember(l,"releaseLimit",get_releaseLimit,set_releaseLimit,false);
		addMember(l,"recordGap",get_recordGap,set_recordGap,false);
		addMember(l,"ASSETS_BOUND_PATH",get_ASSETS_BOUND_PATH,set_ASSETS_BOUND_PATH,false);
		addMember(l,"assetsBundleInfoPools",get_assetsBundleInfoPools,set_assetsBundleInfoPools,false);
		// Passing constructor lets Lua create instances, and no parent type is given.
		createTypeMetatable(l,constructor, typeof(AssetsBundleMgr));
	}
}
