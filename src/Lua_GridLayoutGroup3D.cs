/*
 * Exposes a Unity grid-layout component to Lua scripts through SLua, with one static callback per
 * method or field that Lua can call. Each callback takes the component instance from the first Lua
 * stack slot and reads any further arguments from the later slots. It then calls the component and
 * pushes results back onto the stack. reg must run once against the Lua state before any of these
 * callbacks are reachable: it fills the type table and then seals it into a metatable that chains
 * to MonoBehaviour.
 */
using System;
using SLua;
using System.Collections.Generic;
using UnityEngine.Scripting;

/// <summary>
/// Preserve keeps Unity's code stripping from removing this class, since nothing in managed code
/// calls these members directly; they are reached only through the delegates that reg stores in
/// Lua.
/// </summary>
[Preserve]
public class Lua_GridLayoutGroup3D : LuaObject {
    /// <summary>
    /// Wrapper for Add, and the pattern every method wrapper here follows: validate the arguments,
    /// call the component, push true as the success marker, and return how many values were pushed.
    /// An exception becomes a Lua error instead of crossing the native boundary.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Add(IntPtr l) {
        try {
            // checkSelf reads stack slot 1, the object before the colon in a Lua call such as
            // grid:Add(rt), so real arguments start at slot 2.
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform a1;
            // A value in slot 2 that is not a RectTransform makes checkType throw, and the catch
            // below turns that into a Lua error before Add is ever called.
            checkType<UnityEngine.RectTransform>(l, 2, out a1);
            self.Add(a1);
            // Add returns nothing, so only the success marker is pushed and the count is 1.
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            // error reports the exception to Lua and its result is returned as this callback's
            // value count.
            return error(l, e);
        }
    }
    /// <summary>
    /// Reads the RectTransform from slot 2 and the int from slot 3; Lua must pass them in that
    /// order, as in grid:AddAt(rt, 0).
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int AddAt(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform a1;
            checkType<UnityEngine.RectTransform>(l, 2, out a1);
            int a2;
            checkType(l, 3, out a2);
            self.AddAt(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Takes the same two arguments in the same slots as AddAt, but forwards them to the
    /// component's OnlyAddAt.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int OnlyAddAt(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform a1;
            checkType<UnityEngine.RectTransform>(l, 2, out a1);
            int a2;
            checkType(l, 3, out a2);
            self.OnlyAddAt(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// checkArray turns the Lua table in slot 2 into a RectTransform array before the component
    /// receives it.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int AddMore(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform[] a1;
            checkArray(l, 2, out a1);
            self.AddMore(a1);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Combines an array argument in slot 2 with an int in slot 3, read in that order.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int SetMoreToPos(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform[] a1;
            checkArray(l, 2, out a1);
            int a2;
            checkType(l, 3, out a2);
            self.SetMoreToPos(a1, a2);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Takes one RectTransform, like Remove, but forwards it to OnlyRemove.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int OnlyRemove(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform a1;
            checkType<UnityEngine.RectTransform>(l, 2, out a1);
            self.OnlyRemove(a1);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Remove(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform a1;
            checkType<UnityEngine.RectTransform>(l, 2, out a1);
            self.Remove(a1);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Array counterpart of Remove; the table in slot 2 is converted just as in AddMore.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int RemoveMore(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            UnityEngine.RectTransform[] a1;
            checkArray(l, 2, out a1);
            self.RemoveMore(a1);
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Takes no argument beyond self, so only slot 1 is read.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int ReMoveAll(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            self.ReMoveAll();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Takes no arguments and returns only the success marker, as does Sort below.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Init(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            self.Init();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Sort(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            self.Sort();
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Reads two ints from slots 2 and 3 and returns 2 values, the success marker followed by the
    /// result, so Lua receives the result as its single return value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int GetSortHierarchy(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            int a1;
            checkType(l, 2, out a1);
            int a2;
            checkType(l, 3, out a2);
            var ret=self.GetSortHierarchy(a1, a2);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Has the same argument and return shape as GetSortHierarchy, but calls GetSortHierarchy2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int GetSortHierarchy2(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            int a1;
            checkType(l, 2, out a1);
            int a2;
            checkType(l, 3, out a2);
            var ret=self.GetSortHierarchy2(a1, a2);
            pushValue(l, true);
            pushValue(l, ret);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Getter wrappers push the success marker and then the field value, returning 2; the setter
    /// paired with each getter reads the new value from slot 2.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_m_blReverse(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.m_blReverse);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int set_m_blReverse(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            bool v;
            checkType(l, 2, out v);
            // The value is written straight to the component's field with no further checks.
            self.m_blReverse = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_m_blAddFirst(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.m_blAddFirst);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int set_m_blAddFirst(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            bool v;
            checkType(l, 2, out v);
            self.m_blAddFirst = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_forceXuanran(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.forceXuanran);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int set_forceXuanran(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            bool v;
            checkType(l, 2, out v);
            self.forceXuanran = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_forceXuanran2(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.forceXuanran2);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int set_forceXuanran2(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            bool v;
            checkType(l, 2, out v);
            self.forceXuanran2 = v;
            pushValue(l, true);
            return 1;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// The enum is pushed as its integer value through pushEnum, so Lua sees a number rather than a
    /// named value.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_mDirection(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushEnum(l, (int)self.mDirection);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// This getter and the three after it have no setter registered in reg, so from Lua these
    /// members can be read but not assigned.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_spacing(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.spacing);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_constraintCount(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.constraintCount);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_rowCount(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.rowCount);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int get_rowStart(IntPtr l) {
        try {
            GridLayoutGroup3D self = (GridLayoutGroup3D)checkSelf(l);
            pushValue(l, true);
            pushValue(l, self.rowStart);
            return 2;
        }
        catch(Exception e) {
            return error(l, e);
        }
    }
    /// <summary>
    /// Registers the wrappers under the type name. The order is fixed: getTypeTable opens the
    /// table, the addMember calls fill it, and createTypeMetatable must come last to finish it.
    /// </summary>
    [Preserve]
    static public void reg(IntPtr l) {
        getTypeTable(l,"GridLayoutGroup3D");
        // This overload registers a method under the name of the delegate's target method, so the
        // Lua name matches the wrapper name, such as Add.
        addMember(l,Add);
        addMember(l,AddAt);
        addMember(l,OnlyAddAt);
        addMember(l,AddMore);
        addMember(l,SetMoreToPos);
        addMember(l,OnlyRemove);
        addMember(l,Remove);
        addMember(l,RemoveMore);
        addMember(l,ReMoveAll);
        addMember(l,Init);
        addMember(l,Sort);
        addMember(l,GetSortHierarchy);
        addMember(l,GetSortHierarchy2);
        // Registers a property by name with its getter and setter; the trailing true marks it as
        // an instance member, read through an object rather than the type.
        addMember(l,"m_blReverse",get_m_blReverse,set_m_blReverse,true);
        addMember(l,"m_blAddFirst",get_m_blAddFirst,set_m_blAddFirst,true);
        addMember(l,"forceXuanran",get_forceXuanran,set_forceXuanran,true);
        addMember(l,"forceXuanran2",get_forceXuanran2,set_forceXuanran2,true);
        // A null setter leaves mDirection read-only in Lua, which matches the absence of a
        // set_mDirection wrapper.
        addMember(l,"mDirection",get_mDirection,null,true);
        addMember(l,"spacing",get_spacing,null,true);
        addMember(l,"constraintCount",get_constraintCount,null,true);
        addMember(l,"rowCount",get_rowCount,null,true);
        addMember(l,"rowStart",get_rowStart,null,true);
        // No constructor is passed, so Lua cannot create this type by calling it. MonoBehaviour is
        // given as the parent, so members not registered here are looked up in its binding.
        createTypeMetatable(l,null, typeof(GridLayoutGroup3D), typeof(UnityEngine.MonoBehaviour));
    }
}
