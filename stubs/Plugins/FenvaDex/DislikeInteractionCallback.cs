// Stand-in for the ad SDK's dislike callback (FenvaDex.Union.DislikeInteractionCallback), the
// wrapper AdDislike.SetDislikeInteractionCallback hands to the Java side.
namespace FenvaDex.Union
{
    /// <summary>
    /// The only caller passes an IDislikeInteractionListener. That interface lives in src (the
    /// Game assembly, which references this one), so this assembly cannot name it and takes the
    /// listener as object. In the app the wrapper passes the Java side's dislike events on to the
    /// listener; there is no Java side here, so it is never called. (AdDislike also has only an
    /// internal constructor, and nothing in src makes one.)
    /// </summary>
    public sealed class DislikeInteractionCallback
    {
        public DislikeInteractionCallback(object listener)
        {
        }
    }
}
