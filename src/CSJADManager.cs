using CSJ;
using FenvaDex.Union;
using UnityEngine;

/// <summary>
/// Loads the CSJ ads through AdNative with the listeners in CSJ. The listeners store what loads
/// back in the fields here and clear them again when the ad closes.
/// </summary>
public class CSJADManager : MonoBehaviour
{
    public FullScreenVideoAd fullScreenVideoAd;
    public RewardVideoAd rewardAd;
    public BUSplashAd splashAd;
    public AndroidJavaObject mBannerAd;
    public AndroidJavaObject mIntersititialAd;

    private AdNative adNative;

    /// <summary>
    /// Created on first use, so loading works whether or not Awake has run yet.
    /// </summary>
    private AdNative AdNative
    {
        get
        {
            if (adNative == null)
            {
                adNative = new AdNative();
            }
            return adNative;
        }
    }

    private AdSlot GetAdSlot(string codeId)
    {
        return new AdSlot.Builder().SetCodeId(codeId).Build();
    }

    /// <summary>
    /// An older reward ad still stored is disposed first. RewardVideoAdListener shows the new ad
    /// as soon as it loads.
    /// </summary>
    public void LoadRewardAd(string codeId)
    {
        if (rewardAd != null)
        {
            rewardAd.Dispose();
            rewardAd = null;
        }
        AdNative.LoadRewardVideoAd(GetAdSlot(codeId), new RewardVideoAdListener(this));
    }

    /// <summary>
    /// Shows the stored reward ad; its interaction and download listeners were attached on load.
    /// </summary>
    public void ShowRewardAd()
    {
        if (rewardAd == null)
        {
            Debug.LogError("请先加载激励视频广告");
            return;
        }
        rewardAd.ShowRewardVideoAd();
    }

    public void LoadFullScreenVideoAd(string codeId)
    {
        if (fullScreenVideoAd != null)
        {
            fullScreenVideoAd.Dispose();
            fullScreenVideoAd = null;
        }
        AdNative.LoadFullScreenVideoAd(GetAdSlot(codeId), new FullScreenVideoAdListener(this));
    }

    public void ShowFullScreenVideoAd()
    {
        if (fullScreenVideoAd == null)
        {
            Debug.LogError("请先加载全屏视频广告");
            return;
        }
        fullScreenVideoAd.ShowFullScreenVideoAd();
    }

    /// <summary>
    /// With activity and splashAdManager (Java objects) the loaded splash is shown and later
    /// dismissed through splashAdManager; with nulls it is only stored in splashAd.
    /// </summary>
    public void LoadSplashAd(string codeId, AndroidJavaObject activity, AndroidJavaObject splashAdManager)
    {
        if (splashAd != null)
        {
            splashAd.Dispose();
            splashAd = null;
        }
        AdNative.LoadSplashAd(GetAdSlot(codeId), new SplashAdListener(this, activity, splashAdManager));
    }

    /// <summary>
    /// NativeAdListener stores the first native ad of the loaded list in mBannerAd and
    /// mIntersititialAd.
    /// </summary>
    public void LoadNativeAd(string codeId)
    {
        AdNative.LoadNativeAd(GetAdSlot(codeId), new NativeAdListener(this));
    }

    void OnDestroy()
    {
        if (rewardAd != null)
        {
            rewardAd.Dispose();
            rewardAd = null;
        }
        if (fullScreenVideoAd != null)
        {
            fullScreenVideoAd.Dispose();
            fullScreenVideoAd = null;
        }
        if (splashAd != null)
        {
            splashAd.Dispose();
            splashAd = null;
        }
    }
}
