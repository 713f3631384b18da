// Stand-in for the ad SDK's (FenvaDex.Union) splash interaction listener, with exactly the members
// that CSJ.SplashAdInteractionListener implements.
namespace FenvaDex.Union
{
    /// <summary>
    /// Like the banner listener, click and show carry the ad's interaction type. A splash ends
    /// either by the user skipping it or by its countdown running out.
    /// </summary>
    public interface ISplashAdInteractionListener
    {
        /// <summary>
        /// 广告被点击
        /// </summary>
        void OnAdClicked(int type);

        /// <summary>
        /// 广告展示
        /// </summary>
        void OnAdShow(int type);

        /// <summary>
        /// 广告被跳过
        /// </summary>
        void OnAdSkip();

        /// <summary>
        /// 倒计时结束
        /// </summary>
        void OnAdTimeOver();
    }
}
