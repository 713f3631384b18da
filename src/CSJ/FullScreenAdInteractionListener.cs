/*
 * Passes full-screen video playback events to the shared ActionManager, logging each one first. On
 * close, the manager's fullScreenVideoAd reference is cleared before the close callback runs. The
 * reward ad listener uses the same ActionManager slots, so a handler cannot tell from the call
 * which ad type raised it.
 */
using FenvaDex.Union;
using UnityEngine;

namespace CSJ
{
    public class FullScreenAdInteractionListener : IFullScreenVideoAdInteractionListener
    {
        private CSJADManager adManager;

        public FullScreenAdInteractionListener(CSJADManager adManager)
        {
            this.adManager = adManager;
        }
        public void OnAdClose()
        {
            Debug.Log("全屏视频广告关闭");
            // Cleared before OnCloseAction, so the close handler already sees no stored
            // full-screen ad.
            adManager.fullScreenVideoAd = null;
            ActionManager.GetActionManager().OnCloseAction();
        }

        public void OnAdShow()
        {
            Debug.Log("全屏视频广告秀");
            ActionManager.GetActionManager().OnShowAction();
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("全屏视频广告栏点击");
            ActionManager.GetActionManager().OnVideoBarClickAction();
        }

        public void OnSkippedVideo()
        {
            Debug.Log("跳过视频的全屏视频广告");
            ActionManager.GetActionManager().OnSkippedVideoAction();
        }

        public void OnVideoComplete()
        {
            Debug.Log("完整屏幕视频广告");
            ActionManager.GetActionManager().OnVideoCompleteAction();
        }

        public void OnVideoError()
        {
            Debug.Log("关于视频错误的全屏视频广告");
            ActionManager.GetActionManager().OnVideoErrorAction();
        }
    }
}
