/*
 * Handles reward video load results. When an ad loads, this attaches interaction and download
 * listeners, stores the ad on the manager and calls ShowRewardAd at once, so a successful load
 * leads straight to showing. Load errors are serialized to JSON and passed to ErrorAction.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class RewardVideoAdListener : IRewardVideoAdListener
    {
        private CSJADManager adManager;

        public RewardVideoAdListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }

        /// <summary>
        /// The code and message are forwarded as one JSON string, not as separate arguments.
        /// </summary>
        public void OnError(int code, string message)
        {
            Debug.LogError("奖励错误: " + message);

            // For code 5 and message "timeout" this gives {"code":5,"message":"timeout"}.
            string json = LitJson.JsonMapper.ToJson(new { code, message });
            ActionManager.GetActionManager().OnErrorAction(json);
        }

        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {
            // Express reward ads are only logged; no listeners are attached and nothing is stored.
            Debug.Log("快速奖励视频广告加载");
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Debug.Log("奖励视频广告加载");
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(adManager));
            ad.SetDownloadListener(new AppDownloadListener(adManager));
            // Stored on the manager before ShowRewardAd is called.
            adManager.rewardAd = ad;
            adManager.ShowRewardAd();
        }

        public void OnRewardVideoCached()
        {
            Debug.Log("奖励视频缓存");
        }
    }
}
