namespace FenvaDex.Union
{
    /// <summary>
    /// Each member has an explicit value, so reordering or inserting members does not change any
    /// existing number.
    /// </summary>
    public enum AdSlotType
    {
        Banner = 0, //Banner广告
        InteractionAd = 1, //插屏广告
        Splash = 2, //开屏广告
        CachedSplash = 3,
        Feed = 4, //信息流广告。
        RewardVideo = 5, //激励视频广告
        FullScreenVideo = 6, //全屏视频广告
        DrawFeed = 7, //竖版(横版)视频广告
    }

    /// <summary>
    /// The rit orientation type.
    /// </summary>
    public enum AdOrientation
    {
        /// <summary>
        ///  Vertical orientation.
        /// </summary>
        Vertical = 0,
        /// <summary>
        /// Horizontal orientation.
        /// </summary>
        Horizontal
    }
}
