// Stand-in for the ad SDK's (FenvaDex.Union) full-screen-video listener interfaces, with exactly
// the members that CSJ.FullScreenVideoAdListener and CSJ.FullScreenAdInteractionListener implement.
namespace FenvaDex.Union
{
    /// <summary>
    /// A full-screen-video load ends in OnError, or in OnFullScreenVideoAdLoad (then
    /// OnFullScreenVideoCached once the video is ready), or in OnExpressFullScreenVideoAdLoad.
    /// </summary>
    public interface IFullScreenVideoAdListener
    {
        /// <summary>
        /// 加载失败
        /// </summary>
        void OnError(int code, string message);

        /// <summary>
        /// 加载成功
        /// </summary>
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);

        /// <summary>
        /// 模板全屏视频加载成功
        /// </summary>
        void OnExpressFullScreenVideoAdLoad(ExpressFullScreenVideoAd ad);

        /// <summary>
        /// 视频缓存完成
        /// </summary>
        void OnFullScreenVideoCached();
    }

    /// <summary>
    /// Events of a full-screen video while it is on screen. Unlike the reward video there is no
    /// reward to verify, but the video can be skipped.
    /// </summary>
    public interface IFullScreenVideoAdInteractionListener
    {
        /// <summary>
        /// 广告展示
        /// </summary>
        void OnAdShow();

        /// <summary>
        /// 广告下方的条被点击
        /// </summary>
        void OnAdVideoBarClick();

        /// <summary>
        /// 广告关闭
        /// </summary>
        void OnAdClose();

        /// <summary>
        /// 视频播放完成
        /// </summary>
        void OnVideoComplete();

        /// <summary>
        /// 视频播放出错
        /// </summary>
        void OnVideoError();

        /// <summary>
        /// 视频被跳过
        /// </summary>
        void OnSkippedVideo();
    }
}
