namespace FenvaDex.Union
{
    /// <summary>
    /// Unlike the feed listeners, OnExpressAdLoad takes a concrete List rather than an IList.
    /// </summary>
    public interface IExpressAdListener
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
        void OnExpressAdLoad(System.Collections.Generic.List<ExpressAd> ads);
    }
}
