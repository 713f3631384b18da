/*
 * Replaces an Image's generated mesh with one built from uvArray, holding normalized 0 to 1
 * points, and indexList, holding triangle indices; both must be filled before ModifyMesh runs.
 * Each point is placed around the local origin, scaled by sizeDelta, and given a UV inside the
 * sprite's rect within its texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


[RequireComponent(typeof(Image))]
public class CustomImage : BaseMeshEffect
{
    static private UIVertex vertice;
    protected Vector2[] uvArray;
    protected List<int> indexList;

    private Image image;
    protected CustomImage()
    {

    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        if (image == null)
        {
            image = GetComponent<Image>();
        }

        var uv = new Rect(0f, 0f, 1f, 1f);
        var sprite = image.sprite;

        if (sprite)
        {
            var outerUV = sprite.textureRect;
            var size = new Vector2(sprite.texture.width, sprite.texture.height);
            uv.xMin = outerUV.xMin / size.x;
            uv.xMax = outerUV.xMax / size.x;
            uv.yMin = outerUV.yMin / size.y;
            uv.yMax = outerUV.yMax / size.y;
        }

        var size2 = image.rectTransform.sizeDelta;
        var uiList = new List<UIVertex>(uvArray.Length);
        for (int i = 0; i < uvArray.Length; i++)
        {
            var xy = uvArray[i];
            // With sizeDelta 100 by 50, point (0, 0) sits at (-50, -25) with UV (uv.xMin,
            // uv.yMin), and point (1, 1) sits at (50, 25) with UV (uv.xMax, uv.yMax).
            vertice.position = new Vector3((xy.x - 0.5f) * size2.x, (xy.y - 0.5f) * size2.y);
            vertice.color = image.color;
            vertice.uv0 = new Vector2(xy.x * uv.xMax + (1 - xy.x) * uv.xMin,
                                       xy.y * uv.yMax + (1 - xy.y) * uv.yMin);
            uiList.Add(vertice);
        }

        vh.Clear();
        vh.AddUIVertexStream(uiList, indexList);
    }

}
