/*
 * Exposes the AdaptiveTextSize component to Lua through SLua. Instance wrappers take the component
 * from stack slot 1, while the _s wrappers are static and take a Text and a string. Every wrapper
 * pushes true before any result, so a return count of 2 means the flag plus one value. Failures go
 * back to Lua through error. reg ties the wrappers and the minHeight and minWidth properties to
 * the Lua type table.
 */
using System;
using SLua;
using UnityEngine.UI;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_AdaptiveTextSize : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetTextSize(IntPtr l) {
		try {
			AdaptiveTextSize self=(AdaptiveTextSize)checkSelf(l);
			// This is an instance call with no arguments beyond self. Only the success flag is
			// returned.
			self.SetTextSize();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int GetTextSize_s(IntPtr l) {
		try {
			Text a1;
			checkType<Text>(l,1,out a1);
			System.String a2;
			checkType(l,2,out a2);
			var ret = AdaptiveTextSize.GetTextSize(a1,a2);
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
	static public int GetGenerator_s(IntPtr l) {
		try {
			Text a1;
			checkType<Text>(l,1,out a1);
			System.String a2;
			checkType(l,2,out a2);
			var ret = AdaptiveTextSize.GetGenerator(a1,a2);
			pushValue(l,true);
			// The returned object is pushed as-is, so Lua receives whatever
			// AdaptiveTextSize.GetGenerator built.
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_minHeight(IntPtr l) {
		try {
			AdaptiveTextSize self=(AdaptiveTextSize)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.minHeight);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_minHeight(IntPtr l) {
		try {
			AdaptiveTextSize self=(AdaptiveTextSize)checkSelf(l);
			System.Single v;
			// The value is read from slot 2 because slot 1 holds the instance. checkType raises an
			// error if it is not a number.
			checkType(l,2,out v);
			self.minHeight=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_minWidth(IntPtr l) {
		try {
			AdaptiveTextSize self=(AdaptiveTextSize)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.minWidth);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_minWidth(IntPtr l) {
		try {
			AdaptiveTextSize self=(AdaptiveTextSize)checkSelf(l);
			System.Single v;
			checkType(l,2,out v);
			// This behaves the same as set_minHeight: slot 2 holds the value and only the flag is
			// returned.
			self.minWidth=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"AdaptiveTextSize");
		addMember(l,SetTextSize);
		addMember(l,GetTextSize_s);
		addMember(l,GetGenerator_s);
		// true marks both sizes as instance properties, each with its own getter and setter
		// wrapper.
		addMember(l,"minHeight",get_minHeight,set_minHeight,true);
		addMember(l,"minWidth",get_minWidth,set_minWidth,true);
		// There is no Lua constructor, and MonoBehaviour serves as the parent type for member
		// lookup.
		createTypeMetatable(l,null, typeof(AdaptiveTextSize),typeof(UnityEngine.MonoBehaviour));
	}
}
