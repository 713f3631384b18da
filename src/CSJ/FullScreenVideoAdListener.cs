/*
 * Handles load results for full-screen video ads. A loaded ad gets interaction and download
 * listeners bound to the same CSJADManager and is then stored there. Errors are only logged.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class FullScreenVideoAdListener : IFullScreenVideoAdListener
    {
        private CSJADManager adManager;

        public FullScreenVideoAdListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }
        /// <summary>
        /// Unlike the reward listener, this does not forward the error to ErrorAction.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("全屏显示错误: " + message);
        }

        public void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad)
        {
        }

        public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
        {
            Debug.Log("全屏加载");
            ad.SetFullScreenVideoAdInteractionListener(new FullScreenAdInteractionListener(adManager));
            ad.SetDownloadListener(new AppDownloadListener(adManager));
            // Stored but not shown here; FullScreenAdInteractionListener sets this back to null on
            // close.
            adManager.fullScreenVideoAd = ad;
        }

        public void OnFullScreenVideoCached()
        {
            Debug.Log("全屏视频缓存");
        }
    }
}
