/*
 * Sends every SDK request to static methods of a Java class through Unity's Android bridge. Init
 * creates that class handle, so it must run before any SendData call.
 */
using UnityEngine;
[SLua.CustomLuaClass]
public class CommonAndroidSDK : CommonSDK
{
    #region 接口声明区

    AndroidJavaClass SDKModule;

    public override void Init(string data)
    {
        SDKModule = new AndroidJavaClass("com.plugin.sdk.SDKModule");

        Send("Init", data);
        GameDebug.Log("Init");
    }


    public override T SendData<T>(string name, params object[] args)
    {
        return SDKModule.CallStatic<T>(name, args);
    }

    public override void SendData(string name, params object[] args)
    {
        SDKModule.CallStatic(name, args);
    }
    #endregion
}
