/*
 * Renders text with inline image, button and underline tags. UpdateImage, run from
 * SetVerticesDirty, matches image tags and loads sprites into pooled child Images. On each mesh
 * rebuild the tags are stripped from m_Text, images becoming runs of S filler, while character
 * ranges are recorded; the base Text lays out that stripped string and the markup is then
 * restored. The ranges, mapped to four vertices per character, position the images, add underline
 * quads and build per-line click rectangles that OnPointerClick tests to call onClick with a
 * button's name.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TextPic : Text, IPointerClickHandler
    {

    /// <summary>
    /// Width and height accept decimals and a trailing percent sign, which makes them a share of
    /// the font size (see ParseSize).
    /// </summary>
    public static readonly Regex s_Regex_Image = new Regex(@"<image source=(.+?) width=(\d*\.?\d+%?) height=(\d*\.?\d+%?)/>", RegexOptions.IgnoreCase);
    /// <summary>
    /// Group 1 is the button name passed to onClick, group 2 the visible label.
    /// </summary>
    public static readonly Regex s_Regex_Btn = new Regex(@"<button name=(.+?)>(.+?)</button>", RegexOptions.IgnoreCase);
    /// <summary>
    /// Group 1 is the underlined text; the tags themselves are dropped from the layout.
    /// </summary>
    public static readonly Regex s_Regex_Line = new Regex(@"<line>(.+?)</line>", RegexOptions.IgnoreCase);


    /// <summary>
    /// Slot i shows the i-th image tag; extra slots stay disabled.
    /// </summary>
    private readonly List<Image> m_ImagesPool = new List<Image>();
    /// <summary>
    /// Click rectangles, one per button per line it spans, rebuilt by SetBtnMesh.
    /// </summary>
    private readonly List<TxtBtnRange> m_ButtonPool = new List<TxtBtnRange>();
    /// <summary>
    /// Vertex index of the first filler character's first vertex for each image, paired by position
    /// with m_ImagesVertexEndIndex.
    /// </summary>
    private readonly List<int> m_ImagesVertexStartIndex = new List<int>();
    private readonly List<int> m_ImagesVertexEndIndex = new List<int>();
    /// <summary>
    /// Filler string per image tag, filled by GetImageVectex and read by RePlaceImage so later
    /// passes measure positions with images at their rendered width.
    /// </summary>
    private readonly List<string> m_ImageSpace = new List<string>();
    /// <summary>
    /// Inclusive character ranges, in the stripped text, of underline and button tags.
    /// </summary>
    private readonly List<TxtRenge> m_LineRange = new List<TxtRenge>();
    private readonly List<TxtRenge> m_BtnRange = new List<TxtRenge>();
    /// <summary>
    /// Kept per label and refreshed on every dirty mark.
    /// </summary>
    private Vector3 _Size = new Vector3();
    private CharacterInfo _Uv = new CharacterInfo();
    private MatchCollection m_collectionMatch_Image;
    private MatchCollection m_collectionMatch_Button;
    private MatchCollection m_collectionMatch_Line;
    /// <summary>
    /// Last text handled by UpdateImage, so repeated dirty marks with the same text don't reload
    /// sprites.
    /// </summary>
    private string m_strOldText;

    /// <summary>
    /// 脏标记，强制刷新
    /// </summary>
    public override void SetVerticesDirty()
    {
        // Without a font nothing is marked dirty and no images are updated.
        if (font != null)
        {
            // Puts the block glyph into the font texture at this size so underline quads built
            // from it find valid UVs.
            font.RequestCharactersInTexture("█", fontSize);
            font.GetCharacterInfo('█', out _Uv, fontSize);
            // Underline offset unit: 8% of the font size, e.g. 2.4 at size 30.
            _Size = new Vector3(0, fontSize * 0.08f);
            base.SetVerticesDirty();
            UpdateImage();
        }
    }

    public Action<string> onClick;

    /// <summary>
    /// Runs on each dirty mark but returns at once when text is unchanged; otherwise it hides every
    /// slot and hands slots to the image tags in order.
    /// </summary>
    protected void UpdateImage()
    {
        if(m_strOldText == text)
        {
            return;
        }
        m_strOldText = text;

        // Matches are taken from text with all markup, so index i lines up with the i-th image
        // tag.
        m_collectionMatch_Image = s_Regex_Image.Matches(text);
        //隐藏所有图片，由文中图片标签取出相应的sprite赋值到第一个激活的图片中
        for (int i = 0; i < m_ImagesPool.Count; i++)
        {
            m_ImagesPool[i].enabled = false;
        }

        for (int i = 0; i < m_collectionMatch_Image.Count; i++)
        {
            // The pool is seeded once from existing active child Images before any new ones are
            // created.
            if (m_ImagesPool.Count == 0)
            {
                var arr = GetComponentsInChildren<Image>();
                for (int k = 0; k < arr.Length; k++)
                {
                    m_ImagesPool.Add(arr[k]);
                }
            }
            // More tags than slots: a new Image is created and parented to this text.
            if (i > m_ImagesPool.Count - 1)
            {
                DefaultControls.Resources resource = new DefaultControls.Resources();
                GameObject imageGo = DefaultControls.CreateImage(resource);
                imageGo.layer = gameObject.layer;
                RectTransform rt = imageGo.transform as RectTransform;
                if (rt)
                {
                    rt.SetParent(rectTransform);
                    rt.localPosition = Vector3.zero;
                    rt.localRotation = Quaternion.identity;
                    rt.localScale = Vector3.one;
                }
                m_ImagesPool.Add(imageGo.GetComponent<Image>());
            }
            Match match = m_collectionMatch_Image[i];
            var spriteName = match.Groups[1].Value;
            float width = ParseSize(match.Groups[2].Value);
            float height = ParseSize(match.Groups[3].Value);
            var img = m_ImagesPool[i];
            // Sprites reload only when the slot shows a different sprite name; until a load
            // finishes the slot stays hidden.
            if( img.sprite == null || img.sprite.name != spriteName )
                {
                // Names containing an http or https scheme are downloaded as textures; other names
                // load through ResourcesMgr.
                if ( spriteName.Contains("http://") || spriteName.Contains("https://") )
                    {
                // The callback captures this slot and the tags it was started for; a download that
                // finishes after the text changed is dropped.
                var matches = m_collectionMatch_Image;
                GameDownLoad.Instance.DownloadTexture(spriteName, (texture) => {
                        if (matches != m_collectionMatch_Image) return;
                        var sprite = GameUtils.ToSprite(texture);
                        if (sprite != null)
                            {
                            img.sprite = sprite;
                            img.enabled = true;
                            }else
                            {
                            img.sprite = null;
                            img.enabled = false;
                            }
                    });
                    }else
                    {
                    // Both a null result and the failure callback leave the slot hidden with no
                    // sprite.
                    ResourcesMgr.LoadSprite(spriteName, (obj) =>
                        {
                        if (obj != null)
                            {
                            img.sprite = obj as Sprite;
                            img.enabled = true;
                            }
                        else
                            {
                            img.sprite = null;
                            img.enabled = false;
                            }
                        }, () => { img.sprite = null; img.enabled = false; });
                    }
                }
            else { img.enabled = true; }
            // Anchoring at the text's pivot puts anchoredPosition in the same space as the mesh
            // vertices, which SetImageMesh relies on.
            img.rectTransform.anchorMax = this.rectTransform.pivot;
            img.rectTransform.anchorMin = this.rectTransform.pivot;
            img.rectTransform.sizeDelta = new Vector2(width, height);
            img.rectTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Reads an image tag's width or height; with a trailing percent sign it is that share of the
    /// font size, e.g. 50% of size 30 gives 15.
    /// </summary>
    private float ParseSize(string value)
    {
        return value.EndsWith("%") ? float.Parse(value.TrimEnd('%')) * fontSize / 100 : float.Parse(value);
    }

    /// <summary>
    /// Each rebuild recomputes every range from scratch, since the generated layout can change with
    /// size or text.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        string txt = m_Text;
        m_LineRange.Clear();
        m_BtnRange.Clear();
        m_ImagesVertexStartIndex.Clear();
        m_ImagesVertexEndIndex.Clear();
        // Must run first: it fills m_ImageSpace, which the replacements inside the two later
        // passes use.
        GetImageVectex();
        GetLineVectex();
        // Leaves m_Text with every tag stripped and images as filler; that is the string the base
        // class lays out.
        GetBtnVectex();
        toFill.Clear();
        base.OnPopulateMesh(toFill);
        // Restores the markup so the next rebuild and reads of text still see the tags.
        m_Text = txt;
        // These run after base generation because all three read positions of the glyph vertices
        // just built.
        SetImageMesh(toFill);
        SetBtnMesh(toFill);
        SetLineMesh(toFill);
    }

    /// <summary>
    /// 删除image标记，用imgStr填充，并记录位置
    /// </summary>
    public void GetImageVectex()
    {
        //计算填充符Str的宽度
        float spaceWidth = cachedTextGenerator.GetPreferredWidth("S", GetGenerationSettings(new Vector2(100, 100)));
        string oldText = m_Text;
        // Buttons and underlines are stripped before the image search so indices match the
        // stripped layout.
        RePlaceBtn();
        RePlaceLine();
        // Each tag becomes a three-character marker; each loop pass finds the first remaining
        // marker.
        m_Text = s_Regex_Image.Replace(m_Text, "$##");
        m_ImageSpace.Clear();
        // Null until UpdateImage has run; then no image ranges are recorded.
        if (m_collectionMatch_Image == null)
        {
            return;
        }
        for (int i = 0; i < m_collectionMatch_Image.Count; i++)
        {
            int index = m_Text.IndexOf("$##");
            if (index > -1)
            {
                // Filler length is the image width over the S width, rounded up: width 45 with S
                // width 10 gives 5 characters.
                float space = Mathf.Ceil(ParseSize(m_collectionMatch_Image[i].Groups[2].Value) / spaceWidth);

                string imgStr = "";
                m_ImagesVertexStartIndex.Add(index * 4);
                // Four vertices per character: a tag at index 5 with 4 filler characters covers
                // vertices 20 through 35.
                m_ImagesVertexEndIndex.Add(((index + ((int)space) - 1) * 4) + 3);
                while (space-- > 0)
                {
                    imgStr += "S";
                }
                m_ImageSpace.Add(imgStr);
                // Swapping the marker for its filler before the next search shifts later markers
                // to their final indices.
                m_Text = m_Text.Substring(0, index) + imgStr + m_Text.Substring(index + 3);
            }
        }
        // The markup is restored; only the recorded indices and fillers are kept.
        m_Text = oldText;
    }

    /// <summary>
    /// 删除线标签，并记录线的开始结束位置
    /// </summary>
    public void GetLineVectex()
    {
        string oldText = m_Text;
        RePlaceBtn();
        RePlaceImage();
        int startIndex = 0;
        m_collectionMatch_Line = s_Regex_Line.Matches(text);
        for (int i = 0; i < m_collectionMatch_Line.Count; i++)
        {
            string str = m_collectionMatch_Line[i].Groups[1].Value;
            // Each pass replaces the first remaining line tag with its inner text. Later tags are
            // still in m_Text but only follow the found index, so that index already matches the
            // stripped text: "ab<line>cd</line>" gives range 2 to 3.
            m_Text = s_Regex_Line.Replace(m_Text, str, 1);
            // Searching from just past the previous range keeps repeated words from matching an
            // earlier occurrence.
            int index = m_Text.IndexOf(str, startIndex);
            int end = index + str.Length - 1;
            startIndex = end + 1;
            TxtRenge renge = new TxtRenge(index, end);
            // For underlines attrs holds the inner text; only buttons read it.
            renge.attrs = m_collectionMatch_Line[i].Groups[1].Value;
            m_LineRange.Add(renge);

        }
        m_Text = oldText;
    }

    /// <summary>
    /// 删除button标记，并记录button的的开始结束位置
    /// </summary>
    public void GetBtnVectex()
    {
        RePlaceLine();
        RePlaceImage();
        int startIndex = 0;
        // Same search as GetLineVectex, but each range's attrs take the button name from group 1.
        m_collectionMatch_Button = s_Regex_Btn.Matches(text);
        for (int i = 0; i < m_collectionMatch_Button.Count; i++)
        {
            string str = m_collectionMatch_Button[i].Groups[2].Value;
            m_Text = s_Regex_Btn.Replace(m_Text, str, 1);
            int index = m_Text.IndexOf(str, startIndex);
            int end = index + str.Length - 1;
            startIndex = end + 1;
            TxtRenge renge = new TxtRenge(index, end);
            renge.attrs = m_collectionMatch_Button[i].Groups[1].Value;
            m_BtnRange.Add(renge);
        }
    }

    /// <summary>
    /// 重新替换image标记 (和image标记的匹配有关，如果先匹配button会影响image)
    /// </summary>
    public void RePlaceImage()
    {
        // Leaves m_Text unchanged while no image tags have been matched.
        if (m_collectionMatch_Image != null)
        {
            for (int i = 0; i < m_collectionMatch_Image.Count; i++)
            {
                // Each pass replaces the first remaining image tag with its own filler.
                m_Text = s_Regex_Image.Replace(m_Text, m_ImageSpace[i], 1);
            }
        }
    }

    /// <summary>
    /// 删除线标记
    /// </summary>
    public void RePlaceLine()
    {
        // RePlaceLine and RePlaceBtn match against text, which keeps the markup, and strip m_Text
        // one tag at a time in order.
        m_collectionMatch_Line = s_Regex_Line.Matches(text);
        for (int i = 0; i < m_collectionMatch_Line.Count; i++)
        {
            string str = m_collectionMatch_Line[i].Groups[1].Value;
            m_Text = s_Regex_Line.Replace(m_Text, str, 1);
        }
    }

    /// <summary>
    /// 删除按钮标记
    /// </summary>
    public void RePlaceBtn()
    {
        m_collectionMatch_Button = s_Regex_Btn.Matches(text);
        for (int i = 0; i < m_collectionMatch_Button.Count; i++)
        {
            string str = m_collectionMatch_Button[i].Groups[2].Value;
            m_Text = s_Regex_Btn.Replace(m_Text, str, 1);
        }
    }

    /// <summary>
    /// 使用记录Image的顶点数据来设置记录的image位置
    /// </summary>
    /// <param name="toFill"></param>
    public void SetImageMesh(VertexHelper toFill)
    {
        // Each image is placed at its first filler character, then its filler glyphs are
        // collapsed.
        UIVertex vert = new UIVertex();     //图片偏移的计算
        for (int i = 0; i < m_ImagesVertexStartIndex.Count; i++)
        {
            int startIndex = m_ImagesVertexStartIndex[i];
            // Skips images whose filler lies past the generated vertices, e.g. when the text is
            // truncated, and slots whose Image was destroyed.
            if (startIndex < toFill.currentVertCount && m_ImagesPool[i])
            {
                // Vertex 3 of a character quad is its bottom-left corner; the image centre goes
                // half its size up and right of it: corner (10,-20) and size 40x30 give (30,-5).
                toFill.PopulateUIVertex(ref vert, startIndex + 3);
                //根据image开始标记的左下角，和image的锚点计算相应的位置。
                m_ImagesPool[i].rectTransform.anchoredPosition = new Vector2
                    (vert.position.x + m_ImagesPool[i].rectTransform.sizeDelta.x / 2, vert.position.y + m_ImagesPool[i].rectTransform.sizeDelta.y / 2);
                m_ImagesPool[i].rectTransform.localScale = Vector3.one;

                // Clamped to the last generated vertex when the filler runs past the end of the
                // mesh.
                int endIndex = m_ImagesVertexEndIndex[i] >= toFill.currentVertCount ? toFill.currentVertCount - 1 : m_ImagesVertexEndIndex[i];
                //取得img位置的第一个字的左下角 设置整个img所在的高度，使文字在一个水平高度
                toFill.PopulateUIVertex(ref vert, startIndex + 3);
                Vector3 tmp = vert.position;
                toFill.PopulateUIVertex(ref vert, endIndex);
                // Every vertex before endIndex is moved to one point (the x of endIndex, the y of
                // the start corner), so the filler quads have no area and their S glyphs don't
                // show under the image.
                for (int idx = startIndex; idx < endIndex; idx++)
                {
                    vert.position = new Vector3(vert.position.x, tmp.y);
                    toFill.SetUIVertex(vert, idx);
                }
            }
        }
    }

    /// <summary>
    /// 设置下划线
    /// </summary>
    /// <returns></returns>
    public void SetLineMesh(VertexHelper toFill)
    {
        // Characters with quads in the mesh; range ends are compared to this count.
        int count = toFill.currentVertCount / 4;        //顶点数/4
        List<UILineInfo> lines = new List<UILineInfo>();
        cachedTextGenerator.GetLines(lines);
        // A sentinel line starting at count gives the last real line an end, so lines[i + 1]
        // exists in the loops.
        UILineInfo end = new UILineInfo();
        end.startCharIdx = count;
        lines.Add(end);

        UIVertex[] vertex = new UIVertex[4];
        if (m_LineRange.Count > 0)
        {
            // Underlining stops entirely when the first range starts beyond the generated
            // vertices.
            if (m_LineRange[0] == null || (m_LineRange[0] != null && toFill.currentVertCount < ((m_LineRange[0].start) * 4) + 3))
            {
                return;
            }
            toFill.PopulateUIVertex(ref vertex[0], (m_LineRange[0].start) * 4);
            toFill.PopulateUIVertex(ref vertex[1], (m_LineRange[0].start) * 4 + 1);
            toFill.PopulateUIVertex(ref vertex[2], (m_LineRange[0].start) * 4 + 2);
            toFill.PopulateUIVertex(ref vertex[3], (m_LineRange[0].start) * 4 + 3);
        }
        Vector3 v0 = new Vector3();
        UIVertex uiStart = new UIVertex();
        UIVertex uiEnd = new UIVertex();

        // Colours are read from the generator's vertices, by the same four-per-character index.
        IList<UIVertex> verts = cachedTextGenerator.verts;
        for (int j = 0; j < m_LineRange.Count; j++)
        {
            var startCharIndex = m_LineRange[j].start;
            var endCharIndex = m_LineRange[j].end;
            if (startCharIndex < toFill.currentVertCount)
            {
                for (int i = 0; i < lines.Count - 1; i++)
                {
                    if (startCharIndex < lines[i + 1].startCharIdx && startCharIndex >= lines[i].startCharIdx)
                    {
                        // Rebuilds the quad from the block glyph, tinted with the start
                        // character's colour.
                        GetLineVertex(verts[startCharIndex * 4 + 3].color, ref vertex);
                        toFill.PopulateUIVertex(ref uiStart, startCharIndex * 4 + 3);
                        if (lines[i + 1].startCharIdx - 1 < 0)
                        {
                            break;
                        }
                        // Index 2 is the bottom-right of the line's last character, whose y gives
                        // the band's base height.
                        toFill.PopulateUIVertex(ref uiEnd, (lines[i + 1].startCharIdx - 1) * 4 + 2);
                        v0 = new Vector3(uiStart.position.x, uiEnd.position.y);
                        // The band lies 3 to 2 size units below that: at font size 30, from 7.2 to
                        // 4.8 units down.
                        vertex[0].position = v0 - 3 * _Size;
                        vertex[3].position = v0 - 2 * _Size;
                        for (int k = i + 1; k < lines.Count; k++)
                        {
                            // lines[k].startCharIdx - 1 is the last character of line k - 1; if it
                            // comes before the range end, the range wraps past that line.
                            if (lines[k].startCharIdx - 1 < endCharIndex)
                            {
                                // The quad is closed at that line's last character and a new one
                                // opened at the start of line k, tinted with the range end's
                                // colour.
                                if (endCharIndex < count)
                                {
                                    toFill.PopulateUIVertex(ref uiStart, ((lines[k].startCharIdx - 1) * 4) + 2);
                                    vertex[1].position = uiStart.position - 3 * _Size;
                                    vertex[2].position = uiStart.position - 2 * _Size;
                                    // Left corners take the right corners' height so every band is
                                    // flat.
                                    vertex[0].position.y = vertex[1].position.y;
                                    vertex[3].position.y = vertex[2].position.y;
                                    toFill.AddUIVertexQuad(vertex.Clone() as UIVertex[]);
                                    GetLineVertex(verts[endCharIndex * 4].color, ref vertex);
                                    toFill.PopulateUIVertex(ref uiStart, lines[k].startCharIdx * 4 + 3);
                                    if (lines[k + 1].startCharIdx - 1 < 0)
                                    {
                                        break;
                                    }
                                    toFill.PopulateUIVertex(ref uiEnd, (lines[k + 1].startCharIdx - 1) * 4 + 2);
                                    v0 = new Vector3(uiStart.position.x, uiEnd.position.y);
                                    vertex[0].position = v0 - 3 * _Size;
                                    vertex[3].position = v0 - 2 * _Size;
                                    continue;
                                }
                                else
                                {
                                    // Range end beyond the rendered characters: the band closes at
                                    // the last one.
                                    toFill.PopulateUIVertex(ref uiStart, ((count - 1) * 4) + 2);
                                    vertex[1].position = uiStart.position - 3 * _Size;
                                    vertex[2].position = uiStart.position - 2 * _Size;
                                    vertex[0].position.y = vertex[1].position.y;
                                    vertex[3].position.y = vertex[2].position.y;
                                    toFill.AddUIVertexQuad(vertex.Clone() as UIVertex[]);
                                }
                            }
                            else
                            {
                                // Range ends on this line: the band closes at its end character.
                                int endLine = endCharIndex <= count - 1 ? endCharIndex : count - 1;
                                toFill.PopulateUIVertex(ref uiStart, (endLine) * 4 + 2);
                                vertex[1].position = uiStart.position - 3 * _Size;
                                vertex[2].position = uiStart.position - 2 * _Size;
                                vertex[0].position.y = vertex[1].position.y;
                                vertex[3].position.y = vertex[2].position.y;
                                toFill.AddUIVertexQuad(vertex.Clone() as UIVertex[]);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    //创建button Rect
    public void SetBtnMesh(VertexHelper toFill)
    {
        // Rebuilt on every mesh pass, so rectangles from an earlier layout don't stay clickable.
        m_ButtonPool.Clear();
        int count = toFill.currentVertCount / 4;
        List<UILineInfo> lines = new List<UILineInfo>();
        cachedTextGenerator.GetLines(lines);
        UILineInfo end = new UILineInfo();
        end.startCharIdx = count;
        lines.Add(end);
        UIVertex vert = new UIVertex();
        for (int j = 0; j < m_BtnRange.Count; j++)
        {
            var startCharIndex = m_BtnRange[j].start;
            var endCharIndex = m_BtnRange[j].end;
            if (startCharIndex < toFill.currentVertCount)
            {
                for (int i = 0; i < lines.Count - 1; i++)
                {
                    if (startCharIndex < lines[i + 1].startCharIdx && startCharIndex >= lines[i].startCharIdx)
                    {
                        // One rectangle per line segment, each carrying the button name.
                        TxtBtnRange btnRange = new TxtBtnRange();
                        btnRange.btnName = m_BtnRange[j].attrs;
                        // Left edge from vertex 0 of the start character.
                        toFill.PopulateUIVertex(ref vert, startCharIndex * 4);
                        btnRange.minX = vert.position.x;
                        if (lines[i + 1].startCharIdx - 1 < 0)
                        {
                            break;
                        }
                        // Bottom from the line's last character; Height then extends it one font
                        // size up.
                        toFill.PopulateUIVertex(ref vert, (lines[i + 1].startCharIdx - 1) * 4 + 2);
                        btnRange.MinY = vert.position.y;
                        btnRange.Height = fontSize;
                        for (int k = i + 1; k < lines.Count; k++)
                        {
                            if (lines[k].startCharIdx - 1 < endCharIndex)
                            {
                                if (endCharIndex < count)
                                {
                                    // Right edge from vertex 1 of the line's last character; the
                                    // segment is stored and a new one begins on line k.
                                    toFill.PopulateUIVertex(ref vert, ((lines[k].startCharIdx - 1) * 4) + 1);
                                    btnRange.MaxX = vert.position.x;
                                    m_ButtonPool.Add(btnRange);
                                    btnRange = new TxtBtnRange();
                                    btnRange.btnName = m_BtnRange[j].attrs;
                                    toFill.PopulateUIVertex(ref vert, lines[k].startCharIdx * 4);
                                    btnRange.minX = vert.position.x;
                                    if (lines[k + 1].startCharIdx - 1 < 0)
                                    {
                                        break;
                                    }
                                    toFill.PopulateUIVertex(ref vert, (lines[k + 1].startCharIdx - 1) * 4 + 2);
                                    btnRange.MinY = vert.position.y;
                                    btnRange.Height = fontSize;
                                    continue;
                                }
                                else
                                {
                                    // Range past the rendered text: the segment ends at the last
                                    // character.
                                    toFill.PopulateUIVertex(ref vert, (count - 1) * 4 + 1);
                                    btnRange.MaxX = vert.position.x;
                                    m_ButtonPool.Add(btnRange);
                                }
                            }
                            else
                            {
                                int endLine = endCharIndex <= count - 1 ? endCharIndex : count - 1;
                                toFill.PopulateUIVertex(ref vert, (endLine) * 4 + 1);
                                btnRange.MaxX = vert.position.x;
                                // Flags a button that ends exactly on the last rendered character.
                                if (endCharIndex == count - 1)
                                {
                                    btnRange.isFull = true;
                                }
                                m_ButtonPool.Add(btnRange);
                            }
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 使用前四个顶点数据创建下划线
    /// </summary>
    /// <param name="vertexs"></param>
    public void GetLineVertex(UILineInfo line, ref UIVertex[] vertexs)
    {
        Debug.Log("height:" + line.height);
        Debug.Log("topY:" + line.topY);
        // Stacks the quad's corners at x 0, two at the line top scaled by the font size and two 2
        // units lower, with the block glyph's corner UVs cached in SetVerticesDirty.
        vertexs[0].position = new Vector3(0, line.topY * (fontSize + 2)  / line.height);
        vertexs[1].position = vertexs[0].position;
        vertexs[2].position = new Vector3(0, (line.topY * (fontSize + 2)  / line.height) - 2);
        vertexs[3].position = vertexs[2].position;
        vertexs[0].uv0 = _Uv.uvTopLeft;
        vertexs[1].uv0 = _Uv.uvTopRight;
        vertexs[2].uv0 = _Uv.uvBottomRight;
        vertexs[3].uv0 = _Uv.uvBottomLeft;
    }

    //取得下划线颜色和类型
    public void GetLineVertex(Color32 color, ref UIVertex[] vertexs)
    {
        // A separate one-character generator with this text's settings yields a single block glyph
        // quad without touching cachedTextGenerator.
        TextGenerationSettings setting = GetGenerationSettings(rectTransform.rect.size);
        TextGenerator gen = new TextGenerator(1);
        gen.Populate("█", setting);
        vertexs[0] = gen.verts[0];
        vertexs[1] = gen.verts[1];
        vertexs[2] = gen.verts[2];
        vertexs[3] = gen.verts[3];
        // Every corner samples the glyph's centre, inside the solid block, so the quad fills with
        // one flat texel.
        Vector2 center = (vertexs[0].uv0 + vertexs[1].uv0 + vertexs[2].uv0 + vertexs[3].uv0) / 4;
        vertexs[0].uv0 = center;
        vertexs[1].uv0 = center;
        vertexs[2].uv0 = center;
        vertexs[3].uv0 = center;
        // Vertex colour tints that flat sample.
        vertexs[0].color = color;
        vertexs[1].color = color;
        vertexs[2].color = color;
        vertexs[3].color = color;
    }


    public void OnPointerClick(PointerEventData eventData)
    {
        Vector2 lp;
        // Converts the press to this rect's local space, the space of the vertex positions the
        // rectangles came from.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out lp);
        for (int i = 0; i < m_ButtonPool.Count; i++)
        {
            // The first rectangle in pool order that contains the point wins; nothing fires when
            // onClick is unset.
            if (m_ButtonPool[i].range.Contains(lp) && onClick != null)
            {
                onClick(m_ButtonPool[i].btnName);
                return;
            }
        }
    }

    /// <summary>
    /// Inclusive character range in the stripped text; attrs holds a button name or an underline's
    /// inner text.
    /// </summary>
    public class TxtRenge
    {
        public int start;
        public int end;
        public string attrs;
        public TxtRenge(int _start, int _end)
        {
            start = _start;
            end = _end;
        }
    }

    /// <summary>
    /// A button's clickable rectangle on one line, built through write-only setters.
    /// </summary>
    public class TxtBtnRange
    {
        private Rect _range;
        public bool isFull = false;
        public string btnName;
        public Rect range
        {
            get { return _range; }
        }
        public float minX { set { _range.xMin = value; } }
        public float MaxX { set { _range.xMax = value; } }
        public float MinY { set { _range.yMin = value; } }
        /// <summary>
        /// Set after MinY: Rect's yMin setter keeps yMax, while height keeps yMin, so this order
        /// spans MinY to MinY + Height.
        /// </summary>
        public float Height { set { _range.height = value; } }
    }
}
