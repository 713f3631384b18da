// Stand-in for the ad SDK's (FenvaDex.Union) reward-video listener interfaces, with exactly the
// members that CSJ.RewardVideoAdListener and CSJ.RewardAdInteractionListener implement.
namespace FenvaDex.Union
{
    /// <summary>
    /// A reward-video load ends in OnError, or in OnRewardVideoAdLoad (then OnRewardVideoCached once
    /// the video is ready), or in OnExpressRewardVideoAdLoad for express slots.
    /// </summary>
    public interface IRewardVideoAdListener
    {
        /// <summary>
        /// 加载失败
        /// </summary>
        void OnError(int code, string message);

        /// <summary>
        /// 加载成功
        /// </summary>
        void OnRewardVideoAdLoad(RewardVideoAd ad);

        /// <summary>
        /// 模板激励视频加载成功
        /// </summary>
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);

        /// <summary>
        /// 视频缓存完成
        /// </summary>
        void OnRewardVideoCached();
    }

    /// <summary>
    /// Events of a reward video while it is on screen.
    /// </summary>
    public interface IRewardAdInteractionListener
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
        /// 奖励验证结果
        /// </summary>
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }
}
