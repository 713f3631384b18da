/*
 * Wraps a Java ad object for its dislike dialog. Showing the dialog calls the Java method
 * directly, while a C# listener is wrapped in a DislikeInteractionCallback before being passed to
 * Java. The constructor is internal, so only this assembly creates instances.
 */
using UnityEngine;

namespace FenvaDex.Union
{
    public sealed class AdDislike
    {
        private readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad){
            this.ad = ad;
        }

        public void ShowDislikeDialog(){
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener){
            DislikeInteractionCallback dislikeInteractionCallback = new DislikeInteractionCallback(listener);
            ad.Call("setDislikeInteractionCallback", dislikeInteractionCallback);
        }
    }
}
