// Stand-in for the Unity engine's text: Font, CharacterInfo, TextGenerator, TextGenerationSettings,
// UILineInfo, FontStyle and UnityEngine.UI.Text. Glyph model (fixed advance, no font
// files): a UTF-16 char below 32 is 0 wide, below 128 is (size+1)/2 wide, any other char is size wide;
// glyphs and lines are size high. The generator makes 4 vertices per char of the string, '\n' (a
// zero-width quad) and spaces included; rich-text tags <b> <i> <color=..> <size=..> <material=..>
// <quad ..> and their closings are zero-width quads too (<color> tints the glyphs). Text has the
// engine's defaults: upper-left alignment, line spacing 1, rich text, wrap, truncate, no best fit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum FontStyle { Normal }

    public struct CharacterInfo
    {
        public int advance;
        public Vector2 uvBottomLeft, uvBottomRight, uvTopRight, uvTopLeft;
    }

    public struct UILineInfo { public int startCharIdx; public int height; public float topY; }

    /// <summary>A dynamic font with the fixed-advance glyph model; each glyph has its own 1/64 cell of a made-up atlas.</summary>
    public sealed class Font : Object
    {
        internal static readonly Font s_Default = new Font("Arial");
        // The size used when a call passes size 0 (or a Text has font size 0).
        internal const int DefaultSize = 14;
        readonly HashSet<(char, int)> m_Requested = new HashSet<(char, int)>();

        public Font(string name) { this.name = name; }

        public void RequestCharactersInTexture(string characters, int size, FontStyle style = FontStyle.Normal)
        {
            if (characters == null) return;
            if (size == 0) size = DefaultSize;
            foreach (var c in characters) m_Requested.Add((c, size));
        }
        /// <summary>False (and an empty info) unless the char was requested at that size, or drawn by a Text.</summary>
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            if (size == 0) size = DefaultSize;
            bool found = m_Requested.Contains((ch, size));
            info = found ? Glyph(ch, size) : default;
            return found;
        }

        internal static int Advance(char c, int size) => c < 32 ? 0 : c < 128 ? (size + 1) / 2 : size;
        internal static CharacterInfo Glyph(char c, int size)
        {
            const float d = 1f / 64f;
            float u = (c % 64) * d, v = (c / 64 % 64) * d;
            return new CharacterInfo
            {
                advance = Advance(c, size),
                uvBottomLeft = new Vector2(u, v), uvBottomRight = new Vector2(u + d, v), uvTopRight = new Vector2(u + d, v + d), uvTopLeft = new Vector2(u, v + d)
            };
        }
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float scaleFactor;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }

    /// <summary>
    /// Lays text out in pixels (sizes and extents times settings.scaleFactor) from the top-left of a rect
    /// of generationExtents placed by the pivot: lines break at '\n' and, when the width is above 0, before a word
    /// that would cross the width (after a space, or beside a char from U+2E80 up). Vertices per char:
    /// 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left. The lines below the rect are dropped.
    /// </summary>
    public sealed class TextGenerator
    {
        static readonly Regex s_Tag = new Regex(@"\G</?(?:b|i|color|size|material|quad)(?:[= ][^<>]*)?>", RegexOptions.Compiled);
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public TextGenerator() { }
        public TextGenerator(int initialCapacity) { }

        public IList<UIVertex> verts => m_Verts.AsReadOnly();
        public void GetLines(List<UILineInfo> lines) { lines.Clear(); lines.AddRange(m_Lines); }

        sealed class Run { public float[] adv; public Color32[] col; public List<int> starts; }

        static float Scale(TextGenerationSettings s) => s.scaleFactor > 0 ? s.scaleFactor : 1f;
        static int PixelSize(TextGenerationSettings s, int size)
        {
            if (size <= 0) size = Font.DefaultSize;
            return Math.Max(1, Mathf.RoundToInt(size * Scale(s)));
        }
        static bool Wide(char c) => c >= 0x2E80;

        static Run Layout(string s, TextGenerationSettings st, int size, bool wrap, float width)
        {
            int n = s.Length;
            var r = new Run { adv = new float[n], col = new Color32[n], starts = new List<int> { 0 } };
            var colors = new Stack<Color32>();
            Color32 cur = st.color;
            for (int i = 0; i < n;)
            {
                if (s[i] == '<')
                {
                    var m = s_Tag.Match(s, i);
                    if (m.Success)
                    {
                        if (m.Value.StartsWith("<color=")) { colors.Push(cur); cur = ParseColor(m.Value.Substring(7, m.Length - 8), cur); }
                        else if (m.Value == "</color>" && colors.Count > 0) cur = colors.Pop();
                        for (int k = 0; k < m.Length; k++) r.col[i + k] = cur;
                        i += m.Length;
                        continue;
                    }
                }
                r.adv[i] = Font.Advance(s[i], size);
                r.col[i] = cur;
                i++;
            }
            float x = 0;
            int lineStart = 0, brk = -1;
            for (int i = 0; i < n; i++)
            {
                char c = s[i];
                if (c == '\n') { r.starts.Add(i + 1); lineStart = i + 1; x = 0; brk = -1; continue; }
                float w = r.adv[i];
                if (wrap && w > 0 && c != ' ' && x + w > width + 0.001f && i > lineStart)
                {
                    int start = brk > lineStart && !Wide(c) ? brk : i;
                    r.starts.Add(start);
                    lineStart = start; brk = -1; x = 0;
                    for (int k = start; k < i; k++) x += r.adv[k];
                }
                x += w;
                if (c == ' ' || Wide(c)) brk = i + 1;
            }
            return r;
        }

        static Color32 ParseColor(string v, Color32 fallback)
        {
            v = v.Trim().Trim('"', '\'').ToLowerInvariant();
            switch (v)
            {
                case "red": return new Color32(255, 0, 0, 255);
                case "green": return new Color32(0, 128, 0, 255);
                case "blue": return new Color32(0, 0, 255, 255);
                case "white": return new Color32(255, 255, 255, 255);
                case "black": return new Color32(0, 0, 0, 255);
                case "yellow": return new Color32(255, 255, 0, 255);
                case "grey": case "gray": return new Color32(128, 128, 128, 255);
            }
            if (v.StartsWith("#") && (v.Length == 7 || v.Length == 9) && uint.TryParse(v.Substring(1), NumberStyles.HexNumber, null, out var h))
            {
                if (v.Length == 7) h = (h << 8) | 0xFF;
                return new Color32((byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h);
            }
            return fallback;
        }

        static float LineWidth(Run r, int from, int to) { float w = 0; for (int i = from; i < to; i++) w += r.adv[i]; return w; }
        static int End(Run r, int line, int n) => line + 1 < r.starts.Count ? r.starts[line + 1] : n;

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Verts.Clear(); m_Lines.Clear();
            string s = str ?? "";
            var st = settings;
            var ext = st.generationExtents * Scale(st);
            int size = PixelSize(st, st.fontSize);
            var run = Layout(s, st, size, ext.x > 0, ext.x);
            if (st.font != null) st.font.RequestCharactersInTexture(s, size);

            int lineCount = Math.Min(run.starts.Count, (int)Math.Floor((ext.y + 0.001f) / size));
            var rect = new Rect(-st.pivot.x * ext.x, -st.pivot.y * ext.y, ext.x, ext.y);
            var q = new UIVertex();
            for (int L = 0; L < lineCount; L++)
            {
                int from = run.starts[L], to = End(run, L, s.Length);
                float x = rect.xMin;
                float y = rect.yMax - L * (float)size, y1 = y - size;
                m_Lines.Add(new UILineInfo { startCharIdx = from, height = size, topY = y });
                for (int i = from; i < to; i++)
                {
                    float x1 = x + run.adv[i];
                    var g = Font.Glyph(s[i], size);
                    q.color = run.col[i];
                    q.position = new Vector3(x, y); q.uv0 = g.uvTopLeft; m_Verts.Add(q);
                    q.position = new Vector3(x1, y); q.uv0 = g.uvTopRight; m_Verts.Add(q);
                    q.position = new Vector3(x1, y1); q.uv0 = g.uvBottomRight; m_Verts.Add(q);
                    q.position = new Vector3(x, y1); q.uv0 = g.uvBottomLeft; m_Verts.Add(q);
                    x = x1;
                }
            }
            return true;
        }

        static float MaxWidth(Run r, int n)
        {
            float w = 0;
            for (int L = 0; L < r.starts.Count; L++) w = Math.Max(w, LineWidth(r, r.starts[L], End(r, L, n)));
            return w;
        }

        /// <summary>Width of the widest line without wrapping, in pixels (times scaleFactor).</summary>
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            string s = str ?? "";
            return MaxWidth(Layout(s, settings, PixelSize(settings, settings.fontSize), false, 0), s.Length);
        }
        /// <summary>Lines (wrapped at the extents' width) times the line height, in pixels; 0 for "".</summary>
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            string s = str ?? "";
            if (s.Length == 0) return 0;
            float w = settings.generationExtents.x * Scale(settings);
            int size = PixelSize(settings, settings.fontSize);
            return Layout(s, settings, size, w > 0, w).starts.Count * (float)size;
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Text drawn with TextGenerator; font defaults to the stand-in's built-in "Arial".</summary>
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font = Font.s_Default;
        [SerializeField] int m_FontSize = 14;
        TextGenerator m_TextCache, m_TextCacheForLayout;

        protected Text() { }
        internal override void OnCloned() { base.OnCloned(); m_TextCache = m_TextCacheForLayout = null; }

        public TextGenerator cachedTextGenerator => m_TextCache ?? (m_TextCache = new TextGenerator(m_Text.Length));
        public TextGenerator cachedTextGeneratorForLayout => m_TextCacheForLayout ?? (m_TextCacheForLayout = new TextGenerator());

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(m_Text)) return; m_Text = ""; }
                else if (m_Text == value) return;
                else m_Text = value;
                SetVerticesDirty();
            }
        }
        public Font font { get { return m_Font; } set { if (m_Font == value) return; m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); } }
        public FontStyle fontStyle => FontStyle.Normal;

        /// <summary>The canvas scale factor (1 with no canvas): generator pixels per rect unit.</summary>
        public float pixelsPerUnit { get { var c = canvas; return c != null ? c.scaleFactor : 1f; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) => new TextGenerationSettings
        {
            generationExtents = extents, font = m_Font, fontSize = m_FontSize, scaleFactor = pixelsPerUnit, color = color, pivot = rectTransform.pivot
        };

        /// <summary>Runs cachedTextGenerator over the rect and adds its quads, scaled back to rect units.</summary>
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (m_Font == null) return;
            var gen = cachedTextGenerator;
            gen.Populate(m_Text, GetGenerationSettings(rectTransform.rect.size));
            float unitsPerPixel = 1f / pixelsPerUnit;
            var verts = gen.verts;
            toFill.Clear();
            var quad = new UIVertex[4];
            for (int i = 0; i + 3 < verts.Count; i += 4)
            {
                for (int k = 0; k < 4; k++) { quad[k] = verts[i + k]; quad[k].position *= unitsPerPixel; }
                toFill.AddUIVertexQuad(quad);
            }
        }
    }
}
