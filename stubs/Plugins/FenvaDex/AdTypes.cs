// Stand-in for the ad SDK's (FenvaDex.Union) ad classes that the project only names as types (in
// listener signatures) and never calls a member on. NativeAd is the only one the stand-in loader
// hands out (with AdNative.DeliverAds set); the others are never made here.
namespace FenvaDex.Union
{
    public sealed class ExpressRewardVideoAd
    {
    }

    public sealed class ExpressFullScreenVideoAd
    {
    }

    public sealed class NativeAd
    {
    }

    public sealed class BannerAd
    {
    }

    public sealed class FeedAd
    {
    }

    public sealed class DrawFeedAd
    {
    }

    public sealed class ExpressAd
    {
    }

    public sealed class InteractionAd
    {
    }
}
