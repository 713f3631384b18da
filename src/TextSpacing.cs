/*
 * Widens the spacing between characters of a UI Text by shifting mesh vertices. Line objects map
 * each line of the text to its run of six-per-character vertices in the triangle stream.
 * ModifyMesh then moves each character right in proportion to its position within its line and
 * writes the moved vertices back to the quad buffer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using SLua;

public class Line
{
    private int _startVertexIndex;
    private int _endVertexIndex;
    private int _vertexCount;

    public int StartVertexIndex
    {
        get { return _startVertexIndex; }
    }

    public int EndVertexIndex
    {
        get { return _endVertexIndex; }
    }

    public int VertexCount
    {
        get { return _vertexCount; }
    }

    public Line(int startVertexIndex, int length)
    {
        _startVertexIndex = startVertexIndex;
        // Each character takes six stream vertices (two triangles). For example, start 0 and
        // length 3 give an end of 17 and a count of 18.
        _endVertexIndex = length * 6 - 1 + startVertexIndex;
        _vertexCount = length * 6;
    }
}

/// <summary>
/// Text spaceing增加字间距.
/// Text spaceing this component can change the space between chars easily.
/// </summary>
[AddComponentMenu("UI/Effects/TextSpacing")]
[CustomLuaClass]
public class TextSpacing : BaseMeshEffect
{

    /// <summary>
    /// Extra horizontal offset added per character step, in local units.
    /// </summary>
    public float _textSpacing = 1.0f;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
        {
            return;
        }
        Text text = GetComponent<Text>();
        if (text == null)
        {
            Debug.LogError("Missing Text component");
            return;
        }
        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);
        // Every line except the last counts one extra character for its newline. For example,
        // "ab\ncd" gives Line(0,3) for vertices 0–17 and Line(18,2) for vertices 18–29.
        string[] lines = text.text.Split('\n');
        Line[] lns = new Line[lines.Length];
        for (int i = 0; i < lns.Length; i++)
        {
            if (i == 0)
            {
                lns[i] = new Line(0, lines[i].Length + 1);
            }
            else if (i > 0 && i < lns.Length - 1)
            {
                lns[i] = new Line(lns[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
            }
            else
            {
                lns[i] = new Line(lns[i - 1].EndVertexIndex + 1, lines[i].Length);
            }
        }
        for (int i = 0; i < lns.Length; i++)
        {
            // Starting six vertices in leaves the first character of each line unmoved.
            for (int j = lns[i].StartVertexIndex + 6; j <= lns[i].EndVertexIndex; j++)
            {
                // Skips indexes outside the stream when the string length and the vertex count
                // differ.
                if (j >= 0 && j < verts.Count)
                {
                    UIVertex v = verts[j];
                    // The integer division gives the character's index within its line. For
                    // example, j=14 with start 0 is character 2, so it shifts by 2 × spacing.
                    v.position += new Vector3(_textSpacing * ((j - lns[i].StartVertexIndex) / 6), 0, 0);
                    verts[j] = v;
                    // Stream order per quad is 0,1,2,2,3,0, so stream slots 0–2 map to quad
                    // vertices 0–2, slot 4 maps to quad vertex 3, and slots 3 and 5 are
                    // duplicates.
                    if (j % 6 <= 2)//1和4号点 因为这个地方有左右两个三角形，修改一个点的话 会仅仅是一个三角形一个长边而已 必须得吧两个三角形用到的一起改了 就可以了。
                    {
                        vh.SetUIVertex(v, j / 6 * 4 + j % 6);
                    }

                    if (j % 6 == 4)//5号点
                    {
                        vh.SetUIVertex(v, j / 6 * 4 + j % 6 - 1);
                    }
                }
            }
        }
    }
}
