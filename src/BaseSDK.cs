/*
 * Declares the operations a platform SDK bridge must provide, marked for SLua so Lua scripts can
 * call it. Most operations report their outcome as a string passed to an Action<string> callback,
 * while Paste and GetBatteryState return directly.
 */
using System;
using UnityEngine;
using SLua;

[CustomLuaClass]
public interface BaseSDK
{
	//初始化
	void Init(string data);
	//登录
	void Login(string loginType, Action<string> callback);
	//支付
	void Pay(string payType, string orderId, string info, Action<string> callback);
    //补单
    void ReplacementOrder(string payType, Action<string> callback);
	//注销登录
	void Logout();
	//设置数据
	void SendData(string name, params object[] args);
	/// <summary>
	/// Generic form of the named call above, which hands a value of type T back to the caller.
	/// </summary>
	T SendData<T>(string name, params object[] args);
	//增加有回调的方式
	void SendData(string name, Action<string> callback, params object[] args);
	/// <summary>
	/// Takes a string callback and also returns a value of type T.
	/// </summary>
	T SendData<T>(string name, Action<string> callback, params object[] args);
	//退出
	void Exit();
	//获取电池状态
	int GetBatteryState();
	//分享
	void Share(bool isTimelineCb, string title, string description, string webURL, string texPath, Action<string> callback);
	//分享界面
	void ShareUI(string bt, Action<string> callback);
	//退出游戏
	void Quit();
	//打开广告
	void WatchAds(string adName, string info, Action<string> callback, Action<string> EnterCallback);
	//查询广告
	void WatchAds(Action<string> callback);
	//复制
	void Copy(string text);
	//粘贴
	string Paste();
	//是否来自成人
	void GetIsAdult(Action<string> callback);
	//开始定位
	void StartLocation(Action<string> callback);
	//关闭定位
	void StopLocation();
	//打开GPS设置
	void OpenGPS();
}
