/*
 * Loads assets out of AssetBundles together with their dependencies and unloads bundles that sit
 * idle. The first read of AbInfo loads abInfo.txt, creates the pool and registers Update for late
 * update, so that getter must run before the pool is used. Load resolves the path and gathers
 * bundle names over all dependencies. It then loads them through LoadAssetBundles and reads the
 * asset from the bundle that holds it. Update scans loaded bundles in slices across frames and
 * unloads those idle long enough.
 */
using System.Collections.Generic;
using SLua;
using UnityEngine;

[CustomLuaClassAttribute]
public class AssetsBundleMgr
{
    private static ABInfo AbInfo
    {
        get
        {
            if (abInfo == null)
            {
                // startTime marks startup; Update compares time elapsed since then against
                // refTimes * releaseLimit.
                startTime = GameTime.GetLocalMilliseconds();
                ASSETS_BOUND_PATH = GamePath.assetsPath + "AssetsBound/";
                abInfo = new ABInfo(System.IO.File.ReadAllText(ASSETS_BOUND_PATH + "abInfo.txt"));
                assetsBundleInfoPools = new Dictionary<string, AssetsBundleInfo>();
                MonoBehaviourMessages.AddLateUpdate(GameInit.Instance, Update);
            }
            return abInfo;
        }
    }
    static ABInfo abInfo;
    public static Dictionary<string, AssetsBundleInfo> assetsBundleInfoPools;

    public static string ASSETS_BOUND_PATH = GamePath.assetsPath + "AssetsBound/";

    /// <summary>
    /// Seconds a bundle must sit unused before Update considers it.
    /// </summary>
    public static int releaseTime = 10;
    /// <summary>
    /// Seconds of lifetime each counted use earns a bundle before it may be unloaded.
    /// </summary>
    public static int releaseLimit = 180;
    /// <summary>
    /// Minimum seconds between two uses that both count toward refTimes.
    /// </summary>
    public static int recordGap = 2;

    static long startTime;
    /// <summary>
    /// 加载AssetBundle
    /// </summary>
    /// <param name="names">依赖的AssetBundle</param>
    /// <param name="action">加载完成后的回调</param>
    private static void LoadAssetBundles(string[] names, System.Action<bool> action)
    {
        // names must be non-empty: indexing the last element throws on an empty array, and with no
        // names Cheack never runs so action never fires.
        GameDebug.Log("------LoadAssetBundles----------" + names[names.Length - 1]);
        int count = 0;
        long now = GameTime.GetLocalMilliseconds();
        bool loadError = false;
        // Counts finished bundles and calls action once, after names.Length reports, with true
        // only if none failed; e.g. 3 names with one failure gives action(false) on the third
        // report.
        System.Action<bool> Cheack = (b) =>
        {
            count++;
            if (!b)
                loadError = true;
            if (count == names.Length)
                action.Invoke(!loadError);
        };
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i];

            if (!assetsBundleInfoPools.ContainsKey(name))
            {
                // A new record starts at refTimes 1 with lastUseTime now, so the gap check below
                // does not count its first use twice.
                assetsBundleInfoPools[name] = new AssetsBundleInfo(1, now, name);
            }
            var info = assetsBundleInfoPools[name];

            // Uses inside one recordGap window count once; lastUseTime moves only when a use is
            // counted, so idle time in Update is measured from the last counted use.
            if (now - info.lastUseTime > recordGap*1000)
            {
                info.refTimes++;
                info.lastUseTime = GameTime.GetLocalMilliseconds();
            }

            if (info.state == LoaderState.Loaded)
            {
                Cheack(true);
            }
            else if (info.state == LoaderState.Loading)
            {
                // Another request is already loading this bundle; this one completes when that
                // load drains loadAction.
                info.loadAction.Add(Cheack);
            }
            else if (info.state == LoaderState.None || info.state == LoaderState.Release)
            {
                // Marking Loading before the load starts makes requests arriving during a download
                // queue instead of loading twice; Release is reloaded because Unload dropped the
                // bundle.
                info.state = LoaderState.Loading;
                AssetsBundleHelper.LoadAssetBundleFromFile(info.abName,
                     (ab) =>
                     {
                         if (ab != null)
                         {
                             info.ab = ab;
                             info.state = LoaderState.Loaded;
                             // Queued callbacks run before this request's own Cheack; on failure
                             // the state returns to None so a later request retries.
                             foreach (var ba in info.loadAction)
                             {
                                 ba?.Invoke(true);
                             }
                             info.loadAction.Clear();
                             Cheack(true);
                         }
                         else
                         {
                             info.ab = null;
                             info.state = LoaderState.None;
                             foreach (var ba in info.loadAction)
                             {
                                 ba?.Invoke(false);
                             }
                             info.loadAction.Clear();
                             Cheack(false);
                         }
                     }, () =>
                     {
                         info.ab = null;
                         info.state = LoaderState.None;
                         foreach (var ba in info.loadAction)
                         {
                             ba?.Invoke(false);
                         }
                         info.loadAction.Clear();

                         Cheack(false);
                     });
            }
        }
    }

    public static void Load(string path, ResourcesMgr.OnLoadSucceed onSucceed, System.Action onFail = null, System.Type eType = null)
    {
        GameDebug.LogWarning("path:"+path);
        // Reading AbInfo here initialises the pool before LoadAssetBundles touches it.
        path = AbInfo.NormPath(path);
        if (path != "")
        {
            string[] names = AbInfo.GetAllABName(path);
            if (names.Length>0)
            {
                LoadAssetBundles(names, (b) =>
                {
                    if (b)
                    {
                        // The asset is read only from its own bundle; dependency bundles just need
                        // to be loaded.
                        string name = AbInfo.GetABName(path);
                        if (assetsBundleInfoPools[name].state == LoaderState.Loaded)
                        {
                            AssetBundle ab = assetsBundleInfoPools[name].ab;
                            UnityEngine.Object obj;
                            if (eType != null)
                            {
                                // Asset name is "assets/resources/" plus the lowercased resolved
                                // path, e.g. "tables_client/cardinfo.txt" becomes
                                // "assets/resources/tables_client/cardinfo.txt".
                                obj = ab.LoadAsset("assets/resources/" + path.ToLower(), eType);
                            }
                            else
                            {
                                obj = ab.LoadAsset("assets/resources/" + path.ToLower());
                            }
                            GameDebug.LogWarning("onSucceed:" + path);
                            onSucceed?.Invoke(obj);
                        }
                        else
                        {
                            GameDebug.LogWarning("onFail:" + path);
                            onFail?.Invoke();
                        }
                    }
                    else
                    {
                        GameDebug.LogWarning("onFail:" + path);
                        onFail?.Invoke();
                    }
                });              
            }
            else
            {
                GameDebug.LogWarning("onFail:" + path);
                onFail?.Invoke();
            }
           
        }
        else
        {
            GameDebug.LogWarning("onFail:" + path);
            onFail?.Invoke();
        }
    }

    static List<string> assetsBundleInfoPoolNames;
    static int _index;
    /// <summary>
    /// Each pass snapshots the names of loaded bundles, then checks up to 50 per frame from _index;
    /// when the snapshot is used up it is dropped so the next frame takes a new one.
    /// </summary>
    public static void Update()
    {
        if (assetsBundleInfoPoolNames == null)
        {
            assetsBundleInfoPoolNames = new List<string>();
            foreach (var kv in assetsBundleInfoPools)
            {
                if (kv.Value.state == LoaderState.Loaded)
                {
                    assetsBundleInfoPoolNames.Add(kv.Key);
                }
            }
            _index = 0;
        }

        long now = GameTime.GetLocalMilliseconds();

        for (int i = 0; i < 50; i++)
        {
            if (_index >= assetsBundleInfoPoolNames.Count)
            {
                assetsBundleInfoPoolNames = null;
                break;
            }
            string k = assetsBundleInfoPoolNames[_index];

            // Bundles loaded after the snapshot wait for the next pass; pool entries are never
            // removed, so the key still exists.
            var value = assetsBundleInfoPools[k];
            if (now - value.lastUseTime > releaseTime*1000)
            {
                // Idle longer than releaseTime seconds, and either used once or past its earned
                // lifetime; with refTimes 3 and releaseLimit 180 that is 540 seconds after
                // startup.
                if (value.refTimes == 1 || (now - startTime > value.refTimes * releaseLimit*1000))
                {
                    if (value.state == LoaderState.Loaded && value.ab != null)
                    {
                        // Unload(false) frees the bundle but keeps assets already loaded from it;
                        // the Release state makes the next request reload it.
                        value.ab.Unload(false);
                        value.state = LoaderState.Release;
                        // With the loop's own increment an unload uses 11 of the 50 slots, so at
                        // most 5 bundles unload per frame.
                        i += 10;
                    }
                    else
                    {
                        value.state = LoaderState.None;
                    }
                }
            }
            _index++;
        }
    }
}
