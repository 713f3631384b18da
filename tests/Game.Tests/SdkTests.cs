/*
 * Exercises the SDK layer behind SDKManager: Init picks an implementation per platform name,
 * outgoing platform calls are recorded in AndroidJavaObject.calls and IOSNative.Calls, and replies
 * come back as {handler, args} JSON through the ReceiveMessage message on the SDKManager
 * GameObject. Handlers registered under one name run once, in registration order, and are then
 * removed, while Clear drops them all. The ad tests drive CSJADManager through ActionManager
 * callbacks, with AdNative.DeliverAds switching between no ad and a delivered one, and put that
 * static state back in finally blocks. The last tests click UI buttons and check what reaches Lua.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSJ;
using FenvaDex.Union;
using IOSPlugin;
using LitJson;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class SdkTests
{
    [Fact]
    public void InitPicksTheSdkPerPlatformAndTheInitReplyFillsDeviceInfo()
    {
        using var env = new TestEnv();
        // SDKManager keeps its sdk and handlers in static state, so each test clears it before
        // Init.
        SDKManager.Clear();
        // Init reads appID from GameInit.InitSetting and puts it into the JSON of the native Init
        // call.
        GameInit.InitSetting = "{\"appID\":\"app7\"}";
        // Linux gets the Android implementation, and as the loop's last entry it leaves the
        // Android Init call last in the recording.
        foreach (var (type, sdk) in new[] { ("Windows", typeof(InternalSDK)), ("WebPlayer", typeof(InternalSDK)), ("MacOS", typeof(InternalSDK)),
            ("IOS", typeof(CommonIOSSDK)), ("Android", typeof(CommonAndroidSDK)), ("Linux", typeof(CommonAndroidSDK)) })
        {
            SDKManager.Init(type);
            Assert.IsType(sdk, SDKManager.sdk);
        }
        // The Init call's first argument is a JSON string with both paths, the appID and the name
        // of the method replies are sent back to.
        var init = JsonMapper.ToObject((string)AndroidJavaObject.calls.Last().args[0]);
        Assert.Equal("com.plugin.sdk.SDKModule.Init", AndroidJavaObject.calls.Last().className + "." + AndroidJavaObject.calls.Last().methodName);
        Assert.Equal((GamePath.assetsPath, GamePath.cachePath, "app7", "ReceiveMessage"),
            ((string)init["assetsPath"], (string)init["cachePath"], (string)init["appID"], (string)init["functionName"]));
        var manager = GameObject.Find("SDKManager");
        Assert.NotNull(manager.GetComponent<SDKManager>());

        // The Init reply's args are parsed into GameInit.deviceInfo, and the Init handler is
        // removed once it has run.
        manager.SendMessage("ReceiveMessage", Reply("Init", "{\"deviceId\":\"dev-1\",\"userAgent\":\"UA/1\"}"));
        Assert.Equal("dev-1", (string)GameInit.deviceInfo["deviceId"]);
        Assert.Equal("UA/1", (string)GameInit.deviceInfo["userAgent"]);
        Assert.False(SDKManager.ExistHandler("Init"));
    }

    [Fact]
    public void HandlersChainRunOnceAndClear()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        GameInit.InitSetting = "{\"appID\":\"\"}";
        SDKManager.Init("Windows");
        var got = new List<string>();
        // Both handlers run for the first Pay reply, in registration order; the second reply finds
        // no handler and changes nothing.
        SDKManager.RegisterHandler("Pay", a => got.Add("1:" + a));
        SDKManager.RegisterHandler("Pay", a => got.Add("2:" + a));
        Assert.True(SDKManager.ExistHandler("Pay"));

        var manager = GameObject.Find("SDKManager");
        manager.SendMessage("ReceiveMessage", Reply("Pay", "{\"order\":5}"));
        manager.SendMessage("ReceiveMessage", Reply("Pay", "again"));
        Assert.Equal(new[] { "1:{\"order\":5}", "2:{\"order\":5}" }, got);
        Assert.False(SDKManager.ExistHandler("Pay"));

        SDKManager.RegisterHandler("Login", a => got.Add(a));
        // Clear drops the Login handler, so the NotifyHandler after it reaches nothing and got
        // keeps its two entries.
        SDKManager.Clear();
        SDKManager.NotifyHandler("Login", "x");
        Assert.False(SDKManager.ExistHandler("Login"));
        Assert.Equal(2, got.Count);
    }

    [Fact]
    public void AReplyForAHandlerNobodyRegisteredChangesNothing()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        GameInit.InitSetting = "{\"appID\":\"\"}";
        SDKManager.Init("Android");
        string login = null;
        // On Android, Login registers a Login handler and waits for a reply instead of answering
        // at once.
        SDKManager.sdk.Login("wx", a => login = a);
        var before = GameInit.deviceInfo.ToJson();

        // A reply naming an unregistered handler is ignored: the waiting Login and Init handlers
        // stay, deviceInfo is unchanged and nothing logs an exception.
        GameObject.Find("SDKManager").SendMessage("ReceiveMessage", Reply("Nobody", "{\"deviceId\":\"x\"}"));
        Assert.Null(login);
        Assert.True(SDKManager.ExistHandler("Login") && SDKManager.ExistHandler("Init"));
        Assert.False(SDKManager.ExistHandler("Nobody"));
        Assert.Equal(before, GameInit.deviceInfo.ToJson());
        Assert.False(env.Logged("Exception"));
    }

    [Fact]
    public void InternalSdkAnswersOnTheDesktopAndNeverPays()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        GameInit.InitSetting = "{\"appID\":\"\"}";
        SDKManager.Init("Windows");
        var sdk = SDKManager.sdk;
        var got = new List<string>();
        Action<string> cb = a => got.Add(a);

        // InternalSDK goes through the engine clipboard for both Copy and Paste.
        sdk.Copy("copied text");
        Assert.Equal("copied text", GUIUtility.systemCopyBuffer);
        GUIUtility.systemCopyBuffer = "from clipboard";
        Assert.Equal("from clipboard", sdk.Paste());
        Assert.Equal(100, sdk.GetBatteryState());
        sdk.Login("wx", cb);
        sdk.Pay("wx", "order1", "info", cb);
        sdk.ReplacementOrder("wx", cb);
        sdk.Share(true, "t", "d", "http://x", "p.jpg", cb);
        sdk.ShareUI("bt", cb);
        sdk.WatchAds("ad", "info", cb, cb);
        sdk.GetIsAdult(cb);
        sdk.StartLocation(cb);
        sdk.StopLocation();
        sdk.OpenGPS();
        // The answers follow the call order above: Login, Pay, ReplacementOrder, Share, ShareUI,
        // then WatchAds fires both of its callbacks, one false and one true, then GetIsAdult and
        // StartLocation; OpenGPS takes no callback.
        Assert.Equal(new[] { "{\"result\":false,\"token\":\"\"}", "", "[]", "{\"result\":false}", "{\"result\":false}",
            "{\"result\":false}", "{\"result\":true}", "", "" }, got);
        // Pay answered at once with an empty string, so no Pay handler is left waiting for a
        // reply.
        Assert.False(SDKManager.ExistHandler("Pay"));
        // systemCopyBuffer is static, so it is emptied for the tests that follow.
        GUIUtility.systemCopyBuffer = "";
    }

    [Fact]
    public void AndroidSdkCallsSdkModuleAndAReplyReachesTheCallback()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        GameInit.InitSetting = "{\"appID\":\"\"}";
        // The recording keeps growing across tests, so only the calls made from this index on are
        // checked.
        int from = AndroidJavaObject.calls.Count;
        SDKManager.Init("Android");
        var sdk = SDKManager.sdk;
        string paid = null;
        // On Android, Pay only forwards to the native module, and paid stays null until a Pay
        // reply arrives.
        sdk.Pay("wx", "order1", "info", a => paid = a);
        // GetBatteryState and Paste give 0 and null from the native calls in this environment.
        Assert.Equal(0, sdk.GetBatteryState());
        Assert.Null(sdk.Paste());
        sdk.Share(false, "t", "d", "u", "p", a => { });
        sdk.OpenGPS();

        var calls = AndroidJavaObject.calls.Skip(from).ToList();
        Assert.All(calls, c => Assert.True(c.isStatic && c.className == "com.plugin.sdk.SDKModule"));
        // Init's JSON argument is left out of the string; the other calls show their arguments,
        // which is why the bool prints as False.
        Assert.Equal("Init,Pay(wx,order1,info),GetBatteryState,Paste,Share(False,t,d,u,p),OpenGPS",
            string.Join(",", calls.Select(c => c.methodName + (c.methodName == "Init" || c.args.Length == 0 ? "" : "(" + string.Join(",", c.args) + ")"))));
        Assert.Null(paid);
        GameObject.Find("SDKManager").SendMessage("ReceiveMessage", Reply("Pay", "{\"result\":true}"));
        Assert.Equal("{\"result\":true}", paid);
    }

    [Fact]
    public void IosSdkCallsReachTheNativeSideByName()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        GameInit.InitSetting = "{\"appID\":\"\"}";
        // Cleared under a lock on the list so that Init becomes its first entry.
        lock (IOSNative.Calls) IOSNative.Calls.Clear();
        SDKManager.Init("IOS");
        var sdk = SDKManager.sdk;
        string login = null;
        Action<string> none = a => { };
        sdk.Login("apple", a => login = a);
        sdk.Pay("iap", "o1", "i", none);
        sdk.ReplacementOrder("iap", none);
        sdk.Logout();
        sdk.Exit();
        sdk.Quit();
        sdk.Copy("c");
        Assert.Equal("", sdk.Paste());
        Assert.Equal(0, sdk.GetBatteryState());
        sdk.Share(true, "t", "d", "u", "p", none);
        sdk.ShareUI("bt", none);
        sdk.GetIsAdult(none);
        sdk.StartLocation(none);
        sdk.StopLocation();
        sdk.OpenGPS();

        // Pay and Share print their arguments separated by comma and space, and ShareUI reaches
        // the native side under the name ShowShareUI.
        Assert.Equal("Init,Login(apple),Pay(iap, o1, i),ReplacementOrder(iap),Logout(),Exit(),Quit(),Copy(c),Paste(),GetBatteryState()," +
            "Share(True, t, d, u, p),ShowShareUI(bt),GetIsAdult(),StartLocation(),StopLocation(),OpenGPS()",
            string.Join(",", IOSNative.Calls.Select(c => c.Name == "Init" ? c.Name : c.ToString())));
        // The native Init carries the same assetsPath in its JSON as on Android.
        Assert.Equal(GamePath.assetsPath, (string)JsonMapper.ToObject((string)IOSNative.Calls[0].Args[0])["assetsPath"]);
        GameObject.Find("SDKManager").SendMessage("ReceiveMessage", Reply("Login", "{\"token\":\"t1\"}"));
        Assert.Equal("{\"token\":\"t1\"}", login);
    }

    [Fact]
    public void RewardAdAnswersNoAdThenLoadsShowsVerifiesAndCloses()
    {
        using var env = new TestEnv();
        // ActionManager is one shared instance, so InitADAction resets its callbacks here and
        // again in finally.
        var actions = ActionManager.GetActionManager();
        actions.InitADAction();
        var got = new List<string>();
        actions.SetErrorAction(j => got.Add("error " + j));
        actions.SetShowAction(() => got.Add("show"));
        actions.SetVideoCompleteAction(() => got.Add("complete"));
        actions.SetVerifyAction(j => got.Add("verify " + j));
        var manager = new GameObject("ads").AddComponent<CSJADManager>();
        try
        {
            // Without delivered ads the load leaves rewardAd null and reports a code -1 "no ad"
            // JSON through the error action.
            manager.LoadRewardAd("945");
            Assert.Null(manager.rewardAd);
            Assert.Equal("error {\"code\":-1,\"message\":\"no ad\"}", got.Single());

            AdNative.DeliverAds = true;
            manager.LoadRewardAd("945");
            var ad = manager.rewardAd;
            Assert.NotNull(ad);
            // A loaded reward ad gets an AppDownloadListener as its download listener.
            Assert.IsType<AppDownloadListener>(ad.DownloadListener);
            ad.CompleteVideo();
            ad.VerifyReward(true, 10, "coin");
            // Set just before Close so the callback can record that rewardAd is already null when
            // it runs.
            actions.SetCloseAction(() => got.Add("close " + (manager.rewardAd == null)));
            ad.Close();
            // After the earlier error, the delivered load fires show before any Show call, then
            // the completion, the verification as JSON of the three VerifyReward arguments, and
            // the close, in call order.
            Assert.Equal(new[] { "show", "complete", "verify {\"rewardVerify\":true,\"rewardAmount\":10,\"rewardName\":\"coin\"}", "close True" }, got.Skip(1));
            // With rewardAd cleared by Close, showing logs the load-first message instead.
            manager.ShowRewardAd();
            Assert.True(env.Logged("请先加载激励视频广告"));
        }
        finally { AdNative.DeliverAds = false; actions.InitADAction(); }
    }

    [Fact]
    public void FullScreenSplashAndNativeListenersStoreTheirAds()
    {
        using var env = new TestEnv();
        var actions = ActionManager.GetActionManager();
        actions.InitADAction();
        var got = new List<string>();
        actions.SetShowAction(() => got.Add("show"));
        actions.SetSkippedVideoAction(() => got.Add("skip"));
        actions.SetCloseAction(() => got.Add("close"));
        var manager = new GameObject("ads").AddComponent<CSJADManager>();
        var activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
        var splashManager = new AndroidJavaObject("com.plugin.SplashAdManager");
        // Only the Android calls made after the ad setup objects are compared.
        int from = AndroidJavaObject.calls.Count;
        try
        {
            // With no ad delivered, the full-screen slot stays null.
            manager.LoadFullScreenVideoAd("946");
            Assert.Null(manager.fullScreenVideoAd);
            AdNative.DeliverAds = true;
            // The splash interaction type is set before loading and reset to 0 in finally.
            AdNative.SplashInteractionType = 4;

            manager.LoadFullScreenVideoAd("946");
            manager.ShowFullScreenVideoAd();
            manager.fullScreenVideoAd.SkipVideo();
            manager.fullScreenVideoAd.Close();
            // Close clears the stored full-screen ad, after show, skip and close fired in that
            // order.
            Assert.Null(manager.fullScreenVideoAd);
            Assert.Equal(new[] { "show", "skip", "close" }, got);

            // The splash is shown and dismissed through splashManager, recorded as showSplashAd
            // and dismissSplashAd, and Skip clears manager.splashAd.
            manager.LoadSplashAd("947", activity, splashManager);
            var splash = manager.splashAd;
            Assert.IsType<AppDownloadListener>(splash.DownloadListener);
            splash.Show();
            splash.Skip();
            Assert.Null(manager.splashAd);

            // A native ad load creates a Java object and an ArrayList, reads its size and gets two
            // entries; the same ad is then stored as both banner and interstitial.
            manager.LoadNativeAd("948");
            var calls = AndroidJavaObject.calls.Skip(from).Select(c => c.className + "#" + c.methodName).ToList();
            Assert.Equal(new[] { "com.plugin.SplashAdManager#showSplashAd", "com.plugin.SplashAdManager#dismissSplashAd",
                "java.lang.Object#<init>", "java.util.ArrayList#<init>", "java.util.ArrayList#size", "java.util.ArrayList#get", "java.util.ArrayList#get" }, calls);
            Assert.NotNull(manager.mBannerAd);
            Assert.Same(manager.mBannerAd, manager.mIntersititialAd);
        }
        finally { AdNative.DeliverAds = false; AdNative.SplashInteractionType = 0; actions.InitADAction(); }
    }

    [Fact]
    public void ScreenShareClickSavesAJpegAndSharesItsPath()
    {
        using var env = new TestEnv();
        SDKManager.Clear();
        // Starts the game with Lua so ShareData can be defined and called back.
        StartLua(env);
        // ShareCallBack stores its two arguments joined by a comma, which the test polls for.
        LuaSvr.mainState.doString("ShareData = {} function ShareData.ShareCallBack(a, b) ShareData.got = a .. ',' .. b end");
        new GameObject("test").AddComponent<SDKTest>();
        var button = new GameObject("share");
        button.AddComponent<ScreenShareWXBtn>();
        // After one frame the button and SDKTest have started and the SDK is the InternalSDK.
        Host.Step();
        Assert.IsType<InternalSDK>(SDKManager.sdk);

        ExecuteEvents.Execute(button, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        // Capture and share finish over later frames, so frames run, at most 30, until
        // ShareData.got is set.
        TestEnv.Run(() => LuaSvr.mainState.doString("return ShareData.got") != null, 30);
        string path = GamePath.assetsPath + "lastss.jpg";
        Assert.Equal("3,-1", LuaSvr.mainState.doString("return ShareData.got"));
        var bytes = File.ReadAllBytes(path);
        // The saved file begins with the JPEG marker bytes and decodes to a texture the size of
        // the screen.
        Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, bytes.Take(3));
        var tex = new Texture2D(2, 2);
        Assert.True(tex.LoadImage(bytes));
        Assert.Equal((Screen.width, Screen.height), (tex.width, tex.height));
        // The share log names ShowShareUI and the saved path.
        Assert.True(env.Logged("SDK Name:  ShowShareUI\n" + path));
    }

    [Fact]
    public void JumpBtnClickCallsLuaGoToWithItsParms()
    {
        using var env = new TestEnv();
        StartLua(env);
        LuaSvr.mainState.doString("JumpTo = {} function JumpTo.GoTo(...) JumpTo.got = table.concat({...}, '|') end");
        var go = new GameObject("jump");
        // Each entry of parms reaches JumpTo.GoTo as its own argument, which the Lua joins with
        // '|'.
        go.AddComponent<JumpBtn>().parms = new[] { "shop", "7" };
        Host.Step();

        ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
        Assert.Equal("shop|7", LuaSvr.mainState.doString("return JumpTo.got"));
    }

    /// <summary>
    /// Builds the JSON that ReceiveMessage expects: handler names the registered callback, and args
    /// is passed to it as a string.
    /// </summary>
    static string Reply(string handler, string args)
    {
        var j = new JsonData();
        j["handler"] = handler;
        j["args"] = args;
        return j.ToJson();
    }

    /// <summary>
    /// Folder mode: the shipped setting stays as it is and the scripts go under Assets/LuaScript.
    /// </summary>
    static void StartLua(TestEnv env)
    {
        env.WriteSetting();
        env.CopyShippedLua(env.Assets + "/LuaScript");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
    }
}
