/*
 * Provides listener setters and Dispose, all with empty bodies, so calling them has no effect.
 */
namespace FenvaDex.Union
{
    public sealed class BUExpressSplashAd
    {

        public void SetSplashInteractionListener(ISplashAdInteractionListener listener)
        {
        }

        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        public void Dispose()
        {
        }
    }
}
