/*
 * Plays decoded GIF frames on a RawImage by swapping its texture. Frames arrive as a GifImage from
 * SetTextBytes, which decodes bytes in a coroutine, or from SetUrlAndPlay, which downloads the
 * bytes and then decodes them. PlayGIF stores the image and starts from its first frame, and
 * Update advances one frame whenever that frame's delay has passed. The component owns the image
 * it holds: Clear, also run from OnDestroy, destroys the frame textures and restores the texture
 * saved in Start.
 */
using UnityEngine;
using System.Collections.Generic;
using SLua;


[CustomLuaClass]
public class UniGifImage : MonoBehaviour
{
    public enum State
    {
        None,
        Loading,
        Ready,
        Playing,
        Pause,
    };

    private static UniGifImage instance;
    public static UniGifImage Instance
    {
        get
        {
            // Created lazily as a new object carrying this component and placed under the GameInit
            // object's transform.
            if (instance == null)
            {
                instance = new GameObject("UniGifImage", typeof(UniGifImage)).GetComponent<UniGifImage>();
                GameUtils.SetParent(instance.transform, GameInit.Instance.transform);
            }
            return instance;
        }
    }



    /// <summary>
    /// Holds the frame textures together with the loop count and pixel size reported by the
    /// decoder.
    /// </summary>
    public class GifImage
    {
        public List<UniGif.GifTexture> gifTexList;
        public int loopCount;
        public int width;
        public int height;

        public GifImage(List<UniGif.GifTexture> _gifTexList, int _loopCount, int _width, int _height)
        {
            gifTexList = _gifTexList;
            loopCount = _loopCount;
            width = _width;
            height = _height;
        }

        public void Clear()
        {
            // Destroys each frame texture and empties the list; the size and loop fields are reset
            // only when a list was present.
            if (gifTexList != null)
            {
                for (int i = 0; i < gifTexList.Count; i++)
                {
                    if (gifTexList[i] != null)
                    {
                        if (gifTexList[i].m_texture2d != null)
                        {
                            UnityEngine.Object.Destroy(gifTexList[i].m_texture2d);
                            gifTexList[i].m_texture2d = null;
                        }
                        gifTexList[i] = null;
                    }
                }
                gifTexList.Clear();

                gifTexList = null;

                loopCount = 0;
                width = 0;
                height = 0;
            }
        }
    }






    [SerializeField] private UnityEngine.UI.RawImage m_rawImage;
    private bool IsPlaying;
    private string url;
    GifImage gifImage;
    private int loopCount;

    /// <summary>
    /// The Time.time at which the current frame's delay ends.
    /// </summary>
    private float m_delayTime;
    private int m_gifTextureIndex;
    private Texture oldTexture;

    private bool m_loop;
    void Start()
    {
        if (m_rawImage == null)
        {
            m_rawImage = GetComponent<UnityEngine.UI.RawImage>();
        }

        if (m_rawImage != null)
        {
            // Saved so that Clear can put the original texture back.
            oldTexture = m_rawImage.texture;
        }
    }


    void Update()
    {
        if (IsPlaying && gifImage != null && gifImage.gifTexList.Count > 0)
        {
            // A frame with m_delaySec 0.1 shown at Time.time 5.0 is replaced on the first Update
            // at or after 5.1; at most one frame advances per Update.
            if (m_delayTime > Time.time)
            {
                return;
            }
            m_gifTextureIndex++;
            if (m_gifTextureIndex >= gifImage.gifTexList.Count)
            {
                if (m_loop)
                {
                    m_gifTextureIndex = 0;
                }
                else
                {
                    // Without looping, playback stops with the last frame still shown and the
                    // index left past the end, so a later Play stops again at once.
                    IsPlaying = false;
                    return;
                }
            }
            m_rawImage.texture = gifImage.gifTexList[m_gifTextureIndex].m_texture2d;
            m_delayTime = Time.time + gifImage.gifTexList[m_gifTextureIndex].m_delaySec;
        }
    }

    public void Stop()
    {
        IsPlaying = false;
    }

    public void Play()
    {
        // Resumes from the current index and pending delay without resetting them.
        IsPlaying = true;
    }


    /// <summary>
    /// Only stores the image. Play starts it using the loop flag from the last PlayGIF call. A
    /// different image held before is cleared, as the component owns the image it holds.
    /// </summary>
    public void SetGIFImage(GifImage _gifImage)
    {
        if (gifImage != null && gifImage != _gifImage) Clear();
        gifImage = _gifImage;
    }

    public void PlayGIF(GifImage _gifImage, bool loop = true)
    {
        // The frames of a different image played before are destroyed, not left until OnDestroy.
        if (gifImage != null && gifImage != _gifImage) Clear();
        gifImage = _gifImage;
        m_loop = loop;
        // Starting at -1 with a zero delay makes the next Update advance straight to frame 0.
        // Passing the image already held keeps its frames and restarts it.
        m_gifTextureIndex = -1;
        m_delayTime = 0;
        IsPlaying = true;
    }




    public void SetTextBytes(byte[] bytes, System.Action<GifImage> callBack, System.Action failBack)
    {
        StartCoroutine(UniGif.GetTextureListCoroutine(bytes,
            (gifTexList, loopCount, width, height) =>
            {
                // A null frame list from the decoder is the failure case and goes to failBack;
                // otherwise the frames are wrapped in a new GifImage for callBack.
                if (gifTexList != null)
                {
                    GameDebug.Log(" SetTextBytes------1-----------------");
                    callBack(new GifImage(gifTexList, loopCount, width, height));
                }
                else
                {
                    GameDebug.Log(" SetTextBytes------2-----------------");
                    failBack();
                }
            },
        FilterMode.Bilinear, TextureWrapMode.Clamp, false));
    }

    public void SetUrlAndPlay(string url, bool loop = true)
    {
        GameDownLoad.Instance.DownloadBytes(url, (bytes) =>
        {
            this.SetTextBytes(bytes, (gifImage) =>
            {
                this.PlayGIF(gifImage, loop);
            },
            () =>
            {
                GameDebug.LogWarning("gifImage fail!!!!");
            });
        });
    }

    public void SetUrlAndPlayFun(string url,System.Action Play)
    {
        GameDownLoad.Instance.DownloadBytes(url, (bytes) =>
        {
            this.SetTextBytes(bytes, (gifImage) =>
            {
                // This path always loops, through PlayGIF's default, and calls Play only after
                // playback has been started.
                this.PlayGIF(gifImage);
                Play();
            },
            () =>
            {
                GameDebug.LogWarning("gifImage fail!!!!");
            });
        });
    }

    void OnDestroy()
    {
        Clear();
    }

    public void Clear()
    {
        // Leaves IsPlaying as it is; Update stops because gifImage becomes null. Any other
        // reference to the same GifImage sees its list set to null.
        if(m_rawImage != null)
        {
            m_rawImage.texture = oldTexture;
        }

        if (gifImage != null)
        {
            for(int i = 0; i< gifImage.gifTexList.Count;i++)
            {
                if(gifImage.gifTexList[i] != null)
                {
                    if(gifImage.gifTexList[i].m_texture2d != null)
                    {
                        UnityEngine.Object.Destroy(gifImage.gifTexList[i].m_texture2d);
                        gifImage.gifTexList[i].m_texture2d = null;
                    }
                    gifImage.gifTexList[i] = null;
                }
            }
            gifImage.gifTexList.Clear();
            gifImage.gifTexList = null;

            gifImage = null;
        }
    }
}
