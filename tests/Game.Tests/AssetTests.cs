/*
 * Exercises asset loading from the Resources folder and from zip-based asset bundles, downloading
 * a missing bundle, the asset-to-bundle lookup table, idle bundle release, config and language
 * tables, and two sprite/material helpers. Each file-touching test runs inside a TestEnv disposed
 * at its end. Bundle tests call StartInBundleMode first, which boots the program with
 * UseAssetBundle on, resets AssetsBundleMgr's static lookups and writes abInfo.txt. They then
 * write each bundle as a zip into the returned AssetsBound folder. The helpers at the bottom write
 * files, encode PNGs, build zips and serve bytes over a local HTTP listener.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AssetTests
{
    /// <summary>
    /// Three bundles whose assets form a chain: UI/panel.txt in ui.ab depends on Common/base.txt in
    /// common.ab, which depends on Font/f.txt in font.ab, so loading UI/panel alone has to bring in
    /// all three bundles.
    /// </summary>
    const string ChainInfo = "[{\"name\":\"ui.ab\",\"tag\":\"ui\",\"md5\":\"\",\"assetsPath\":[{\"path\":\"UI/panel.txt\",\"dependence\":[\"Common/base.txt\"]},{\"path\":\"UI/icon.png\"}]}," +
        "{\"name\":\"common.ab\",\"tag\":\"common\",\"md5\":\"\",\"assetsPath\":[{\"path\":\"Common/base.txt\",\"dependence\":[\"Font/f.txt\"]}]}," +
        "{\"name\":\"font.ab\",\"tag\":\"common\",\"md5\":\"\",\"assetsPath\":[{\"path\":\"Font/f.txt\"}]}]";

    [Fact]
    public void ResourcesLoadsTextSpritesAndAtlasSpritesOrCallsOnFail()
    {
        using var env = new TestEnv();
        // With UseAssetBundle false, ResourcesMgr reads the files written under
        // env.Assets/Resources below.
        GameInit.InitSetting = "{\"UseAssetBundle\":false}";
        var res = env.Assets + "/Resources/";
        Write(res + "Text/hello.txt", System.Text.Encoding.UTF8.GetBytes("hi there"));
        Write(res + "Icons/a.png", Png(4, 2));
        // A sprite under Atlas/<folder>/ is expected to come back named after its file without
        // extension and to keep its 3x3 texture.
        Write(res + "Atlas/ui/btn.png", Png(3, 3));

        UnityEngine.Object got = null;
        // The callback has run by the time Load returns, since got is read on the next line
        // without stepping the host.
        ResourcesMgr.Load("Text/hello", o => got = o);
        Assert.Equal("hi there", ((TextAsset)got).text);
        Assert.Equal("hi there", ((TextAsset)ResourcesMgr.LoadSync("Text/hello")).text);
        ResourcesMgr.LoadSprite("Icons/a", o => got = o);
        Assert.Equal(new Rect(0, 0, 4, 2), ((Sprite)got).rect);
        var btn = ResourcesMgr.LoadSpriteSync("Atlas/ui/btn");
        Assert.Equal("btn", btn.name);
        Assert.Equal(3, btn.texture.width);

        // A missing text path and a missing atlas sprite must each go to onFail, so fails must
        // reach 2.
        int fails = 0;
        ResourcesMgr.Load("Text/none", o => got = o, () => fails++);
        ResourcesMgr.LoadSprite("Atlas/none/x", o => got = o, () => fails++);
        Assert.Equal(2, fails);
    }

    [Fact]
    public void BundleLoadBringsEveryBundleOfTheDependencyChain()
    {
        using var env = new TestEnv();
        var ab = StartInBundleMode(env, ChainInfo);
        // A bundle is a zip whose entry names are the lower-cased asset paths, extension included,
        // under assets/resources/.
        Zip(ab + "ui.ab", ("assets/resources/ui/panel.txt", "panel"), ("assets/resources/ui/icon.png", Png(5, 5)));
        Zip(ab + "common.ab", ("assets/resources/common/base.txt", "base"));
        Zip(ab + "font.ab", ("assets/resources/font/f.txt", "font"));

        UnityEngine.Object got = null, withExt = null, sprite = null;
        AssetsBundleMgr.Load("UI/panel", o => got = o);
        // The path with its extension must resolve to the very same object as the path without it.
        AssetsBundleMgr.Load("UI/panel.txt", o => withExt = o);
        // In bundle mode ResourcesMgr.LoadSprite is expected to read the sprite from ui.ab as
        // well.
        ResourcesMgr.LoadSprite("UI/icon", o => sprite = o);

        Assert.Equal("panel", ((TextAsset)got).text);
        Assert.Same(got, withExt);
        Assert.Equal(5, ((Sprite)sprite).rect.width);
        // font.ab is reached only through common.ab's dependency, yet it must also be Loaded.
        foreach (var name in new[] { "ui.ab", "common.ab", "font.ab" })
            Assert.Equal(LoaderState.Loaded, AssetsBundleMgr.assetsBundleInfoPools[name].state);
    }

    [Fact]
    public void MissingBundleIsDownloadedAndEveryWaiterIsCalledBack()
    {
        using var env = new TestEnv();
        // dl.ab is listed in abInfo.txt but never written to AssetsBound, so loading it has to
        // fetch it from GamePath.DownLoadPath.
        var ab = StartInBundleMode(env, "[{\"name\":\"dl.ab\",\"tag\":\"t\",\"md5\":\"\",\"assetsPath\":[{\"path\":\"Cfg/data.json\"}]}]");
        var bundle = env.Root + "/served.ab";
        Zip(bundle, ("assets/resources/cfg/data.json", "{\"a\":1}"));
        // The bundle is built outside AssetsBound and reaches the program only over HTTP;
        // disposing the listener ends the serving thread.
        using var server = Serve(File.ReadAllBytes(bundle), out var url);
        GamePath.DownLoadPath = url;
        try
        {
            string first = null, second = null;
            AssetsBundleMgr.Load("Cfg/data", o => first = ((TextAsset)o).text);
            AssetsBundleMgr.Load("Cfg/data.json", o => second = ((TextAsset)o).text);
            // Both loads wait on the same bundle, which is still Loading after both calls return,
            // so the download completes asynchronously.
            Assert.Equal(LoaderState.Loading, AssetsBundleMgr.assetsBundleInfoPools["dl.ab"].state);
            // TestEnv.Run keeps the program running until both callbacks have fired.
            TestEnv.Run(() => first != null && second != null);

            Assert.Equal("{\"a\":1}", first);
            Assert.Equal(first, second);
            // The downloaded bytes are saved under AssetsBound unchanged.
            Assert.Equal(File.ReadAllBytes(bundle), File.ReadAllBytes(ab + "dl.ab"));
            // The waiting callbacks are removed from the bundle's queue once called.
            Assert.Empty(AssetsBundleMgr.assetsBundleInfoPools["dl.ab"].loadAction);
        }
        finally { GamePath.DownLoadPath = ""; }
    }

    [Fact]
    public void AssetsInBundleLookupKeepsEveryAssetFindable()
    {
        // Each line is tab-separated tag, bundle name, asset path and md5. UI/panel.txt and
        // UI/panel.png share the key UI/panel, which must yield panel.txt, while panel.png stays
        // findable by its full path; Cfg/LICENSE has no extension at all.
        var dic = AssetsInBundle.GetAssetsInBundle("ui\tui.ab\tUI/panel.txt\t1\nui\tui.ab\tUI/panel.png\t2\ncfg\tcfg.ab\tCfg/LICENSE\t3\n");
        Assert.Equal("UI/panel.txt", dic["UI/panel"].path);
        Assert.Equal("2", dic["UI/panel.png"].md5);
        Assert.Equal("cfg.ab", dic["Cfg/LICENSE"].abName);
    }

    [Fact]
    public void IdleBundlesAreAllReleasedAfterReleaseTime()
    {
        using var env = new TestEnv();
        var ab = StartInBundleMode(env, ChainInfo);
        Zip(ab + "ui.ab", ("assets/resources/ui/panel.txt", "panel"));
        Zip(ab + "common.ab", ("assets/resources/common/base.txt", "base"));
        Zip(ab + "font.ab", ("assets/resources/font/f.txt", "font"));
        // A 1 s releaseTime lets the 1.1 s sleep below pass it; the finally block sets it back to
        // 10.
        AssetsBundleMgr.releaseTime = 1;
        try
        {
            UnityEngine.Object got = null;
            AssetsBundleMgr.Load("UI/panel", o => got = o);
            var infos = AssetsBundleMgr.assetsBundleInfoPools.Values;
            // One host step after the load, every bundle of the chain is Loaded.
            Host.Step();
            Assert.All(infos, i => Assert.Equal(LoaderState.Loaded, i.state));

            // Once releaseTime has passed, a single step releases every idle bundle and drops its
            // AssetBundle reference.
            Thread.Sleep(1100);
            Host.Step();
            Assert.All(infos, i => Assert.Equal(LoaderState.Release, i.state));
            Assert.All(infos, i => Assert.True(i.ab == null));

            got = null;
            // A released bundle can be loaded again, and this load completes before the call
            // returns.
            AssetsBundleMgr.Load("UI/panel", o => got = o);
            Assert.Equal("panel", ((TextAsset)got).text);
        }
        finally { AssetsBundleMgr.releaseTime = 10; }
    }

    [Fact]
    public void PathNotInAbInfoReachesOnFail()
    {
        using var env = new TestEnv();
        var ab = StartInBundleMode(env, ChainInfo);
        Zip(ab + "ui.ab", ("assets/resources/ui/panel.txt", "panel"));

        bool failed = false, succeeded = false;
        // UI/nothing is absent from abInfo.txt, so the load must go to onFail, log a line
        // containing onFail:, and create no bundle entry.
        AssetsBundleMgr.Load("UI/nothing", o => succeeded = true, () => failed = true);
        Assert.True(failed);
        Assert.False(succeeded);
        Assert.True(env.Logged("onFail:"));
        Assert.Empty(AssetsBundleMgr.assetsBundleInfoPools);
    }

    [Fact]
    public void ConfigTablesAndLanguageReadTheShippedTable()
    {
        using var env = new TestEnv();
        GameInit.InitSetting = "{\"UseAssetBundle\":false}";
        var dir = env.Assets + "/Resources/Assets/";
        Directory.CreateDirectory(dir);
        // The entries read below (welcome, ok) come from the shipped language table copied from
        // the repository.
        File.Copy(TestEnv.RepoAssets + "/Resources/Assets/language.asset", dir + "language.asset");
        // keys holds the row ids, lineKeys the column names and each line's _data the values in
        // column order, so cards["1002"]["atk"] is the second value of the second line, "5".
        File.WriteAllText(dir + "cards.asset", "{\"type\":\"ConfigTable\",\"keys\":{\"keys\":[\"1001\",\"1002\"]},\"lineKeys\":{\"keys\":[\"name\",\"atk\"]}," +
            "\"lines\":[{\"_data\":[\"Sword\",\"10\"]},{\"_data\":[\"Shield\",\"5\"]}]}");

        ConfigTable cards = null;
        ConfigAssetsManager.GetConfig("cards", t => cards = (ConfigTable)t);
        Assert.Equal("5", cards["1002"]["atk"]);
        Assert.Equal("Sword", cards["1001"]["name"]);
        // An unknown row id yields null.
        Assert.Null(cards["1003"]);

        // A language table cached by an earlier test is dropped, so the one copied here is read.
        ConfigAssetsManager.GetConfig("language", UnityEngine.Object.DestroyImmediate);
        string got = null;
        // The extra argument fills the entry's placeholder, giving "Welcome, Ann!".
        Language.LangAsync("welcome", s => got = s, "Ann");
        Assert.Equal("Welcome, Ann!", got);
        Assert.Equal("OK", Language.Lang("ok"));
        // An id missing from the table comes back unchanged as its own text.
        Assert.Equal("no.such.id", Language.Lang("no.such.id"));
        // After Clear, Lang still finds the entry and formats its argument synchronously.
        Language.Clear();
        Assert.Equal("Welcome, Bo!", Language.Lang("welcome", "Bo"));

        // The object starts inactive so the private id can be set before UILanguage wakes; on
        // activation it writes the translation into the object's Text.
        var label = new GameObject("label");
        label.SetActive(false);
        var ui = label.AddComponent<UILanguage>();
        typeof(UILanguage).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ui, "ok");
        label.SetActive(true);
        Assert.Equal("OK", label.GetComponent<Text>().text);
    }

    [Fact]
    public void ShaderToolGreysAndTintsEveryImageWithASprite()
    {
        using var env = new TestEnv();
        var root = new GameObject("root");
        var sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        Image Child(string name, Sprite s, bool active)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform);
            go.SetActive(active);
            var img = go.AddComponent<Image>();
            img.sprite = s;
            return img;
        }
        var shown = Child("shown", sprite, true);
        var hidden = Child("hidden", sprite, false);
        var empty = Child("empty", null, true);
        var grey = new Color(0.5f, 0.5f, 0.5f, 1f);

        // Images with a sprite get the grey shader and color whether active or not, while the
        // image without a sprite keeps its own shader and white.
        ShaderTool.SetShader(root.transform, grey);

        Assert.Equal("Unlit/GrayColored", shown.material.shader.name);
        // Both sprite images end up sharing one material instance.
        Assert.Same(shown.material, hidden.material);
        Assert.Equal(grey, hidden.color);
        Assert.Equal(grey, shown.color);
        Assert.NotEqual("Unlit/GrayColored", empty.material.shader?.name);
        Assert.Equal(Color.white, empty.color);
    }

    [Fact]
    public void MaterialSpriteTextureFeedsTheSpriteToTheSharedMaterial()
    {
        using var env = new TestEnv();
        var go = new GameObject("quad");
        // With no sprite yet, adding the component puts the white texture and the full rect (0, 0,
        // 1, 1) on the shared material.
        var mat = new Material(Shader.Find("Sprites/Default"));
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
        var mst = go.AddComponent<MaterialSpriteTexture>();
        Assert.Same(Texture2D.whiteTexture, mat.GetTexture("_MainTex"));
        Assert.Equal(new Vector4(0, 0, 1, 1), mat.GetVector("_Rect"));

        var tex = new Texture2D(128, 64);
        mst.sprite = Sprite.Create(tex, new Rect(64, 0, 32, 32), new Vector2(0.5f, 0.5f));
        Assert.Same(tex, mat.GetTexture("_MainTex"));
        Assert.Same(Texture2D.whiteTexture, mat.GetTexture("_AlphaTex"));
        // The rect is in UV units of the texture: offset 64 / 128 = 0.5 and 0 / 64 = 0, size 32 /
        // 128 = 0.25 and 32 / 64 = 0.5; the sprite has no alpha texture, so _AlphaTex is white.
        Assert.Equal(new Vector4(0.5f, 0, 0.25f, 0.5f), mat.GetVector("_Rect"));
    }

    /// <summary>Starts the program as the Player does with UseAssetBundle true (not a first run, so no
    /// PreLoad.zip), gives AssetsBundleMgr the fresh state of a new process, writes abInfo.txt and returns
    /// the AssetsBound folder.</summary>
    static string StartInBundleMode(TestEnv env, string abInfo)
    {
        env.WriteSetting(("UseAssetBundle", true));
        env.CopyShippedLua(env.Assets + "/LuaScript");
        // localVersion is only needed during the start and is deleted right after, so it does not
        // carry into later tests.
        PlayerPrefs.SetString("localVersion", "1");
        // Start returns once the log shows the Lua preload finished.
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
        PlayerPrefs.DeleteKey("localVersion");
        // Clearing these private statics makes AssetsBundleMgr read the abInfo.txt written below
        // instead of a table kept from an earlier test.
        foreach (var f in new[] { "abInfo", "assetsBundleInfoPoolNames" })
            typeof(AssetsBundleMgr).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        var dir = GamePath.assetsPath + "AssetsBound/";
        Write(dir + "abInfo.txt", System.Text.Encoding.UTF8.GetBytes(abInfo));
        return dir;
    }

    /// <summary>
    /// Creates the parent folders first, since File.WriteAllBytes does not.
    /// </summary>
    static void Write(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }

    /// <summary>
    /// Encodes a blank w x h texture as PNG bytes.
    /// </summary>
    static byte[] Png(int w, int h) => new Texture2D(w, h).EncodeToPNG();

    /// <summary>
    /// Each entry is a name with either raw bytes or a string written as UTF-8.
    /// </summary>
    static void Zip(string path, params (string name, object data)[] entries)
    {
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var (name, data) in entries)
        {
            using var s = zip.CreateEntry(name).Open();
            var bytes = data as byte[] ?? System.Text.Encoding.UTF8.GetBytes((string)data);
            s.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>Serves body at any path on 127.0.0.1: HEAD gives Content-Length, GET honours "Range: bytes=from-to".</summary>
    static HttpListener Serve(byte[] body, out string url)
    {
        // Port 0 makes the OS pick a free port; the probe is stopped so HttpListener can bind that
        // port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var l = new HttpListener();
        l.Prefixes.Add(url);
        l.Start();
        // The background thread answers requests until the listener is closed, when GetContext
        // throws and the loop returns.
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); } catch (Exception) { return; }
                var r = c.Response;
                long from = 0, to = body.Length - 1;
                var range = c.Request.Headers["Range"];
                if (range != null)
                {
                    // Substring(6) drops "bytes=": "bytes=10-" serves from byte 10 to the end, and
                    // "bytes=10-19" serves 10 to 19, clamped to the last byte of body.
                    var p = range.Substring(6).Split('-');
                    from = long.Parse(p[0]);
                    if (p[1] != "") to = Math.Min(to, long.Parse(p[1]));
                    r.StatusCode = 206;
                }
                // A HEAD request gets only the length, with no body written.
                r.ContentLength64 = to - from + 1;
                try { if (c.Request.HttpMethod != "HEAD") r.OutputStream.Write(body, (int)from, (int)(to - from + 1)); r.Close(); } catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
        return l;
    }
}
