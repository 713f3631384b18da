/*
 * Exposes BaseSDK's instance methods to Lua through SLua. Each function reads the receiver from
 * stack slot 1 and its arguments from slot 2 on, then calls the method. It returns the number of
 * values it pushed, starting with true, or the result of error() when reading the arguments or the
 * call throws. reg puts these functions on the BaseSDK type table, and CommonSDK's binding, listed
 * after it in BindCustom, names BaseSDK as its parent. SendData and WatchAds choose between two C#
 * overloads by the argument types on the stack.
 */
using System;
using SLua;
using UnityEngine.Scripting;

/// <summary>
/// Lua binding for BaseSDK. Its instance methods run under the same status-first return rule.
/// </summary>
[Preserve]
public class Lua_BaseSDK : LuaObject {
    /// <summary>
    /// MonoPInvokeCallback lets this static method be handed to the native Lua library as a C
    /// function under ahead-of-time compilation. Preserve keeps Unity's code stripping from
    /// removing it, since no C# code calls it directly.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Init(IntPtr l) {
        try {
            // A Lua call written obj:Init(s) passes obj first, so checkSelf reads slot 1 and the
            // string comes from slot 2; these functions are meant to be called with a colon.
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            self.Init(a1);
            // A void method pushes only the status true, so Lua receives one value and the
            // function returns 1.
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            // Any exception from reading the arguments or from the SDK call is handed to error.
            // Its return becomes this function's result count, so no managed exception is thrown
            // into the Lua library.
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Login(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            System.Action<System.String> a2;
            // The Lua function in slot 3 becomes the Action<string> callback that BaseSDK receives
            // along with the login type.
            checkDelegate(l,3,out a2);
            self.Login(a1, a2);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Pay(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            System.String a2;
            checkType(l,3,out a2);
            System.String a3;
            checkType(l,4,out a3);
            System.Action<System.String> a4;
            // Three strings in slots 2 to 4, then the callback in slot 5, in the order of
            // BaseSDK.Pay's parameters.
            checkDelegate(l,5,out a4);
            self.Pay(a1, a2, a3, a4);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int ReplacementOrder(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            System.Action<System.String> a2;
            checkDelegate(l,3,out a2);
            self.ReplacementOrder(a1, a2);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Logout(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            self.Logout();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int SendData(IntPtr l) {
        try {
            // argc counts every value on the stack, the receiver included, and matchType compares
            // the slots from 2 on against each form's types. The callback form is tried first.
            // obj:SendData("k", fn, 1) has argc 4 and a function in slot 3, so it takes the first
            // branch. obj:SendData("k", 1, 2) fails there on slot 3 and falls to the second
            // branch, where 1 and 2 become the params array.
            int argc = LuaDLL.lua_gettop(l);
            if(matchType(l,argc,2,typeof(System.String),typeof(System.Action<System.String>),typeof(System.Object[]))){
                BaseSDK self=(BaseSDK)checkSelf(l);
                System.String a1;
                checkType(l,2,out a1);
                System.Action<System.String> a2;
                checkDelegate(l,3,out a2);
                System.Object[] a3;
                // checkParams gathers slot 4 and every slot after it into the object array that
                // becomes SendData's params.
                checkParams(l,4,out a3);
                self.SendData(a1, a2, a3);
                pushValue(l,true);
                return 1;
            }
            else if(matchType(l,argc,2,typeof(System.String),typeof(System.Object[]))){
                BaseSDK self=(BaseSDK)checkSelf(l);
                System.String a1;
                checkType(l,2,out a1);
                System.Object[] a2;
                checkParams(l,3,out a2);
                self.SendData(a1, a2);
                pushValue(l,true);
                return 1;
            }
            // Reached only when neither argument form matches; the call is then reported through
            // error instead of being skipped.
            return error(l,"No matched override function SendData to call");
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Exit(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            self.Exit();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int GetBatteryState(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            var ret=self.GetBatteryState();
            pushValue(l,true);
            // A method with a result pushes it after the status, so Lua sees true followed by the
            // battery state, and the function returns 2.
            pushValue(l,ret);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Share(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            // Slot 2 holds the boolean, slots 3 to 6 the four strings and slot 7 the callback, so
            // the stack holds seven values counting the receiver.
            System.Boolean a1;
            checkType(l,2,out a1);
            System.String a2;
            checkType(l,3,out a2);
            System.String a3;
            checkType(l,4,out a3);
            System.String a4;
            checkType(l,5,out a4);
            System.String a5;
            checkType(l,6,out a5);
            System.Action<System.String> a6;
            checkDelegate(l,7,out a6);
            self.Share(a1, a2, a3, a4, a5, a6);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int ShareUI(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            System.Action<System.String> a2;
            checkDelegate(l,3,out a2);
            self.ShareUI(a1, a2);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Quit(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            self.Quit();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int WatchAds(IntPtr l) {
        try {
            int argc = LuaDLL.lua_gettop(l);
            // There are two forms: two strings and two callbacks (argc 5), or a single callback
            // (argc 2). obj:WatchAds(fn) fails this first test because slot 2 is a function, not a
            // string, and so takes the second branch.
            if(matchType(l,argc,2,typeof(System.String),typeof(System.String),typeof(System.Action<System.String>),typeof(System.Action<System.String>))){
                BaseSDK self=(BaseSDK)checkSelf(l);
                System.String a1;
                checkType(l,2,out a1);
                System.String a2;
                checkType(l,3,out a2);
                System.Action<System.String> a3;
                checkDelegate(l,4,out a3);
                System.Action<System.String> a4;
                checkDelegate(l,5,out a4);
                self.WatchAds(a1, a2, a3, a4);
                pushValue(l,true);
                return 1;
            }
            else if(matchType(l,argc,2,typeof(System.Action<System.String>))){
                BaseSDK self=(BaseSDK)checkSelf(l);
                System.Action<System.String> a1;
                checkDelegate(l,2,out a1);
                self.WatchAds(a1);
                pushValue(l,true);
                return 1;
            }
            return error(l,"No matched override function WatchAds to call");
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Copy(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.String a1;
            checkType(l,2,out a1);
            self.Copy(a1);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int Paste(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            var ret=self.Paste();
            pushValue(l,true);
            pushValue(l,ret);
            return 2;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int GetIsAdult(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.Action<System.String> a1;
            checkDelegate(l,2,out a1);
            self.GetIsAdult(a1);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int StartLocation(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            System.Action<System.String> a1;
            checkDelegate(l,2,out a1);
            self.StartLocation(a1);
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int StopLocation(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            self.StopLocation();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    [Preserve]
    static public int OpenGPS(IntPtr l) {
        try {
            BaseSDK self=(BaseSDK)checkSelf(l);
            self.OpenGPS();
            pushValue(l,true);
            return 1;
        }
        catch(Exception e) {
            return error(l,e);
        }
    }
    [Preserve]
    static public void reg(IntPtr l) {
        // getTypeTable opens the table named BaseSDK, and each addMember adds one of the functions
        // above under its method name. A function left out of this list cannot be called from Lua.
        getTypeTable(l,"BaseSDK");
        addMember(l,Init);
        addMember(l,Login);
        addMember(l,Pay);
        addMember(l,ReplacementOrder);
        addMember(l,Logout);
        addMember(l,SendData);
        addMember(l,Exit);
        addMember(l,GetBatteryState);
        addMember(l,Share);
        addMember(l,ShareUI);
        addMember(l,Quit);
        addMember(l,WatchAds);
        addMember(l,Copy);
        addMember(l,Paste);
        addMember(l,GetIsAdult);
        addMember(l,StartLocation);
        addMember(l,StopLocation);
        addMember(l,OpenGPS);
        // No constructor and no parent type are given here. Lua_CommonSDK supplies the constructor
        // and names BaseSDK as its parent, which is how its objects reach these methods.
        createTypeMetatable(l,null, typeof(BaseSDK));
    }
}
