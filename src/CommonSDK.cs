/*
 * Base SDK layer whose feature methods (login, pay, share, clipboard, location and others) become
 * named requests. Each request passes through a protected Send overload to the virtual SendData.
 * Here SendData does nothing and returns default values, so platform subclasses supply the real
 * behavior by overriding it. Overloads that take a callback first register it with SDKManager
 * under the request name, then send. A subclass can also override Send to intercept every feature
 * call at one point.
 */
using System;
using UnityEngine;

[SLua.CustomLuaClass]
public class CommonSDK : BaseSDK
{
    private string loginInfo;

    public virtual void SendData(string name, params object[] args)
    {

    }
    public virtual T SendData<T>(string name, params object[] args)
    {
        return default(T);
    }
    public virtual T SendData<T>(string name, Action<string> callback, params object[] args)
    {
        // The handler is registered before sending, so it is already in place by the time SendData
        // runs.
        SDKManager.RegisterHandler(name, (json) =>
        {
            callback(json);
        });
        return SendData<T>(name, args);
    }

    public virtual void SendData(string name, Action<string> callback, params object[] args)
    {
        SDKManager.RegisterHandler(name, (json) =>
        {
            callback(json);
        });
        SendData(name, args);
    }

    /// <summary>
    /// Feature methods call these protected Send overloads rather than SendData directly, which
    /// lets a subclass such as InternalSDK intercept them all.
    /// </summary>
    protected virtual T Send<T>(string name, params object[] args)
    {
        return SendData<T>(name, args);
    }

    protected virtual void Send(string name, params object[] args)
    {
        SendData(name, args);
    }

    protected virtual void Send(string name, Action<string> callback, params object[] args)
    {
        SDKManager.RegisterHandler(name, (json) =>
        {
            callback(json);
        });
        SendData(name, args);
    }

    protected virtual T Send<T>(string name, Action<string> callback, params object[] args)
    {
        SDKManager.RegisterHandler(name, (json) =>
        {
            callback(json);
        });
        return SendData<T>(name, args);
    }

    public virtual void Init(string data)
    {
        // Sends data as the only argument of an "Init" request. The Android and iOS subclasses
        // replace this so they can set up their bridge first.
        Send("Init", data);
    }

    public virtual int GetBatteryState()
    {
        return Send<int>("GetBatteryState");
    }

    public virtual void Login(string loginType, Action<string> callback)
    {
        Send("Login", callback, loginType);
    }

    public virtual void Pay(string payType, string orderId, string info, Action<string> callback)
    {
        Send("Pay", callback, payType, orderId, info);
    }

    public virtual void ReplacementOrder(string payType, Action<string> callback)
    {
        Send("ReplacementOrder", callback, payType);
    }

    public virtual void Logout()
    {
        Send("Logout");
    }

    public virtual void Exit()
    {
        Send("Exit");
    }

    public virtual void Quit()
    {
        Send("Quit");
    }

    public virtual void Copy(string text)
    {
        Send("Copy", text);
    }

    public virtual string Paste()
    {
        return Send<string>("Paste");
    }

    public virtual void Share(bool isTimelineCb, string title, string description, string webURL, string texPath, Action<string> callback)
    {
        Send("Share", callback, isTimelineCb, title, description, webURL, texPath);
    }

    public virtual void ShareUI(string bt, Action<string> callback)
    {
        // The request name here is "ShowShareUI", not the method name.
        Send("ShowShareUI", callback, bt);
    }

    //激励视频
    public virtual void WatchAds(string adName, string info, Action<string> callback, Action<string> Entercallback)
    {
        // No request is sent. This only asks the Lua TipMsg module to show TM_Common_Aderror, and
        // neither callback is ever called.
        LuaManager.CallLuaFunction("TipMsg", "Show", "TM_Common_Aderror");
    }


    public virtual void WatchAds(Action<string> callback)
    {
        // Same as the other overload: it shows the error tip, and the callback is not invoked.
        LuaManager.CallLuaFunction("TipMsg", "Show", "TM_Common_Aderror");
    }
    //验证是否成年人
    public virtual void GetIsAdult(Action<string> callback)
    {
        // The callback is registered with no extra arguments, so the request carries only its
        // name.
        Send("GetIsAdult", callback);
    }

    //开启正常gps定位
    public virtual void StartLocation(Action<string> callback)
    {
        Send("StartLocation", callback);
    }
    //停止gps定位
    public virtual void StopLocation()
    {
        Send("StopLocation");
    }

    //打开gps
    public void OpenGPS()
    {
        // Unlike the other feature methods, this one is not virtual, so a subclass cannot replace
        // it. Its request still goes through the overridable SendData.
        Send("OpenGPS");
    }
}
