// Stand-in for the ad SDK's splash ad (FenvaDex.Union.BUSplashAd). AdNative hands one out only when
// a test has set AdNative.DeliverAds. In the app the splash view is shown by the Java side; there
// is no Java side here, so nothing happens on screen until a test calls Show or Skip, which call
// the interaction listener as the real ad would.
using System;
using UnityEngine;

namespace FenvaDex.Union
{
    public sealed class BUSplashAd : IDisposable
    {
        private readonly int interactionType;
        private ISplashAdInteractionListener interactionListener;
        private IAppDownloadListener downloadListener;
        private bool shown;
        private bool ended;
        private bool disposed;

        /// <summary>
        /// interactionType is what GetInteractionType answers (the CSJ code treats 4 as an app
        /// download).
        /// </summary>
        public BUSplashAd(int interactionType)
        {
            this.interactionType = interactionType;
        }

        public void SetSplashInteractionListener(ISplashAdInteractionListener listener)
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

        public int GetInteractionType()
        {
            return interactionType;
        }

        /// <summary>
        /// The Java splash object that the app's splash manager puts on screen. No Java object
        /// exists here, so this is null.
        /// </summary>
        public AndroidJavaObject getCurrentSplshAd()
        {
            return null;
        }

        public void Dispose()
        {
            disposed = true;
            interactionListener = null;
            downloadListener = null;
        }

        // ---- test calls: what the Java side and the user do with the splash ----

        public void Show()
        {
            if (disposed || shown)
            {
                throw new InvalidOperationException("BUSplashAd.Show: already shown or disposed");
            }
            shown = true;
            if (interactionListener != null)
            {
                interactionListener.OnAdShow(interactionType);
            }
        }

        public void Skip()
        {
            ISplashAdInteractionListener listener = Listener("Skip");
            ended = true;
            listener.OnAdSkip();
        }

        /// <summary>
        /// Skip needs the splash on screen (shown, not ended, not disposed) and a listener.
        /// </summary>
        private ISplashAdInteractionListener Listener(string call)
        {
            if (!shown || ended || disposed || interactionListener == null)
            {
                throw new InvalidOperationException("BUSplashAd." + call + ": the splash is not on screen with an interaction listener");
            }
            return interactionListener;
        }
    }
}
