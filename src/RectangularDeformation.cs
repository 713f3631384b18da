/*
 * Bends UI meshes to fit a four-corner quad. Each RectangularDeformation registers with its group
 * in Awake and leaves it in OnDestroy. ModifyMesh scales and rotates each vertex, shifts it into
 * the group's space, maps it through group.Convert and shifts it back. Convert places the point as
 * a fraction of the group's rect, lerps along rect edges whose corners carry the RectStuct
 * offsets, and intersects the resulting horizontal and vertical lines with Line2D. ReFlash marks
 * members' graphics vertex-dirty so that they rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using SLua;


[CustomLuaClass]
public class RectangularDeformation : BaseMeshEffect
{
    public RectangularDeformationGroup group;
    public float rotate = 0;
    public float scale = 1f;

    protected override void Awake()
    {
        base.Awake();
        group.AddRectangularDeformation(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        group.RemoveRectangularDeformation(this);
    }

    /// <summary>
    /// Turns point counterclockwise about the origin by seta degrees. For example, (1, 0) at 90
    /// gives (0, 1).
    /// </summary>
    public static Vector2 Rotate(Vector2 point, float seta)
    {
        seta = seta / 180f * Mathf.PI;
        return new Vector2(
            Mathf.Cos(seta) * point.x - Mathf.Sin(seta) * point.y,
            Mathf.Sin(seta) * point.x + Mathf.Cos(seta) * point.y
        );
    }

    //修改顶点。
    public override void ModifyMesh(VertexHelper vh)
    {
        // The offset is the graphic's bounds center in group space, so Convert sees group
        // coordinates while the vertices stay local.
        Bounds bound = RectTransformUtility.CalculateRelativeRectTransformBounds(group.transform, transform);
        Vector2 offset = new Vector2(bound.center.x, bound.center.y);

        List<UIVertex> streams = new List<UIVertex>();
        vh.GetUIVertexStream(streams);
        UIVertex vertex = new UIVertex();
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref vertex, i);
            Vector2 originp = new Vector2(vertex.position.x, vertex.position.y);
            // Scale and rotation act around this graphic's own local origin, before the group
            // mapping.
            originp *= scale;
            originp = Rotate(originp, rotate);
            originp = group.Convert(originp + offset) - offset;
            vertex.position = new Vector3(originp.x, originp.y, vertex.position.z);
            vh.SetUIVertex(vertex, i);
        }
    }
}

/// <summary>
/// Per-corner offsets added to the group's rect corners in Convert. All zero leaves every point
/// where it was.
/// </summary>
[Serializable]
public struct RectStuct
{
    public Vector2 LeftBottom;
    public Vector2 RightBottom;
    public Vector2 LeftTop;
    public Vector2 RightTop;

    private RectStuct(Vector2 _LeftBottom, Vector2 _RightBottom, Vector2 _LeftTop, Vector2 _RightTop)
    {
        LeftBottom = _LeftBottom;
        RightBottom = _RightBottom;
        LeftTop = _LeftTop;
        RightTop = _RightTop;
    }
}

/// <summary>
/// The line kx*x + ky*y + c = 0.
/// </summary>
public class Line2D
{
    public float kx;
    public float ky;
    public float c;

    public Line2D(float _kx, float _ky, float _c)
    {
        kx = _kx;
        ky = _ky;
        c = _c;
    }

    /// <summary>
    /// (kx, ky) is perpendicular to b - a, and c makes a satisfy the equation. For example, (0,0)
    /// and (1,0) give 0, 1, 0, which is the line y = 0.
    /// </summary>
    public Line2D(Vector2 a, Vector2 b)
    {
        kx = a.y - b.y;
        ky = b.x - a.x;
        c = -kx * a.x - ky * a.y;
    }

    /// <summary>
    /// Eliminates one variable at a time by scaling each line by the other's coefficients and
    /// subtracting. For example, y = 0 with x - 2 = 0 gives (2, 0). Lines with proportional kx, ky
    /// log an error.
    /// </summary>
    public static Vector2 PointOfIntersection(Line2D a, Line2D b)
    {
        Line2D l1 = a * b.kx;
        Line2D l2 = a * b.ky;
        Line2D l3 = b * a.kx;
        Line2D l4 = b * a.ky;
        if (a.kx * b.ky == b.kx * a.ky)
        {
            GameDebug.LogError("没有交点");
        }

        float y = (l1.c - l3.c) / (l3.ky - l1.ky);
        float x = (l2.c - l4.c) / (l4.kx - l2.kx);
        return new Vector2(x, y);
    }

    public static Line2D operator *(Line2D lhs, float f)
    {
        return new Line2D(lhs.kx * f, lhs.ky * f, lhs.c * f);
    }

    public static Vector2 PointOfIntersection(Vector2 a, Vector2 b, Vector2 a1, Vector2 b1)
    {
        return PointOfIntersection(new Line2D(a, b), new Line2D(a1, b1));
    }
}

public class RectangularDeformationGroup : UIBehaviour
{
    [HideInInspector]
    public List<RectangularDeformation> list = new List<RectangularDeformation>();

    public RectStuct rect;

    public void AddRectangularDeformation(RectangularDeformation rd)
    {
        // Only taken when rd's group is this one. A repeated Add of the same rd adds it again.
        if (rd.group == this)
        {
            list.Add(rd);
        }
    }

    public void RemoveRectangularDeformation(RectangularDeformation rd)
    {
        if (list.Contains(rd))
        {
            list.Remove(rd);
        }
    }

    /// <summary>
    /// Marks each member still pointing here as vertex-dirty, so its ModifyMesh reruns. Members
    /// whose group now names another group are collected and removed afterward, since the list
    /// can't change during foreach.
    /// </summary>
    public void ReFlash()
    {
        List<RectangularDeformation> newList = new List<RectangularDeformation>();
        foreach (var v in list)
        {
            if (v.group == this)
            {
                Graphic g = v.GetComponent<Graphic>();
                if (g != null)
                {
                    g.SetVerticesDirty();
                }
            }
            else
            {
                newList.Add(v);
            }
        }

        foreach (var v in newList)
        {
            list.Remove(v);
        }
    }

    /// <summary>
    /// Rect edges relative to the pivot, as (left, bottom, right, top). For example, 200x100 with
    /// pivot (0.5, 0.5) gives (-100, -50, 100, 50).
    /// </summary>
    protected Vector4 GetOldVector()
    {
        RectTransform t = transform as RectTransform;
        Vector4 o = new Vector4(0, 0, 1, 1);
        o.x -= t.pivot.x;
        o.y -= t.pivot.y;
        o.z -= t.pivot.x;
        o.w -= t.pivot.y;
        o.x *= t.rect.width;
        o.y *= t.rect.height;
        o.z *= t.rect.width;
        o.w *= t.rect.height;
        return o;
    }

    private Vector2 JiaoDian(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
    {
        return Vector2.zero;
    }

    /// <summary>
    /// mxy is pos as a fraction of the rect, and the lerps are unclamped so that outside points
    /// extend the edges. For example, with rect (-100, -50, 100, 50), pos (50, 0) and only RightTop
    /// offset by (20, 0), the horizontal line is y = 0 and the vertical line runs through (50, -50)
    /// and (65, 50), giving (57.5, 0).
    /// </summary>
    public Vector2 Convert(Vector2 pos)
    {
        Vector4 oldRect = GetOldVector();
        Vector2 mxy = new Vector2(
            (pos.x - oldRect.x) / (oldRect.z - oldRect.x),
            (pos.y - oldRect.y) / (oldRect.w - oldRect.y));

        var left = Vector2.LerpUnclamped(rect.LeftBottom + new Vector2(oldRect.x, oldRect.y),
            rect.LeftTop + new Vector2(oldRect.x, oldRect.w), mxy.y);
        var right = Vector2.LerpUnclamped(rect.RightBottom + new Vector2(oldRect.z, oldRect.y),
            rect.RightTop + new Vector2(oldRect.z, oldRect.w), mxy.y);
        var bottom = Vector2.LerpUnclamped(rect.LeftBottom + new Vector2(oldRect.x, oldRect.y),
            rect.RightBottom + new Vector2(oldRect.z, oldRect.y), mxy.x);
        var top = Vector2.LerpUnclamped(rect.LeftTop + new Vector2(oldRect.x, oldRect.w),
            rect.RightTop + new Vector2(oldRect.z, oldRect.w), mxy.x);

        Line2D horizontal = new Line2D(left, right);
        Line2D vertical = new Line2D(bottom, top);
        return Line2D.PointOfIntersection(horizontal, vertical);
    }
}
