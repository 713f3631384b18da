/*
 * Static root paths for data, asset, cache and streaming folders, exposed to Lua. The initial
 * assetsPath and cachePath sit under the process's working directory. Init swaps them for Unity's
 * persistent-data and temporary-cache folders, so reads made before Init see the working-directory
 * values.
 */
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;

[SLua.CustomLuaClass]
public static class GamePath
{
    public static string dataPath = Application.dataPath + "/";
    public static string assetsPath = Directory.GetCurrentDirectory() + "/file/";
    public static string cachePath = Directory.GetCurrentDirectory() + "/Cache/";
    /// <summary>
    /// Nothing assigns this, so it stays null.
    /// </summary>
    public static string tempPath { get; private set; }
    public static string streamingPath = Application.streamingAssetsPath + "/";

    public static string DownLoadPath = "";

    public static string assetsUrl { get; set; }

    public static void Init()
    {
        assetsPath = Application.persistentDataPath + "/";
        cachePath = Application.temporaryCachePath + "/";
    }

    public static void CleanCachePath()
    {
        // Deletes whichever cachePath is current, so which folder is removed depends on whether
        // Init has run.
        GameUtils.DeleteDir(cachePath);
    }
}
