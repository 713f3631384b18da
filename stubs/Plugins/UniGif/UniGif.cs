// Stand-in for UniGif (GIF decoder for Unity): decodes every frame of a GIF with StbImageSharp into a
// Texture2D (Unity row order, bottom row first) plus the frame's delay in seconds, as a coroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using UnityEngine;

public static class UniGif
{
    public class GifTexture
    {
        public Texture2D m_texture2d;
        public float m_delaySec;

        public GifTexture(Texture2D texture2d, float delaySec)
        {
            m_texture2d = texture2d;
            m_delaySec = delaySec;
        }
    }

    /// <summary>
    /// Decodes the GIF, one frame per yield, then calls back with (frames, loopCount, width, height).
    /// loopCount is the NETSCAPE2.0 repeat count (0 = forever; -1 when the file has no such block);
    /// width/height are the logical screen size. Bad data calls back with (null, 0, 0, 0).
    /// </summary>
    public static IEnumerator GetTextureListCoroutine(byte[] bytes, Action<List<GifTexture>, int, int, int> callback,
        FilterMode filterMode, TextureWrapMode wrapMode, bool debugLog)
    {
        var gif = Decode(bytes, debugLog);
        if (gif.frames == null || gif.frames.Count == 0)
        {
            callback?.Invoke(null, 0, 0, 0);
            yield break;
        }
        var list = new List<GifTexture>();
        foreach (var f in gif.frames)
        {
            var tex = new Texture2D(f.w, f.h, TextureFormat.RGBA32, false);
            tex.filterMode = filterMode;
            tex.wrapMode = wrapMode;
            var px = new Color32[f.w * f.h];
            for (int y = 0; y < f.h; y++)
            {
                int src = (f.h - 1 - y) * f.w * 4;
                for (int x = 0; x < f.w; x++, src += 4)
                    px[y * f.w + x] = new Color32(f.rgba[src], f.rgba[src + 1], f.rgba[src + 2], f.rgba[src + 3]);
            }
            tex.SetPixels32(px);
            tex.Apply();
            list.Add(new GifTexture(tex, f.delayMs / 1000f));
            yield return null;
        }
        if (debugLog) Debug.Log("UniGif: " + list.Count + " frames, " + gif.width + "x" + gif.height + ", loop " + gif.loop);
        callback?.Invoke(list, gif.loop, gif.width, gif.height);
    }

    struct Frame { public int w, h, delayMs; public byte[] rgba; }

    static (List<Frame> frames, int loop, int width, int height) Decode(byte[] bytes, bool debugLog)
    {
        if (bytes == null || bytes.Length < 13 || bytes[0] != 'G' || bytes[1] != 'I' || bytes[2] != 'F')
        {
            if (debugLog) Debug.LogError("UniGif: not a GIF");
            return (null, 0, 0, 0);
        }
        try
        {
            var frames = new List<Frame>();
            using (var ms = new MemoryStream(bytes))
                foreach (var f in ImageResult.AnimatedGifFramesFromStream(ms, ColorComponents.RedGreenBlueAlpha))
                    frames.Add(new Frame { w = f.Width, h = f.Height, delayMs = f.DelayInMs, rgba = (byte[])f.Data.Clone() });
            return (frames, LoopCount(bytes), bytes[6] | bytes[7] << 8, bytes[8] | bytes[9] << 8);
        }
        catch (Exception e)
        {
            if (debugLog) Debug.LogError("UniGif: decode failed: " + e.Message);
            return (null, 0, 0, 0);
        }
    }

    // Finds the NETSCAPE2.0 application extension (21 FF 0B "NETSCAPE2.0" 03 01 lo hi).
    static int LoopCount(byte[] b)
    {
        const string sig = "NETSCAPE2.0";
        for (int i = 0; i + 3 + sig.Length + 4 < b.Length; i++)
        {
            if (b[i] != 0x21 || b[i + 1] != 0xFF || b[i + 2] != 0x0B) continue;
            bool match = true;
            for (int k = 0; k < sig.Length && match; k++) match = b[i + 3 + k] == sig[k];
            int p = i + 3 + sig.Length;
            if (match && b[p] >= 3 && b[p + 1] == 1) return b[p + 2] | b[p + 3] << 8;
        }
        return -1;
    }
}
