using System;
using System.Collections;
using System.Text;
using SLua;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Reads a whole text, byte or texture resource from an http(s) URL or a local path in a coroutine
/// and calls back on the main thread. Lazily created under GameInit's object, like GameWebRequest.
/// </summary>
public class GameDownLoad : MonoBehaviour
{
    static GameDownLoad instance;
    public static GameDownLoad Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GameDownLoad", typeof(GameDownLoad)).GetComponent<GameDownLoad>();
                GameUtils.SetParent(instance.transform, GameInit.Instance.transform);
            }
            return instance;
        }
    }

    /// <summary>
    /// The text has its UTF-8 BOM removed, because LitJson rejects it. On failure there is no call.
    /// </summary>
    public void DownloadText(string url, Action<string> callBack)
    {
        StartCoroutine(Download(url, bytes =>
        {
            if (bytes != null)
            {
                callBack?.Invoke(Encoding.UTF8.GetString(LuaState.CleanUTF8Bom(bytes)));
            }
        }));
    }

    /// <summary>
    /// On failure there is no call.
    /// </summary>
    public void DownloadBytes(string url, Action<byte[]> callBack)
    {
        StartCoroutine(Download(url, bytes =>
        {
            if (bytes != null)
            {
                callBack?.Invoke(bytes);
            }
        }));
    }

    /// <summary>
    /// Calls back with null when the download or the decoding fails.
    /// </summary>
    public void DownloadTexture(string url, Action<Texture2D> callBack)
    {
        StartCoroutine(Download(url, bytes =>
        {
            Texture2D texture = null;
            if (bytes != null)
            {
                texture = new Texture2D(2, 2);
                if (!texture.LoadImage(bytes))
                {
                    texture = null;
                }
            }
            callBack?.Invoke(texture);
        }));
    }

    IEnumerator Download(string url, Action<byte[]> callBack)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            yield return uwr.SendWebRequest();
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                GameDebug.LogError("Download fail:" + url + " " + uwr.error);
                callBack(null);
            }
            else
            {
                callBack(uwr.downloadHandler.data);
            }
        }
    }
}
