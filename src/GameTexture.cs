/*
 * Builds textures on the CPU: a white canvas can be filled by bilinearly scaling other images into
 * rectangles of it, and the result saved as PNG through GameFile's asynchronous write.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

[SLua.CustomLuaClass]
public class GameTexture
{
    /// <summary>
    /// 创建一个白图
    /// </summary>
    public static Texture2D  NewWhite(Vector2 size)
    {
        // Width and height are truncated to int. The pixels are filled on the CPU, and Apply
        // uploads them.
        Texture2D tga = new Texture2D((int)size.x, (int)size.y, TextureFormat.RGBA32, false);
        Color[] colors = new Color[tga.width * tga.height];
        for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;
        tga.SetPixels(colors);
        tga.Apply();
        return tga;
    }

    /// <summary>
    /// 向tag里写入sour图
    /// </summary>
    /// <param name="tag">目标图</param>
    /// <param name="sour">源</param>
    /// <param name="rect">tag图尺寸</param>
    public static void WriteinTexture(Texture2D tag, Texture2D sour, Rect rect)
    {
        // part is the number of source pixels per target pixel. A 4-pixel-wide source drawn into a
        // 2-wide rect gives 2, so target column 1 samples source x 2.0.
        Vector2 part = new Vector2(sour.width / rect.width, sour.height / rect.height);
        for (int w = 0; w < rect.width; w++)
        {
            for (int h = 0; h < rect.height; h++)
            {
                Vector2 v = new Vector2(w * part.x, h * part.y);
                // fx is the fractional position between source pixels and serves as the blend
                // weight. The +1 neighbours are clamped to the last row and column, so samples at
                // the edges stay inside the image.
                Vector2 fx = new Vector2(v.x - (int)v.x, v.y - (int)v.y);
                Color c1 = sour.GetPixel((int)v.x, (int)v.y);
                Color c2 = sour.GetPixel(System.Math.Min((int)v.x + 1, sour.width - 1), (int)v.y);
                Color c3 = sour.GetPixel((int)v.x, System.Math.Min((int)v.y + 1, sour.height - 1));
                Color c4 = sour.GetPixel(System.Math.Min((int)v.x + 1, sour.width - 1),
                                        System.Math.Min((int)v.y + 1, sour.height - 1));
                Color c = c1 * ((1 - fx.x) * (1 - fx.y)) + c2 * (fx.x * (1 - fx.y)) + c3 * ((1 - fx.x) * fx.y) + c4 * (fx.x * fx.y);
                // Only SetPixel is called, so the caller must call Apply on tag before the change
                // shows. Both textures must be readable for GetPixel and SetPixel to work.
                tag.SetPixel((int)rect.x + w, (int)rect.y + h, c);
            }
        }
    }

    /// <summary>
    /// 把图片写到路径里png形式
    /// </summary>
    public static void WriteTexture(Texture2D tag,string path)
    {
        byte[] bytes = ImageConversion.EncodeToPNG(tag);
        GameFile.WriteBytesAsync(path, bytes, null);
        // This is logged right after the write starts, not when it finishes. A failed write is
        // reported separately by GameFile.
        GameDebug.Log("存图片："+path);
    }
}
