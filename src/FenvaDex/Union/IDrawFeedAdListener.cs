namespace FenvaDex.Union
{
    /// <summary>
    /// A successful load delivers every draw-feed ad at once as one IList.
    /// </summary>
    public interface IDrawFeedAdListener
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
        void OnDrawFeedAdLoad(System.Collections.Generic.IList<DrawFeedAd> ads);
    }
}
