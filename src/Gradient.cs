/*
 * A UI mesh effect that recolours each vertex by interpolating between EndColor and StartColor
 * along y or along x. ModifyMesh first scans the vertex stream for the element's extents. It then
 * rewrites every vertex colour through the VertexHelper. CustomLuaClass makes the class available
 * to SLua scripts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SLua;

[AddComponentMenu("UI/Effects/Gradient")]
[CustomLuaClass]
public class Gradient : BaseMeshEffect
{
    public enum Type
    {
        Vertical,
        Horizontal,
    }

    [SerializeField]
    public Type GradientType;
    //第一颜色，第二颜色
    public Color32 StartColor = Color.white;
    public Color32 EndColor = Color.black;
    //渐变偏移
    [SerializeField, Range(-1.5f, 1.5f)]
    public float Offset = 0f;


    public override void ModifyMesh(VertexHelper helper)
    {
        // The early return also guarantees the stream below is not empty, so vertexList[0] exists.
        if (!IsActive() || helper.currentVertCount == 0)
            return;
        List<UIVertex> vertexList = new List<UIVertex>();

        // The stream lists triangle vertices and can repeat positions, which does not change the
        // extents; colours are then written per helper vertex, using currentVertCount rather than
        // this count.
        helper.GetUIVertexStream(vertexList);
        int count = vertexList.Count;

        switch (GradientType)
        {
            case Type.Vertical:
                {
                    float bottomY = vertexList[0].position.y;
                    float topY = vertexList[0].position.y;
                    float y = 0;
                    // Index 0 seeds both bounds, so the scan runs down to index 1 only.
                    for (int i = count - 1; i >= 1; --i)
                    {
                        y = vertexList[i].position.y;
                        if (y > topY)
                        {
                            topY = y;
                        }
                        else if (y < bottomY)
                        {
                            bottomY = y;
                        }
                    }

                    // Stores the reciprocal of the height, so each vertex needs only one multiply
                    // to get its position from 0 to 1; a flat element takes 0 so all its vertices
                    // get the bottom colour.
                    float uiElementHeight = topY > bottomY ? 1 / (topY - bottomY) : 0;
                    UIVertex vertex = new UIVertex();
                    for (int i = 0; i < helper.currentVertCount; ++i)
                    {
                        helper.PopulateUIVertex(ref vertex, i);
                        //修改Top和Bottom的颜色值
                        vertex.color = Color32.Lerp(EndColor, StartColor, (vertex.position.y - bottomY) * uiElementHeight - Offset);
                        helper.SetUIVertex(vertex, i);
                    }
                }
                break;
            case Type.Horizontal:
                {
                    //修改Left和Right的颜色值
                    float leftX = vertexList[0].position.x;
                    float rightX = vertexList[0].position.x;
                    float x = 0;
                    for (int i = count - 1; i >= 1; --i)
                    {
                        x = vertexList[i].position.x;
                        if (x > rightX)
                        {
                            rightX = x;
                        }
                        else if (x < leftX)
                        {
                            leftX = x;
                        }
                    }

                    // Zero width gives factor 0, so t is just -Offset for every vertex, as in the
                    // vertical case.
                    float uiElementWidth = rightX > leftX ? 1 / (rightX - leftX) : 0;
                    UIVertex vertex = new UIVertex();
                    for (int i = 0; i < helper.currentVertCount; ++i)
                    {
                        helper.PopulateUIVertex(ref vertex, i);
                        // Left edge gets EndColor and right edge StartColor, both shifted by
                        // Offset.
                        vertex.color = Color32.Lerp(EndColor, StartColor, (vertex.position.x - leftX) * uiElementWidth - Offset);
                        helper.SetUIVertex(vertex, i);
                    }
                }
                break;
            default:
                break;
        }
    }
}
