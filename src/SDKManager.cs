/*
 * Routes messages between the game and a platform SDK. Init creates a GameObject named after
 * MODULE_NAME carrying this component, then picks a BaseSDK for the account type. It passes the
 * SDK the object and method name to call back. Incoming messages arrive at ReceiveMessage as JSON
 * and are sent to named handlers. Those handlers live in a shared static dictionary and run once:
 * NotifyHandler removes an entry before invoking it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

[SLua.CustomLuaClass]
public class SDKManager : MonoBehaviour
{
    const string MODULE_NAME = "SDKManager";

    static Dictionary<string, Action<string>> handlerDict = new Dictionary<string, Action<string>>();
    public static BaseSDK sdk { get; private set; }


    public static void Init(string accountType)
    {
        Debug.LogError(" Init   C#  ");
        var sdkManager = new GameObject(MODULE_NAME);
        sdkManager.AddComponent<SDKManager>();

        sdk = null;
        // Any account type not listed, including null, falls through to CommonAndroidSDK.
        switch (accountType)
        {
            case "WebPlayer":
                sdk = new InternalSDK();
                break;
            case "Windows":
                sdk = new InternalSDK();
                break;
            case "MacOS":
                sdk = new InternalSDK();
                break;
            case "IOS":
                sdk = new CommonIOSSDK();
                break;
            case "Android":
                sdk = new CommonAndroidSDK();
                break;
            default:
                sdk = new CommonAndroidSDK();
                break;
        }

        // These fields tell the native side which object and method to message back, alongside
        // paths and the app ID.
        var args = new JsonData();
        args["moduleName"] = MODULE_NAME;
        args["functionName"] = "ReceiveMessage";
        args["assetsPath"] = GamePath.assetsPath;
        args["cachePath"] = GamePath.cachePath;
        args["appID"] = GameInit.appID;

        // When the SDK answers Init, its JSON supplies deviceId and userAgent, which are stored
        // into GameInit.deviceInfo.
        RegisterHandler("Init", info =>
        {
            GameDebug.LogError("OnInitBack-----------" + info);
            var jsonData = JsonMapper.ToObject(info);
            GameInit.deviceInfo["deviceId"] = (string)jsonData["deviceId"];
            GameInit.deviceInfo["userAgent"] = (string)jsonData["userAgent"];
        });

        sdk.Init(args.ToJson());
    }

    public static void RegisterHandler(string name, Action<string> handler)
    {
        if (handlerDict.ContainsKey(name))
        {
            // Registering twice under one name combines the delegates, so both run when that name
            // is notified.
            handlerDict[name] += handler;
        }
        else
        {
            handlerDict[name] = handler;
        }
    }

    public static void NotifyHandler(string name, string jsonText)
    {
        Action<string> handler;
        if (handlerDict.TryGetValue(name, out handler))
        {
            // The entry is removed before the call, so a handler that registers again under its
            // own name sets up a new entry for the next message.
            handlerDict.Remove(name);
            handler(jsonText);
        }
    }

    public static bool ExistHandler(string name)
    {
        return handlerDict.ContainsKey(name);
    }

    public static void Clear()
    {
        handlerDict.Clear();
    }

    void ReceiveMessage(string jsonText)
    {
        var jsonData = JsonMapper.ToObject(jsonText);

        // The message must carry handler and args fields. A handler name with no registration is
        // silently ignored.
        NotifyHandler((string)jsonData["handler"], (string)jsonData["args"]);
    }

    void Receive_onDestroy()
    {

    }

    void Receive_onPause()
    {

    }

    void Receive_onResume()
    {

    }

    void Receive_onStart()
    {

    }

    void Receive_onStop()
    {

    }

    void Receive_onLowMemory()
    {

    }

    void Receive_onTrimMemory()
    {

    }

    void Receive_onWindowFocusChanged(bool hasFocus)
    {

    }
}
