namespace FenvaDex.Union
{
    /// <summary>
    /// A successful load hands over a BUSplashAd; a failure reports a numeric code and message.
    /// </summary>
    public interface ISplashAdListener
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
        void OnSplashAdLoad(BUSplashAd ad);
    }
}
