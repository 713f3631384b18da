using UnityEngine;

/// <summary>
/// Lays out the active children in one row, each after the previous one's width plus spacing,
/// along X to the right or along Y downwards.
/// </summary>
public class GridChildGroup : MonoBehaviour
{
    public enum Axis
    {
        X_axle,
        Y_axle
    }

    public Axis axis = Axis.X_axle;

    public float spacing;

    [ContextMenu("ReFlash")]
    public void ReFlash()
    {
        float offset = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform child = transform.GetChild(i) as RectTransform;
            if (child == null || !child.gameObject.activeSelf)
            {
                continue;
            }
            if (axis == Axis.X_axle)
            {
                child.anchoredPosition = new Vector2(offset, child.anchoredPosition.y);
                offset += child.rect.width + spacing;
            }
            else
            {
                child.anchoredPosition = new Vector2(child.anchoredPosition.x, -offset);
                offset += child.rect.height + spacing;
            }
        }
    }
}
