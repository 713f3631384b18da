/*
 * Receives native ad load results as a Java list and stores its first element on the manager;
 * errors are only logged.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class NativeAdListener : INativeAdListener
    {
        private CSJADManager adManager;

        public NativeAdListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }
        public void OnError(int code, string message)
        {
            Debug.LogError("本机Ad错误: " + message);
        }

        public void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad)
        {
            // An empty list leaves both manager fields unchanged.
            if (list.Call<int>("size") > 0)
            {
                adManager.mBannerAd = list.Call<AndroidJavaObject>("get", 0);
                // The same list element is stored in both mBannerAd and mIntersititialAd.
                adManager.mIntersititialAd = list.Call<AndroidJavaObject>("get", 0);
            }
            Debug.Log("本机Ad加载时");
        }

    }
}
