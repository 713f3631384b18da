/*
 * Boots the game from its first scene in three layouts: scripts in the Assets LuaScript folder,
 * LuaJit with a LuaInfo.txt index in the persistent folder, and a first asset-bundle run that
 * unzips PreLoad.zip. Each test waits for the "Lua PreLoad Complete!!!" log line before checking
 * what the start left behind.
 */
using System.IO;
using System.IO.Compression;
using SLua;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartRunsInitLuaMainFromTheLuaScriptFolder()
    {
        using var env = new TestEnv();
        env.WriteSetting(("GameDebug", false), ("bgMusicVolume", 1));
        env.CopyShippedLua(env.Assets + "/LuaScript");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));

        Assert.True(env.Logged("InitLua.main\t1\t1\t2"));
        Assert.Equal("", (string)GameInit.deviceInfo["channelCode"]);
        Assert.False(GameDebug.isEditor);
        // Keys not changed keep their shipped values, such as channel "default" and sound volume
        // 0.5, while bgMusicVolume takes the 1 that was written.
        Assert.Equal("default", GameInit.ChannelPackge);
        Assert.Equal(1f, GameInit.bgMusicVolume);
        Assert.Equal(0.5f, GameInit.soundEffectVolume);
    }

    [Fact]
    public void LuaJitStartLoadsEveryModuleOfThePreLoadTag()
    {
        using var env = new TestEnv();
        env.WriteSetting(("UseLuaJit", true));
        var dir = env.Persistent + "/LuaScript";
        env.CopyShippedLua(dir);
        Directory.CreateDirectory(dir + "/ui");
        File.WriteAllText(dir + "/ui/First.lua", "FirstLoaded = 7");
        // Only ui.First is tagged PreLoad here; the global it sets shows that the start ran it.
        File.WriteAllText(dir + "/LuaInfo.txt", "[{\"tag\":\"common\",\"name\":\"Global\",\"path\":\"Global.lua\"}," +
            "{\"tag\":\"common\",\"name\":\"InitLua\",\"path\":\"InitLua.lua\"}," +
            "{\"tag\":\"PreLoad\",\"name\":\"ui.First\",\"path\":\"ui/First.lua\"}]");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));

        Assert.True(LuaManager.bInit);
        Assert.Equal(7.0, LuaSvr.mainState.doString("return FirstLoaded"));
    }

    [Fact]
    public void FirstAssetBundleRunUnzipsPreLoadBeforeLuaStarts()
    {
        using var env = new TestEnv();
        // Clears PlayerPrefs so no state kept there by earlier tests changes this start.
        UnityEngine.PlayerPrefs.DeleteAll();
        env.WriteSetting(("UseAssetBundle", true), ("UseLuaJit", true));
        var src = env.Root + "/zip";
        env.CopyShippedLua(src + "/LuaScript");
        File.WriteAllText(src + "/LuaScript/LuaInfo.txt", "[{\"tag\":\"PreLoad\",\"name\":\"Global\",\"path\":\"Global.lua\"}," +
            "{\"tag\":\"PreLoad\",\"name\":\"InitLua\",\"path\":\"InitLua.lua\"}]");
        // The zip holds a LuaScript folder, which the start extracts into the persistent path
        // before Lua runs, as the file check shows.
        ZipFile.CreateFromDirectory(src, env.Assets + "/StreamingAssets/PreLoad.zip");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));

        Assert.True(File.Exists(env.Persistent + "/LuaScript/InitLua.lua"));
        Assert.True(env.Logged("InitLua.main"));
    }

    [Fact]
    public void RequireOfAnUnindexedModuleFailsAndLogs()
    {
        using var env = new TestEnv();
        env.WriteSetting();
        env.CopyShippedLua(env.Assets + "/LuaScript");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));

        // A require of a name missing from the script index fails as a C# exception and logs the
        // missing name.
        Assert.ThrowsAny<System.Exception>(() => LuaSvr.mainState.doString("require('NoSuchModule')"));
        Assert.True(env.Logged("dont have the Lua Script:NoSuchModule"));
    }
}
