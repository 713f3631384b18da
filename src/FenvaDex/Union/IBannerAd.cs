namespace FenvaDex.Union
{
    /// <summary>
    /// Both callbacks take an int type argument, unlike the interaction-ad listener, whose
    /// callbacks take none.
    /// </summary>
    public interface IBannerAdInteractionListener
    {
        /// <summary>
        /// 广告被点击
        /// </summary>
        void OnAdClicked(int type);
        /// <summary>
        /// 广告展示
        /// </summary>
        void OnAdShow(int type);
    }

    /// <summary>
    /// A banner load ends in one of two calls: OnError with a code and message, or OnBannerAdLoad
    /// with the ad.
    /// </summary>
    public interface IBannerAdListener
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
        void OnBannerAdLoad(BannerAd ad);
    }
}
