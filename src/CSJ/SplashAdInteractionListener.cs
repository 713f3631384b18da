using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    /// <summary>
    /// Set on a loaded splash by SplashAdListener, with the same activity and splashAdManager.
    /// </summary>
    public class SplashAdInteractionListener : ISplashAdInteractionListener
    {
        private CSJADManager adManager;

        private AndroidJavaObject activity;
        private AndroidJavaObject splashAdManager;

        public SplashAdInteractionListener(CSJADManager adManager, AndroidJavaObject activity, AndroidJavaObject splashAdManager)
        {
            this.adManager = adManager;
            this.activity = activity;
            this.splashAdManager = splashAdManager;
        }

        public void OnAdClicked(int type)
        {
            Debug.Log("splash 点击 类型:" + type);
        }

        public void OnAdShow(int type)
        {
            Debug.Log("splash 展示 类型:" + type);
        }

        /// <summary>
        /// Skipping and the countdown running out both end the splash.
        /// </summary>
        public void OnAdSkip()
        {
            Debug.Log("splash 跳过");
            DismissSplash();
        }

        public void OnAdTimeOver()
        {
            Debug.Log("splash 倒计时结束");
            DismissSplash();
        }

        /// <summary>
        /// The stored ad is cleared first, like the other close handlers. Without a splashAdManager
        /// (one-argument SplashAdListener) nothing was put on screen, so there is nothing to dismiss.
        /// </summary>
        private void DismissSplash()
        {
            adManager.splashAd = null;
            if (splashAdManager != null)
            {
                splashAdManager.Call("dismissSplashAd", activity);
            }
        }
    }
}
