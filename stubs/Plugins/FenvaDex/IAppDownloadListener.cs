// Stand-in for the ad SDK's (FenvaDex.Union) app-download listener, with exactly the members that
// CSJ.AppDownloadListener implements.
namespace FenvaDex.Union
{
    /// <summary>
    /// Progress of the app download that a download-type ad starts. Sizes are in bytes.
    /// </summary>
    public interface IAppDownloadListener
    {
        /// <summary>
        /// 未开始下载
        /// </summary>
        void OnIdle();

        /// <summary>
        /// 下载中
        /// </summary>
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);

        /// <summary>
        /// 下载暂停
        /// </summary>
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);

        /// <summary>
        /// 下载失败
        /// </summary>
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);

        /// <summary>
        /// 下载完成
        /// </summary>
        void OnDownloadFinished(long totalBytes, string fileName, string appName);

        /// <summary>
        /// 安装完成
        /// </summary>
        void OnInstalled(string fileName, string appName);
    }
}
