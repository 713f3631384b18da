/*
 * Gets an AssetBundle from the local AssetsBound folder, downloading the file first when it is
 * absent. A local file is loaded synchronously, so its callbacks run before
 * LoadAssetBundleFromFile returns. A download ends in an asynchronous load, so those callbacks
 * arrive later.
 */
using UnityEngine;

public class AssetsBundleHelper
{
    /// <summary>
    /// 从网络下载AssetBundle
    /// </summary>
    /// <param name="name">AssetBundle名</param>
    /// <param name="endFun">下载完成的回调</param>
    private static void DownLoadFromWeb(string name,System.Action<AssetBundle> endFun, System.Action onFail=null)
    {
        // Saves the remote file under the same name in the local folder; progress is ignored and
        // no failure callback is given to Download, so onFail here fires only from the load step.
        GameWebRequest.Instance.Download(GamePath.DownLoadPath + "AssetsBound/" + name,
            AssetsBundleMgr.ASSETS_BOUND_PATH + name,
            (pro) =>
            {
            },
            () =>
            {
                AssetBundleCreateRequest abcr = AssetBundle.LoadFromFileAsync(AssetsBundleMgr.ASSETS_BOUND_PATH + name);
                abcr.completed += (ao) => {
                    if (ao.isDone)
                    {
                        // The bundle passed on is null when Unity could not load the file, so the
                        // success callback must check it.
                        endFun?.Invoke((ao as AssetBundleCreateRequest).assetBundle);
                    }
                    else
                    {
                        onFail?.Invoke();
                    }
                        
                };
            });
    }

    /// <summary>
    /// 加载本地AssetBundle
    /// </summary>
    /// <param name="name">AssetBundle名</param>
    /// <param name="onSucceed">加载成功的回调</param>
    /// <param name="onFail">加载失败的回调</param>
    public static void LoadAssetBundleFromFile(string name,System.Action<AssetBundle> onSucceed, System.Action onFail = null)
    {
        if (GameFile.ExistsFile(AssetsBundleMgr.ASSETS_BOUND_PATH + name))
        {
            AssetBundle ab = null;
            try
            {
                // LoadFromFile returns null on failure, handled by the else branch below.
                ab = AssetBundle.LoadFromFile(AssetsBundleMgr.ASSETS_BOUND_PATH + name);

                if (ab != null)
                {
                    onSucceed.Invoke(ab);
                }
                else
                {
                    if (onFail != null)
                        onFail.Invoke();
                }       
            }
            catch (System.Exception e)
            {
                // Failure is reported only when no bundle was obtained, so an exception thrown by
                // onSucceed itself is logged without also calling onFail.
                if (onFail != null && ab == null)
                    onFail.Invoke();
                GameDebug.LogError("e:" + e);
            }
        }
        else
        {
            try
            {
                // Only exceptions raised while starting the download are caught here; errors in
                // its later callbacks are not.
                DownLoadFromWeb(name, onSucceed, onFail);
            }
            catch (System.Exception e)
            {
                if (onFail != null)
                    onFail.Invoke();
                GameDebug.LogError("e:" + e);
            }

        }
    }
}
