using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// Unlike the banner listener, these callbacks take no type argument, and OnAdDismiss adds a
    /// close event.
    /// </summary>
    public interface IInteractionAdInteractionListener
    {
        /// <summary>
        /// 广告被点击
        /// </summary>
        void OnAdClicked();
        /// <summary>
        /// 广告展示
        /// </summary>
        void OnAdShow();
        /// <summary>
        /// 广告关闭
        /// </summary>
        void OnAdDismiss();
    }

    /// <summary>
    /// An interstitial load ends either in an error code with a message or in the loaded
    /// InteractionAd.
    /// </summary>
    public interface IInteractionAdListener
    {
        /// <summary>
        /// 加载失败
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        void OnError(int code, string message);

        /// <summary>
        /// 加载成功
        /// </summary>
        /// <param name="ad"></param>
        void OnInteractionAdLoad(InteractionAd ad);
    }
}
