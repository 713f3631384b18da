// Stand-in for the iOS native side of the SDK bridge (in the app, functions in the iOS plugin
// reached through [DllImport("__Internal")]). There is no device here: each function records its
// call (name + arguments) in IOSNative.Calls, logs it, and returns the default value (0, "").
// Nothing answers back to SDKManager: replies such as a login or a payment result come only from
// a test's own SDKManager.ReceiveMessage call.
using System.Collections.Generic;
using UnityEngine;

namespace IOSPlugin
{
    public static class IOSNative
    {
        public sealed class Call
        {
            public readonly string Name;
            public readonly object[] Args;

            public Call(string name, object[] args)
            {
                Name = name;
                Args = args;
            }

            public override string ToString()
            {
                return Name + "(" + string.Join(", ", Args) + ")";
            }
        }

        /// <summary>
        /// Every call so far, oldest first. Lock on the list when reading it from another thread.
        /// </summary>
        public static readonly List<Call> Calls = new List<Call>();

        private static void Record(string name, params object[] args)
        {
            Call call = new Call(name, args);
            lock (Calls)
            {
                Calls.Add(call);
            }
            Debug.Log("[IOSNative] " + call);
        }

        public static void Init(string data)
        {
            Record("Init", data);
        }

        public static int GetBatteryState()
        {
            Record("GetBatteryState");
            return 0;
        }

        public static void Login(string loginType)
        {
            Record("Login", loginType);
        }

        public static void Pay(string payType, string orderId, string info)
        {
            Record("Pay", payType, orderId, info);
        }

        public static void ReplacementOrder(string payType)
        {
            Record("ReplacementOrder", payType);
        }

        public static void Logout()
        {
            Record("Logout");
        }

        public static void Exit()
        {
            Record("Exit");
        }

        public static void Quit()
        {
            Record("Quit");
        }

        public static void Copy(string text)
        {
            Record("Copy", text);
        }

        public static string Paste()
        {
            Record("Paste");
            return "";
        }

        public static void Share(bool isTimelineCb, string title, string description, string webURL, string texPath)
        {
            Record("Share", isTimelineCb, title, description, webURL, texPath);
        }

        public static void ShowShareUI(string bt)
        {
            Record("ShowShareUI", bt);
        }

        public static void GetIsAdult()
        {
            Record("GetIsAdult");
        }

        public static void StartLocation()
        {
            Record("StartLocation");
        }

        public static void StopLocation()
        {
            Record("StopLocation");
        }

        public static void OpenGPS()
        {
            Record("OpenGPS");
        }
    }
}
