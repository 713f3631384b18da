/*
 * Sends SDK requests by reflection to methods of the nested IOSSDKInterface type, chosen by
 * request name. Init stores that type, so SendData throws if it is called before Init.
 */
using System;

[SLua.CustomLuaClass]
public partial class CommonIOSSDK : CommonSDK
{
    private Type type;

    public override void Init(string data)
    {
        type = typeof(CommonIOSSDK.IOSSDKInterface);
        SendData("Init", data);
    }

    public override void SendData(string name, params object[] args)
    {
        type.InvokeMember(name, System.Reflection.BindingFlags.InvokeMethod, null, null, args);
    }

    public override T SendData<T>(string name, params object[] args)
    {
        return (T)type.InvokeMember(name, System.Reflection.BindingFlags.InvokeMethod, null, null, args);
    }
}
