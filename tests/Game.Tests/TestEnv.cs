using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh temp folder with Assets/, persistent/ and cache/ per test; the engine stand-in is reset
/// and pointed at it, GameDebug logs as at a fresh start, and the log is captured.
/// </summary>
public class TestEnv : IDisposable
{
    public static readonly string RepoAssets = FindRepoAssets();
    public readonly string Root = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> Log = new List<string>();
    public string Assets => Root + "/Assets";
    public string Persistent => Root + "/persistent";

    public TestEnv()
    {
        Host.Reset();
        GameDebug.isEditor = true;
        Directory.CreateDirectory(Assets + "/StreamingAssets");
        Directory.CreateDirectory(Persistent);
        Directory.CreateDirectory(Root + "/cache");
        Application.dataPath = Assets;
        Application.persistentDataPath = Persistent;
        Application.temporaryCachePath = Root + "/cache";
        GamePath.dataPath = Assets + "/";
        GamePath.streamingPath = Application.streamingAssetsPath + "/";
        GamePath.Init();
        Debug.logged += OnLog;
    }

    void OnLog(string message, LogType type) { lock (Log) Log.Add(message); }

    public bool Logged(string part) { lock (Log) return Log.Exists(l => l.Contains(part)); }

    /// <summary>Copies the shipped init.Setting with the given keys changed (JSON values).</summary>
    public void WriteSetting(params (string key, object value)[] changes)
    {
        var setting = LitJson.JsonMapper.ToObject(File.ReadAllText(RepoAssets + "/StreamingAssets/init.Setting"));
        foreach (var (key, value) in changes) setting[key] = new LitJson.JsonData(value);
        File.WriteAllText(Assets + "/StreamingAssets/init.Setting", setting.ToJson());
    }

    public void CopyShippedLua(string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(RepoAssets + "/LuaScript")) File.Copy(f, Path.Combine(to, Path.GetFileName(f)), true);
    }

    /// <summary>Builds the first scene as the Player does and runs frames until the condition holds.</summary>
    public void Start(Func<bool> until, int maxFrames = 300)
    {
        new GameObject("OpenInstall").AddComponent<io.openinstall.unity.OpenInstall>();
        new GameObject("GameInit").AddComponent<GameInit>();
        Run(until, maxFrames);
    }

    /// <summary>Starts with the shipped settings and scripts (folder mode) until Lua has loaded.</summary>
    public void StartShipped()
    {
        WriteSetting();
        CopyShippedLua(Assets + "/LuaScript");
        Start(() => Logged("Lua PreLoad Complete!!!"));
    }

    public static void Run(Func<bool> until, int maxFrames = 300)
    {
        for (int i = 0; i < maxFrames && !until(); i++)
        {
            Host.Step();
            if (i > 20) System.Threading.Thread.Sleep(5);
        }
        Assert.True(until(), "condition not reached in " + maxFrames + " frames");
    }

    public void Dispose()
    {
        Host.Reset();
        Debug.logged -= OnLog;
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    static string FindRepoAssets([CallerFilePath] string thisFile = "") =>
        Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "../../Assets"));
}
