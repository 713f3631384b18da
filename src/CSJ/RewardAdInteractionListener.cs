/*
 * Passes reward video playback events to the shared ActionManager after logging them. On close,
 * the manager's rewardAd is cleared before the close callback runs. Reward verification packs its
 * three values into one JSON object for VerifyAction, so a handler gets a single string argument.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private CSJADManager adManager;

        public RewardAdInteractionListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }

        public void OnAdShow()
        {
            Debug.Log("重新录制视频显示");
            // Uses the same ShowAction slot as the full-screen listener.
            ActionManager.GetActionManager().OnShowAction();
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("奖励视频广告条点击");
            ActionManager.GetActionManager().OnVideoBarClickAction();
        }

        public void OnAdClose()
        {
            Debug.Log("奖励视频结束");
            // Cleared before OnCloseAction, so the close handler sees no stored reward ad.
            adManager.rewardAd = null;
            ActionManager.GetActionManager().OnCloseAction();
        }

        public void OnVideoComplete()
        {
            Debug.Log("奖励视频广告完成");
            ActionManager.GetActionManager().OnVideoCompleteAction();
        }

        public void OnVideoError()
        {
            Debug.LogError("奖励视频广告错误");
            ActionManager.GetActionManager().OnVideoErrorAction();
        }

        /// <summary>
        /// For true, 10, "coin" the JSON is {"rewardVerify":true,"rewardAmount":10,"rewardName":"coin"}.
        /// </summary>
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("验证:" + rewardVerify + " 数量:" + rewardAmount + " 名称:" + rewardName);
            // LitJson takes the JSON keys from the anonymous object's property names, which come
            // from the parameter names.
            string json = LitJson.JsonMapper.ToJson(new { rewardVerify, rewardAmount, rewardName });
            ActionManager.GetActionManager().OnVerifyAction(json);
        }
    }
}
