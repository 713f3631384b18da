/*
 * Exposes SerializeObjectList to Lua through SLua: each static callback reads its arguments from
 * the Lua stack, touches one member of the C# object, and pushes its results back. Every callback
 * pushes a leading true before any result and returns how many values it pushed, so that count
 * always includes the marker. Any exception inside a callback is caught and handed to error(l,e)
 * instead of escaping into native Lua code. reg ties it together: it opens the type table,
 * attaches the two methods and the property pairs, and only then builds the metatable with
 * constructor as the creation entry.
 */
using System;
using SLua;
using System.Collections.Generic;
[UnityEngine.Scripting.Preserve]
public class Lua_SerializeObjectList : LuaObject {
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int constructor(IntPtr l) {
		try {
			SerializeObjectList o;
			o=new SerializeObjectList();
			// Stack order matters: the success marker goes first and the new object second, which
			// is why the return count is 2 and not 1.
			pushValue(l,true);
			pushValue(l,o);
			return 2;
		}
		catch(Exception e) {
			// Turns a thrown exception into a Lua-side error through the shared error helper, so
			// native Lua code never sees a managed exception.
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int ReFlashIndex(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			self.ReFlashIndex();
			// Only the marker is pushed, so the count is 1; Lua receives no value beyond the
			// success signal.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_objectType(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.objectType);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_objectType(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.String v;
			// checkType converts the Lua value at index 2 to a string and throws if it cannot,
			// which lands in the catch block and leaves the field unchanged.
			checkType(l,2,out v);
			self.objectType=v;
			// The setter pushes only the marker, so a Lua assignment gets back one value, true,
			// and not the new field value.
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_flag(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.flag);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_flag(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Boolean v;
			// Stack index 2 holds the assigned value; for a boolean field, checkType must produce
			// a System.Boolean before the field is written.
			checkType(l,2,out v);
			self.flag=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_m_Type(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			// pushEnum takes the value cast to int. For example, a member whose underlying value
			// is 3 reaches Lua as the number 3.
			pushEnum(l,(int)self.m_Type);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_m_Type(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			// luaL_checkinteger raises a Lua error for a non-integer argument. The result is cast
			// straight to SerializeType, so an integer that matches no named member is still
			// stored as that number.
			SerializeType v=(SerializeType)LuaDLL.luaL_checkinteger(l, 2);
			// The assignment happens only after the argument has been read and cast, so a failed
			// read leaves m_Type as it was.
			self.m_Type=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_animationCurveValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			// Every list getter pushes the field as it stands, including null if the field is
			// null, and SLua's pushValue picks the Lua representation.
			pushValue(l,self.animationCurveValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_animationCurveValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.AnimationCurve> v;
			// checkType builds the typed List<AnimationCurve> from the Lua argument. The same
			// pattern repeats for every list-typed setter that follows, each with its own element
			// type.
			checkType(l,2,out v);
			// The field is replaced by the converted list, not merged into it; entries held in the
			// previous list are not carried over.
			self.animationCurveValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_boolValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.boolValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_boolValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.Boolean> v;
			// For a List<bool>, conversion fails if the argument at index 2 cannot be read as that
			// list type, and the throw skips the assignment.
			checkType(l,2,out v);
			self.boolValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_boundsIntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.boundsIntValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_boundsIntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.BoundsInt> v;
			checkType(l,2,out v);
			self.boundsIntValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_boundsValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.boundsValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_boundsValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Bounds> v;
			checkType(l,2,out v);
			self.boundsValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_colorValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.colorValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_colorValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Color> v;
			checkType(l,2,out v);
			self.colorValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_doubleValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.doubleValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_doubleValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.Double> v;
			checkType(l,2,out v);
			self.doubleValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_floatValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.floatValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_floatValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.Single> v;
			// Element types must match exactly: this field takes List<Single>, and the double
			// setter above takes List<Double>.
			checkType(l,2,out v);
			self.floatValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_intValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.intValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_intValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.Int32> v;
			checkType(l,2,out v);
			self.intValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_longValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.longValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_longValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.Int64> v;
			checkType(l,2,out v);
			self.longValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_objectReferenceValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.objectReferenceValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_objectReferenceValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Object> v;
			// Elements are UnityEngine.Object references, so the list holds engine objects rather
			// than value types like the other vector and rect lists.
			checkType(l,2,out v);
			self.objectReferenceValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_quaternionValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.quaternionValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_quaternionValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Quaternion> v;
			checkType(l,2,out v);
			self.quaternionValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_rectIntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.rectIntValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_rectIntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.RectInt> v;
			checkType(l,2,out v);
			self.rectIntValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_rectValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.rectValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_rectValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Rect> v;
			checkType(l,2,out v);
			self.rectValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_stringValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.stringValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_stringValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<System.String> v;
			checkType(l,2,out v);
			self.stringValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_vector2IntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vector2IntValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_vector2IntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Vector2Int> v;
			checkType(l,2,out v);
			self.vector2IntValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_vector2Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vector2Values);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_vector2Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Vector2> v;
			checkType(l,2,out v);
			self.vector2Values=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_vector3IntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vector3IntValues);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_vector3IntValues(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Vector3Int> v;
			checkType(l,2,out v);
			self.vector3IntValues=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_vector3Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vector3Values);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_vector3Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Vector3> v;
			checkType(l,2,out v);
			self.vector3Values=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_vector4Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.vector4Values);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_vector4Values(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<UnityEngine.Vector4> v;
			checkType(l,2,out v);
			self.vector4Values=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_list(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			pushValue(l,self.list);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_list(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.List<SerializeIndex> v;
			// Conversion targets List<SerializeIndex>; Lua must supply something checkType can
			// turn into that list, or the call raises an error.
			checkType(l,2,out v);
			self.list=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int get_indexs(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			pushValue(l,true);
			// Pushes the whole Dictionary<string,int> field in one value; Lua works with whatever
			// pushValue produces for a dictionary.
			pushValue(l,self.indexs);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int set_indexs(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.Collections.Generic.Dictionary<System.String,System.Int32> v;
			// Builds a Dictionary<string,int> from the argument at index 2, so the keys must read
			// as strings and the values as 32-bit integers.
			checkType(l,2,out v);
			// Replaces the dictionary reference outright; earlier entries are not kept unless the
			// new value contains them.
			self.indexs=v;
			pushValue(l,true);
			return 1;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	[UnityEngine.Scripting.Preserve]
	static public int getItem(IntPtr l) {
		try {
			SerializeObjectList self=(SerializeObjectList)checkSelf(l);
			System.String a1;
			// checkType requires a string key; a number or table at index 2 throws before the
			// indexer runs.
			checkType(l,2,out a1);
			// The lookup result comes entirely from the class's indexer, and anything it throws
			// becomes a Lua error through the catch below.
			var ret=self[a1];
			pushValue(l,true);
			pushValue(l,ret);
			return 2;
		}
		catch(Exception e) {
			return error(l,e);
		}
	}
	[UnityEngine.Scripting.Preserve]
	static public void reg(IntPtr l) {
		// Opens the type table for "SerializeObjectList" that the following addMember calls fill
		// in.
		getTypeTable(l,"SerializeObjectList");
		// The two methods are registered by delegate alone, with no explicit name string, unlike
		// the property pairs below.
		addMember(l,ReFlashIndex);
		addMember(l,getItem);
		// Each property is registered by name with its getter and setter pair; the trailing true
		// is passed for every one of the 24 properties.
		addMember(l,"objectType",get_objectType,set_objectType,true);
		addMember(l,"flag",get_flag,set_flag,true);
		// m_Type is registered the same way as the others, but its pair moves an integer rather
		// than a wrapped enum object.
		addMember(l,"m_Type",get_m_Type,set_m_Type,true);
		addMember(l,"animationCurveValues",get_animationCurveValues,set_animationCurveValues,true);
		addMember(l,"boolValues",get_boolValues,set_boolValues,true);
		addMember(l,"boundsIntValues",get_boundsIntValues,set_boundsIntValues,true);
		addMember(l,"boundsValues",get_boundsValues,set_boundsValues,true);
		addMember(l,"colorValues",get_colorValues,set_colorValues,true);
		addMember(l,"doubleValues",get_doubleValues,set_doubleValues,true);
		addMember(l,"floatValues",get_floatValues,set_floatValues,true);
		addMember(l,"intValues",get_intValues,set_intValues,true);
		addMember(l,"longValues",get_longValues,set_longValues,true);
		addMember(l,"objectReferenceValues",get_objectReferenceValues,set_objectReferenceValues,true);
		addMember(l,"quaternionValues",get_quaternionValues,set_quaternionValues,true);
		addMember(l,"rectIntValues",get_rectIntValues,set_rectIntValues,true);
		addMember(l,"rectValues",get_rectValues,set_rectValues,true);
		addMember(l,"stringValues",get_stringValues,set_stringValues,true);
		addMember(l,"vector2IntValues",get_vector2IntValues,set_vector2IntValues,true);
		addMember(l,"vector2Values",get_vector2Values,set_vector2Values,true);
		addMember(l,"vector3IntValues",get_vector3IntValues,set_vector3IntValues,true);
		addMember(l,"vector3Values",get_vector3Values,set_vector3Values,true);
		addMember(l,"vector4Values",get_vector4Values,set_vector4Values,true);
		// list and indexs close out the member list; a new field needs its own get_/set_ pair and
		// a line here to be reachable from Lua.
		addMember(l,"list",get_list,set_list,true);
		addMember(l,"indexs",get_indexs,set_indexs,true);
		// Must come last: it builds the metatable from the filled type table and installs
		// constructor as the creation callback for typeof(SerializeObjectList).
		createTypeMetatable(l,constructor, typeof(SerializeObjectList));
	}
}
