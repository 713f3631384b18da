/*
 * Exposes the AdaptiveTextScale component to Lua through SLua. Each wrapper reads its arguments
 * off the Lua stack at l, calls into the component, and pushes true as a success flag ahead of any
 * result. reg builds the type table that maps member names to these wrappers.
 */
using System;
using SLua;
using UnityEngine.UI;
using UnityEngine;
[UnityEngine.Scripting.Preserve]
public class Lua_AdaptiveTextScale : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int SetTextScale(IntPtr l) {
		try {
			// checkSelf returns the Lua object the method was called on. The return count of 1
			// covers only the success flag.
			AdaptiveTextScale self=(AdaptiveTextScale)checkSelf(l);
			self.SetTextScale();
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			// error hands the exception back to Lua as a script error, so it does not escape the
			// native callback.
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
			var ret = AdaptiveTextScale.GetTextSize(a1,a2);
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
	static public int get_maxWidth(IntPtr l) {
		try {
			AdaptiveTextScale self=(AdaptiveTextScale)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.maxWidth);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_maxWidth(IntPtr l) {
		try {
			AdaptiveTextScale self=(AdaptiveTextScale)checkSelf(l);
			System.Single v;
			// The new value sits in slot 2 because slot 1 holds the instance.
			checkType(l,2,out v);
			self.maxWidth=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}

	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		getTypeTable(l,"AdaptiveTextScale");
		addMember(l,SetTextScale);
		addMember(l,GetTextSize_s);
		// The final true registers maxWidth as an instance property rather than a static one.
		addMember(l,"maxWidth",get_maxWidth,set_maxWidth,true);
		// Passing null as the constructor means Lua cannot create this component itself.
		// MonoBehaviour is given as the parent type for inherited member lookup.
		createTypeMetatable(l,null, typeof(AdaptiveTextScale),typeof(UnityEngine.MonoBehaviour));
	}
}
