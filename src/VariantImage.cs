/*
 * Moves the image's mesh vertices by per-vertex offsets, letting a plain image be skewed or
 * tapered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class VariantImage : BaseMeshEffect
{
    public Vector2[] offset = new Vector2[4];

    public override void ModifyMesh(VertexHelper vh)
    {
        List<UIVertex> verts = new List<UIVertex>();
        vh.GetUIVertexStream(verts);

        UIVertex v = new UIVertex();
        // Stops at whichever is shorter, the vertex count or the offset array. Vertices past the
        // fourth are left untouched with the default four offsets.
        for (int i = 0; i < vh.currentVertCount && i < offset.Length; i++)
        {
            vh.PopulateUIVertex(ref v, i);
            v.position = v.position + new Vector3(offset[i].x,offset[i].y,0f);
            vh.SetUIVertex(v, i);
        }
    }
}
