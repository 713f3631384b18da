namespace FenvaDex.Union
{
    /// <summary>
    /// Loaded feed ads arrive together in a single IList rather than one callback per ad.
    /// </summary>
    public interface IFeedAdListener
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
        /// <param name="ads"></param>
        void OnFeedAdLoad(System.Collections.Generic.IList<FeedAd> ads);
    }
}
