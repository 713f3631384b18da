// Stand-in for the engine's textures and sprites: Texture, Texture2D (real RGBA32 pixels, row 0 at the
// bottom; PNG/JPG/GIF/TGA/BMP decode through StbImageSharp, PNG/JPG/TGA encode through StbImageWriteSharp,
// EXR written here uncompressed), ImageConversion.EncodeToPNG, Sprite and UnityEngine.U2D.SpriteAtlas.
using System;
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    /// <summary>
    /// Texture2D keeps its pixels bottom row first. LoadImage flips decoded rows into that order,
    /// and Rows flips them back to top-first before StbImageWriteSharp encodes them. The EXR writer
    /// reads bottom-first rows in the same way. Each GetPixel, GetPixels, SetPixel, encode and
    /// Apply call first checks the readable flag, which only LoadImage can clear. Sprite.Create
    /// checks its rect against the texture and turns the normalised pivot into pixels. SpriteAtlas
    /// keeps a fixed list of names and asks the loader's lookup for a sprite only on its first
    /// request.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width => m_Width;
        public int height => m_Height;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; } = TextureWrapMode.Repeat;
    }

    /// <summary>Holds its pixels as Color32, row 0 at the bottom as in the engine. A new texture is transparent black.</summary>
    public class Texture2D : Texture
    {
        public enum EXRFlags { None }

        Color32[] m_Pixels;
        TextureFormat m_Format;
        bool m_Readable = true;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture2D size must not be negative");
            m_Format = textureFormat;
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            m_Width = w; m_Height = h;
            m_Pixels = new Color32[w * h];
        }

        static Texture2D s_White;
        public static Texture2D whiteTexture => s_White != null ? s_White : (s_White = Filled("UnityWhite", new Color32(255, 255, 255, 255)));
        static Texture2D Filled(string name, Color32 c)
        {
            var t = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            return t;
        }

        bool HasAlpha => m_Format != TextureFormat.RGB24;

        void CheckReadable() { if (!m_Readable) throw new InvalidOperationException("Texture '" + name + "' is not readable"); }
        Color32 Store(Color32 c) { if (!HasAlpha) c.a = 255; return c; }

        int Wrap(int v, int size)
        {
            if (size == 0) return 0;
            return wrapMode == TextureWrapMode.Clamp ? Mathf.Clamp(v, 0, size - 1) : ((v % size) + size) % size;
        }

        public Color GetPixel(int x, int y) { CheckReadable(); return m_Pixels.Length == 0 ? Color.clear : (Color)m_Pixels[Wrap(y, m_Height) * m_Width + Wrap(x, m_Width)]; }
        public Color[] GetPixels() { CheckReadable(); return Array.ConvertAll(m_Pixels, c => (Color)c); }
        public Color32[] GetPixels32() { CheckReadable(); return (Color32[])m_Pixels.Clone(); }

        public void SetPixel(int x, int y, Color color)
        {
            CheckReadable();
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Store(color);
        }
        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("SetPixels: not enough colors for the texture");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }
        public void SetPixels32(Color32[] colors)
        {
            CheckReadable();
            if (colors == null || colors.Length < m_Pixels.Length) throw new ArgumentException("SetPixels32: array size does not match the texture");
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Store(colors[i]);
        }

        /// <summary>Uploading to a GPU is a renderer's job; the pixels already are what GetPixel reads.</summary>
        public void Apply() => CheckReadable();

        /// <summary>The screen stand-in is a black frame of Screen.width x Screen.height: pixels read from inside it
        /// become opaque black; the part of the rectangle outside the screen (or the texture) is left as it was.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            CheckReadable();
            int sx = (int)source.x, sy = (int)source.y, w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int px = sx + i, py = sy + j, tx = destX + i, ty = destY + j;
                    if (px < 0 || py < 0 || px >= Screen.width || py >= Screen.height) continue;
                    if (tx < 0 || ty < 0 || tx >= m_Width || ty >= m_Height) continue;
                    m_Pixels[ty * m_Width + tx] = new Color32(0, 0, 0, 255);
                }
        }

        /// <summary>Decodes PNG/JPG/GIF (first frame)/TGA/BMP/PSD and takes the image's size. RGBA32 when the
        /// image has alpha, RGB24 otherwise. Returns false and leaves the texture unchanged when it can't decode.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            ImageResult img;
            try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            // Unity documents that LoadImage gives a PNG the ARGB32 format and a JPG the RGB24
            // format. This stub picks the format from the source's channels instead, so a PNG with
            // alpha becomes RGBA32 and a PNG without alpha or a grey one becomes RGB24.
            m_Format = img.SourceComp == StbImageSharp.ColorComponents.RedGreenBlue || img.SourceComp == StbImageSharp.ColorComponents.Grey ? TextureFormat.RGB24 : TextureFormat.RGBA32;
            Allocate(img.Width, img.Height);
            for (int y = 0; y < m_Height; y++)
            {
                int src = (m_Height - 1 - y) * m_Width * 4, dst = y * m_Width;
                for (int x = 0; x < m_Width; x++, src += 4) m_Pixels[dst + x] = new Color32(img.Data[src], img.Data[src + 1], img.Data[src + 2], img.Data[src + 3]);
            }
            m_Readable = !markNonReadable;
            return true;
        }
        // Top row first, as image files store them.
        byte[] Rows(int comps)
        {
            CheckReadable();
            var b = new byte[m_Width * m_Height * comps];
            for (int y = 0, o = 0; y < m_Height; y++)
                for (int x = 0; x < m_Width; x++)
                {
                    var c = m_Pixels[(m_Height - 1 - y) * m_Width + x];
                    b[o++] = c.r; b[o++] = c.g; b[o++] = c.b;
                    if (comps == 4) b[o++] = c.a;
                }
            return b;
        }
        byte[] Write(Action<ImageWriter, byte[], StbImageWriteSharp.ColorComponents, Stream> write, bool alpha)
        {
            if (m_Width == 0 || m_Height == 0) return null;
            var ms = new MemoryStream();
            write(new ImageWriter(), Rows(alpha ? 4 : 3), alpha ? StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha : StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
            return ms.ToArray();
        }
        public byte[] EncodeToPNG() => Write((w, d, c, s) => w.WritePng(d, m_Width, m_Height, c, s), HasAlpha);
        public byte[] EncodeToTGA() => Write((w, d, c, s) => w.WriteTga(d, m_Width, m_Height, c, s), HasAlpha);
        public byte[] EncodeToJPG() => EncodeToJPG(75);
        public byte[] EncodeToJPG(int quality) => Write((w, d, c, s) => w.WriteJpg(d, m_Width, m_Height, c, s, Mathf.Clamp(quality, 1, 100)), false);

        /// <summary>OpenEXR, scanline, uncompressed, half floats, channels A, B, G, R; the flags are not read.</summary>
        public byte[] EncodeToEXR(EXRFlags flags = EXRFlags.None)
        {
            CheckReadable();
            if (m_Width == 0 || m_Height == 0) return null;
            int lineBytes = m_Width * 4 * 2;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            void Attr(string n, string type, int len) { w.Write(System.Text.Encoding.ASCII.GetBytes(n + "\0" + type + "\0")); w.Write(len); }
            w.Write(20000630); w.Write(2);
            Attr("channels", "chlist", 4 * 18 + 1);
            foreach (var ch in "ABGR") { w.Write((byte)ch); w.Write((byte)0); w.Write(1); w.Write(0); w.Write(1); w.Write(1); }
            w.Write((byte)0);
            Attr("compression", "compression", 1); w.Write((byte)0);
            foreach (var n in new[] { "dataWindow", "displayWindow" }) { Attr(n, "box2i", 16); w.Write(0); w.Write(0); w.Write(m_Width - 1); w.Write(m_Height - 1); }
            Attr("lineOrder", "lineOrder", 1); w.Write((byte)0);
            Attr("pixelAspectRatio", "float", 4); w.Write(1f);
            Attr("screenWindowCenter", "v2f", 8); w.Write(0f); w.Write(0f);
            Attr("screenWindowWidth", "float", 4); w.Write(1f);
            w.Write((byte)0);
            long table = ms.Position + 8L * m_Height;
            for (int y = 0; y < m_Height; y++) w.Write(table + (long)y * (8 + lineBytes));
            for (int y = 0; y < m_Height; y++)
            {
                w.Write(y); w.Write(lineBytes);
                int row = (m_Height - 1 - y) * m_Width;
                for (int c = 3; c >= 0; c--)
                    for (int x = 0; x < m_Width; x++)
                    {
                        var p = m_Pixels[row + x];
                        w.Write((Half)((c == 0 ? p.r : c == 1 ? p.g : c == 2 ? p.b : p.a) / 255f));
                    }
            }
            return ms.ToArray();
        }
    }

    /// <summary>The engine's image encode entry point; the same work as the Texture2D method.</summary>
    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex) => tex.EncodeToPNG();
    }

    /// <summary>A rectangle of a texture with a pivot (in pixels from the rect's bottom-left), 100 pixels per unit.</summary>
    public sealed class Sprite : Object
    {
        Sprite() { }
        public Texture2D texture { get; private set; }
        public Texture2D associatedAlphaSplitTexture => null;
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit => 100f;

        /// <summary>pivot is normalised (0..1) over the rect, as the engine takes it; Sprite.pivot reads back in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height || rect.width <= 0 || rect.height <= 0)
            { Debug.LogError("Could not create sprite: rect " + rect + " is outside the texture"); return null; }
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture.name };
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>A named set of sprites; the loader (Resources folder or bundle folder) supplies them by name.</summary>
    public class SpriteAtlas : Object
    {
        readonly Func<string, Sprite> m_Find;
        readonly string[] m_Names;
        readonly Dictionary<string, Sprite> m_Cache = new Dictionary<string, Sprite>();
        internal SpriteAtlas(string name, string[] spriteNames, Func<string, Sprite> find) { this.name = name; m_Names = spriteNames; m_Find = find; }

        public Sprite GetSprite(string name)
        {
            if (name == null) return null;
            // Unity's SpriteAtlas.GetSprite returns a new clone of the packed sprite on each call.
            // This stub caches the first lookup for each name and hands back that same Sprite
            // afterwards, so two calls with one name give equal references here.
            if (m_Cache.TryGetValue(name, out var s) && s != null) return s;
            if (Array.IndexOf(m_Names, name) < 0) return null;
            return m_Cache[name] = m_Find(name);
        }
    }
}
