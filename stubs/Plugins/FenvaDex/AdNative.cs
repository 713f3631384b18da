// Stand-in for the ad SDK's loader (FenvaDex.Union.AdNative): the ad network. By default every
// load answers the listener's OnError(AdNative.NoAdCode, "no ad"). Only a test's own call
// `AdNative.DeliverAds = true` makes a load with a non-empty code id deliver a fresh ad object
// instead; what happens to that ad afterwards is driven by the test through the ad's own calls.
// Listeners are answered at once, inside the Load call.
using System;
using System.Reflection;
using UnityEngine;

namespace FenvaDex.Union
{
    public sealed class AdNative
    {
        /// <summary>
        /// The error code every undelivered load reports.
        /// </summary>
        public const int NoAdCode = -1;

        public const string NoAdMessage = "no ad";

        /// <summary>
        /// Off unless a test turns it on: loads then deliver ads.
        /// </summary>
        public static bool DeliverAds;

        /// <summary>
        /// What GetInteractionType answers on delivered splash ads (4 is the CSJ code's app-download
        /// type).
        /// </summary>
        public static int SplashInteractionType;

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            if (!Delivers(adSlot))
            {
                listener.OnError(NoAdCode, NoAdMessage);
                return;
            }
            listener.OnRewardVideoAdLoad(new RewardVideoAd());
            listener.OnRewardVideoCached();
        }

        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener)
        {
            if (!Delivers(adSlot))
            {
                listener.OnError(NoAdCode, NoAdMessage);
                return;
            }
            listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd());
            listener.OnFullScreenVideoCached();
        }

        /// <summary>
        /// listener must be an ISplashAdListener. That interface lives in src (the Game assembly,
        /// which references this one), so it is taken as object and called through the interface
        /// found by name.
        /// </summary>
        public void LoadSplashAd(AdSlot adSlot, object listener)
        {
            MethodInfo onError = ListenerMethod(listener, "ISplashAdListener", "OnError");
            MethodInfo onLoad = ListenerMethod(listener, "ISplashAdListener", "OnSplashAdLoad");
            if (!Delivers(adSlot))
            {
                Call(onError, listener, NoAdCode, NoAdMessage);
                return;
            }
            Call(onLoad, listener, new BUSplashAd(SplashInteractionType));
        }

        /// <summary>
        /// listener must be an INativeAdListener (in src, so taken as object like LoadSplashAd's).
        /// A delivered load passes a Java list holding one native ad.
        /// </summary>
        public void LoadNativeAd(AdSlot adSlot, object listener)
        {
            MethodInfo onError = ListenerMethod(listener, "INativeAdListener", "OnError");
            MethodInfo onLoad = ListenerMethod(listener, "INativeAdListener", "OnNativeAdLoad");
            if (!Delivers(adSlot))
            {
                Call(onError, listener, NoAdCode, NoAdMessage);
                return;
            }
            Call(onLoad, listener, new NativeAdList(), new NativeAd());
        }

        /// <summary>
        /// The Java list of a delivered native load: size() answers 1 and get(0) the one ad.
        /// </summary>
        private sealed class NativeAdList : AndroidJavaObject
        {
            private readonly AndroidJavaObject ad = new AndroidJavaObject("java.lang.Object");

            public NativeAdList() : base("java.util.ArrayList") { }

            public override T Call<T>(string methodName, params object[] args)
            {
                base.Call<T>(methodName, args);
                object answer = methodName == "size" ? 1 : methodName == "get" && (int)args[0] == 0 ? ad : null;
                return (T)answer;
            }
        }

        private static bool Delivers(AdSlot adSlot)
        {
            return DeliverAds && adSlot != null && !string.IsNullOrEmpty(adSlot.CodeId);
        }

        private static MethodInfo ListenerMethod(object listener, string interfaceName, string methodName)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }
            Type type = listener.GetType().GetInterface(typeof(AdNative).Namespace + "." + interfaceName);
            if (type == null)
            {
                throw new ArgumentException(listener.GetType() + " is not a " + interfaceName, "listener");
            }
            return type.GetMethod(methodName);
        }

        private static void Call(MethodInfo method, object listener, params object[] args)
        {
            method.Invoke(listener, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
