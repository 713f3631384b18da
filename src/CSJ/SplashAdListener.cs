/*
 * Handles splash ad load results. A non-null ad is stored on the manager and given an interaction
 * listener that carries the activity and the Java splash manager. It also gets a download listener
 * when its interaction type equals INTERACTION_TYPE_DOWNLOAD. The ad is shown through the Java
 * showSplashAd call only when the three-argument constructor supplied a non-null activity and
 * splash manager. With the one-argument constructor, the ad is stored but not shown here.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class SplashAdListener : ISplashAdListener
    {
        private CSJADManager adManager;

        private AndroidJavaObject activity;
        private AndroidJavaObject splashAdManager;
        private const int INTERACTION_TYPE_DOWNLOAD = 4;

        public SplashAdListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }

        public SplashAdListener(CSJADManager adManager, AndroidJavaObject activity, AndroidJavaObject splashAdManager)
        {
            this.adManager = adManager;
            this.activity = activity;
            this.splashAdManager = splashAdManager;
        }


        public void OnError(int code, string message)
        {
            // Errors are only logged, not forwarded to ActionManager.
            Debug.Log("splash 加载错误:" + code + ":" + message);
        }

        public void OnSplashAdLoad(BUSplashAd ad)
        {
            if (ad != null)
            {
                adManager.splashAd = ad;
                Debug.Log("splash load Onsucc:");
                // When the one-argument constructor was used, activity and splashAdManager passed
                // here are null.
                ad.SetSplashInteractionListener(new SplashAdInteractionListener(adManager, activity, splashAdManager));
                if (ad.GetInteractionType() == INTERACTION_TYPE_DOWNLOAD)
                {
                    Debug.Log("splash is download type ");
                    ad.SetDownloadListener(new AppDownloadListener(adManager));
                }
            }

            // A null ad skips both the storing above and this show call.
            if (ad != null && splashAdManager != null && activity != null)
            {
                splashAdManager.Call("showSplashAd", activity, ad.getCurrentSplshAd());
            }
        }
    }
}
