using UnityEngine;

namespace FenvaDex.Union
{
    /// <summary>
    /// OnNativeAdLoad receives an AndroidJavaObject, so this listener depends on the Android Java
    /// bridge in Unity.
    /// </summary>
    public interface INativeAdListener
    {
        /// <summary>
        /// 加载失败
        /// </summary>
        /// <param name="code"></param>
        /// <param name="message"></param>
        void OnError(int code, string message);

        /// <summary>
        /// 加载成功
        /// </summary>
        /// <param name="list"></param>
        /// <param name="ad"></param>
        void OnNativeAdLoad(AndroidJavaObject list,NativeAd ad);

    }
}
