using System;

/// <summary>
/// The list of generated Lua bindings that LuaSvr.init registers, base types before the types
/// that derive from them.
/// </summary>
public static class BindCustom
{
    public static Action<IntPtr>[] GetBindList()
    {
        Action<IntPtr>[] list = {
            Lua_LitJson_IJsonWrapper.reg,
            Lua_LitJson_JsonData.reg,
            Lua_LitJson_JsonException.reg,
            Lua_LitJson_JsonMapper.reg,
            Lua_LitJson_JsonReader.reg,
            Lua_LitJson_JsonToken.reg,
            Lua_LitJson_JsonType.reg,
            Lua_BaseSDK.reg,
            Lua_CommonSDK.reg,
            Lua_InternalSDK.reg,
            Lua_SDKManager.reg,
            Lua_AdaptiveTextScale.reg,
            Lua_AdaptiveTextSize.reg,
            Lua_AssetsBundleMgr.reg,
            Lua_GameFile.reg,
            Lua_GridLayoutGroup3D.reg,
            Lua_Language.reg,
            Lua_SerializeObjectList.reg,
        };
        return list;
    }
}
