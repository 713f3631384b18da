// Stand-in for the ad SDK's full-screen video ad (FenvaDex.Union.FullScreenVideoAd). AdNative hands
// one out only when a test has set AdNative.DeliverAds. ShowFullScreenVideoAd reports OnAdShow;
// everything after that happens only when a test calls the matching method below, which calls the
// interaction listener as the real ad would.
using System;

namespace FenvaDex.Union
{
    public sealed class FullScreenVideoAd : IDisposable
    {
        private IFullScreenVideoAdInteractionListener interactionListener;
        private bool shown;
        private bool closed;
        private bool disposed;

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        /// <summary>
        /// Nothing here starts an app download, so the listener is not kept.
        /// </summary>
        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        /// <summary>
        /// An ad shows once. A second show, or a show after Dispose, does nothing.
        /// </summary>
        public void ShowFullScreenVideoAd()
        {
            if (disposed || shown)
            {
                UnityEngine.Debug.LogWarning("FullScreenVideoAd: already shown or disposed");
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
        }

        // ---- test calls: what the user and the SDK do while the ad is on screen ----

        public void SkipVideo()
        {
            Listener("SkipVideo").OnSkippedVideo();
        }

        public void Close()
        {
            IFullScreenVideoAdInteractionListener listener = Listener("Close");
            closed = true;
            listener.OnAdClose();
        }

        /// <summary>
        /// The drive calls need the ad on screen (shown, not closed, not disposed) and a listener.
        /// </summary>
        private IFullScreenVideoAdInteractionListener Listener(string call)
        {
            if (!shown || closed || disposed || interactionListener == null)
            {
                throw new InvalidOperationException("FullScreenVideoAd." + call + ": the ad is not on screen with an interaction listener");
            }
            return interactionListener;
        }
    }
}
