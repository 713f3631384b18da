// Stand-in for the ad SDK's reward video ad (FenvaDex.Union.RewardVideoAd). AdNative hands one out
// only when a test has set AdNative.DeliverAds. ShowRewardVideoAd reports OnAdShow; everything
// after that (the video ending, the reward check, the user closing it) happens only when a test
// calls the matching method below, which calls the interaction listener as the real ad would.
using System;

namespace FenvaDex.Union
{
    public sealed class RewardVideoAd : IDisposable
    {
        private IRewardAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;
        private bool shown;
        private bool closed;
        private bool disposed;

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
            downloadListener = listener;
        }

        /// <summary>
        /// The listener given to SetDownloadListener, for a test to check or drive.
        /// </summary>
        public IAppDownloadListener DownloadListener
        {
            get { return downloadListener; }
        }

        /// <summary>
        /// An ad shows once. A second show, or a show after Dispose, does nothing.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            if (disposed || shown)
            {
                UnityEngine.Debug.LogWarning("RewardVideoAd: already shown or disposed");
                return;
            }
            shown = true;
            if (interactionListener != null)
            {
                interactionListener.OnAdShow();
            }
        }

        public void Dispose()
        {
            disposed = true;
            interactionListener = null;
            downloadListener = null;
        }

        // ---- test calls: what the user and the SDK do while the ad is on screen ----

        public void CompleteVideo()
        {
            Listener("CompleteVideo").OnVideoComplete();
        }

        public void VerifyReward(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Listener("VerifyReward").OnRewardVerify(rewardVerify, rewardAmount, rewardName);
        }

        public void Close()
        {
            IRewardAdInteractionListener listener = Listener("Close");
            closed = true;
            listener.OnAdClose();
        }

        /// <summary>
        /// The drive calls need the ad on screen (shown, not closed, not disposed) and a listener.
        /// </summary>
        private IRewardAdInteractionListener Listener(string call)
        {
            if (!shown || closed || disposed || interactionListener == null)
            {
                throw new InvalidOperationException("RewardVideoAd." + call + ": the ad is not on screen with an interaction listener");
            }
            return interactionListener;
        }
    }
}
