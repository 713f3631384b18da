/*
 * Turns a click on this object into a full-screen share with param -1. CaptureByRect waits for end
 * of frame so that ReadPixels sees the finished frame. It then encodes a JPEG at quality 100,
 * writes it to lastss.jpg under GamePath.assetsPath, replacing any earlier capture, and passes
 * that path to the callback.
 */
using System.Collections;
using SLua;
using UnityEngine;

[CustomLuaClass]
public class ScreenShareWXBtn : MonoBehaviour
{
    private void Start()
    {
        GameUtils.AddOnClickListener(gameObject, () =>
        {
            ScreenCaptureShare(new Rect(Vector2.zero, new Vector2(Screen.width, Screen.height)), -1);
        });
    }

    /// <summary>
    /// Captures rect to a JPEG and passes its path to ShareUI. Whatever result comes back, Lua
    /// ShareData.ShareCallBack receives 3 and param.
    /// </summary>
    public void ScreenCaptureShare(Rect rect, int param)
    {
        Debug.Log("6666666666");
        StartCoroutine(CaptureByRect(rect, (str) =>
        {
            GameDebug.LogError(" C# WeChat ShareUI  str   :  " + str);
            SDKManager.sdk.ShareUI(str, result =>
            {
                LuaManager.CallLuaFunction("ShareData", "ShareCallBack", 3, param);
            });
        }));
    }
    public static IEnumerator CaptureByRect(Rect mRect, System.Action<string> action)
    {
        string sspath = GamePath.assetsPath +"lastss.jpg";
        yield return new WaitForEndOfFrame();
        Texture2D mTexture = new Texture2D((int)mRect.width, (int)mRect.height, TextureFormat.RGB24, true);//实例一个图片宽高的纹理
        mTexture.ReadPixels(mRect, 0, 0);//读取RenderTexture纹理信息
        mTexture.Apply();
        yield return 0;
        byte[] bytes = mTexture.EncodeToJPG(100);
        // The texture is freed once its bytes are encoded.
        Destroy(mTexture);
        System.IO.File.WriteAllBytes(sspath, bytes);
        Debug.Log(sspath);
        action(sspath);
    }
}
