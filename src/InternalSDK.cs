/*
 * Handles SDK requests inside the game: it logs each request and answers callbacks immediately
 * with fixed values. The overridden Send methods write the request name and arguments to
 * GameDebug.Log instead of forwarding them. The callback overloads call the callback with an empty
 * string before logging. The clipboard uses Unity directly, the battery level is a constant, and
 * login, ads, sharing and order replacement hand fixed JSON results to their callbacks.
 */
using System;
using LitJson;
using UnityEngine;

[SLua.CustomLuaClass]
public class InternalSDK : CommonSDK
{
    protected override void Send(string name, params object[] args)
    {
        var info = "";
        for (int i = 0; i < args.Length; i++)
        {
            // Each argument goes on its own line after the name. For example, Send("Pay", "a",
            // "b") logs "SDK Name:  Pay" followed by "\na\nb".
            info += "\n" + args[i];
        }
        GameDebug.Log("SDK Name:  " + name + info);
    }
    protected override T Send<T>(string name, params object[] args)
    {
        Send(name, args);
        // Logs the request, then returns default(T): 0 for int, null for string.
        return default(T);
    }
    protected override void Send(string name, Action<string> callback, params object[] args)
    {
        GameDebug.Log("SDK回调:  " + name);
        // The callback runs synchronously with an empty string, before the request is logged.
        callback("");
        Send(name, args);
    }
    protected override T Send<T>(string name, Action<string> callback, params object[] args)
    {
        GameDebug.Log("SDK回调:  " + name);
        callback("");
        return Send<T>(name, args);
    }

    public override void Copy(string text)
    {
        GUIUtility.systemCopyBuffer = text;
    }

    public override string Paste()
    {
        return GUIUtility.systemCopyBuffer;
    }

    public override int GetBatteryState()
    {
        return 100;
    }

    public override void Login(string loginType, Action<string> callback)
    {
        var json = new LitJson.JsonData();
        json["result"] = false;
        json["token"] = "";
        // The callback receives result false and an empty token before the request is logged.
        callback(json.ToJson());
        Send("Login", loginType);
    }

    public override void WatchAds(string adName, string info, Action<string> callback, Action<string> Entercallback)
    {
        var json = new LitJson.JsonData();
        json["result"] = false;
        // The completion callback gets result false first, then the enter callback gets result
        // true.
        callback(json.ToJson());
        var enterJson = new LitJson.JsonData();
        enterJson["result"] = true;
        Entercallback(enterJson.ToJson());
        Send("WatchAds", adName, info);
    }

    public override void Share(bool isTimelineCb, string title, string description, string webURL, string texPath, Action<string> callback)
    {
        var json = new LitJson.JsonData();
        json["result"] = false;
        callback(json.ToJson());
        Send("Share", isTimelineCb, title, description, webURL, texPath);
    }

    public override void ShareUI(string bt, Action<string> callback)
    {
        var json = new LitJson.JsonData();
        json["result"] = false;
        callback(json.ToJson());
        Send("ShowShareUI", bt);
    }

    public override void ReplacementOrder(string payType, Action<string> callback)
    {
        var json = new LitJson.JsonData();
        // An Array-typed JsonData with no elements serializes as "[]", so the callback receives an
        // empty array.
        json.SetJsonType(JsonType.Array);
        callback(json.ToJson());
        Send("ReplacementOrder", payType);
    }
}
