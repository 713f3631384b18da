using IOSPlugin;

public partial class CommonIOSSDK
{
    /// <summary>
    /// CommonIOSSDK.SendData finds these static methods by name through reflection, so each name
    /// and argument list is the one CommonSDK sends. Every call goes straight to the iOS native
    /// side; asynchronous results come back through SDKManager.ReceiveMessage.
    /// </summary>
    public static class IOSSDKInterface
    {
        //初始化
        public static void Init(string data)
        {
            IOSNative.Init(data);
        }

        //获取电池状态
        public static int GetBatteryState()
        {
            return IOSNative.GetBatteryState();
        }

        //登录
        public static void Login(string loginType)
        {
            IOSNative.Login(loginType);
        }

        //支付
        public static void Pay(string payType, string orderId, string info)
        {
            IOSNative.Pay(payType, orderId, info);
        }

        //补单
        public static void ReplacementOrder(string payType)
        {
            IOSNative.ReplacementOrder(payType);
        }

        //注销登录
        public static void Logout()
        {
            IOSNative.Logout();
        }

        //退出
        public static void Exit()
        {
            IOSNative.Exit();
        }

        public static void Quit()
        {
            IOSNative.Quit();
        }

        //复制
        public static void Copy(string text)
        {
            IOSNative.Copy(text);
        }

        //粘贴
        public static string Paste()
        {
            return IOSNative.Paste();
        }

        //分享
        public static void Share(bool isTimelineCb, string title, string description, string webURL, string texPath)
        {
            IOSNative.Share(isTimelineCb, title, description, webURL, texPath);
        }

        public static void ShowShareUI(string bt)
        {
            IOSNative.ShowShareUI(bt);
        }

        //验证是否成年人
        public static void GetIsAdult()
        {
            IOSNative.GetIsAdult();
        }

        //开启正常gps定位
        public static void StartLocation()
        {
            IOSNative.StartLocation();
        }

        //停止gps定位
        public static void StopLocation()
        {
            IOSNative.StopLocation();
        }

        //打开gps
        public static void OpenGPS()
        {
            IOSNative.OpenGPS();
        }
    }
}
