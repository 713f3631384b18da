/*
 * Moves this RectTransform so that a child shows inside view, which falls back to the parent. Each
 * SetChildAt method only stores a closure. LateUpdate runs it once and clears it, so the frame's
 * layout is in place and only the latest request runs. The closures compare the child's bounds
 * with the view's bounds, both in view space, and shift anchoredPosition by the overhang.
 */
using UnityEngine;

public class SetItemAtContentView : MonoBehaviour
{
    public Transform child;
    public Transform view;
    System.Action action;

    public void SetChildAtView(Transform child)
    {
        action = () =>
        {
            Bounds boundsview = RectTransformUtility.CalculateRelativeRectTransformBounds(view);
            Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(view, child);
            RectTransform self = transform as RectTransform;
            // An axis is only adjusted when the child fits in the view. For example, a view 200
            // wide has extents 100, so a child spanning 80 to 130 overhangs by 30 and the position
            // moves 30 left.
            if (bounds.size.x <= boundsview.size.x)
            {
                Vector2 apos = self.anchoredPosition;
                if (bounds.max.x > boundsview.extents.x)
                {
                    self.anchoredPosition = new Vector2(apos.x - bounds.max.x + boundsview.extents.x, apos.y);
                }

                if (bounds.min.x < -boundsview.extents.x)
                {
                    self.anchoredPosition = new Vector2(apos.x - bounds.min.x - boundsview.extents.x, apos.y);
                }
            }

            if (bounds.size.y <= boundsview.size.y)
            {
                Vector2 apos = self.anchoredPosition;
                if (bounds.max.y > boundsview.extents.y)
                {
                    self.anchoredPosition = new Vector2(apos.x, apos.y - bounds.max.y + boundsview.extents.y);
                }

                if (bounds.min.y < -boundsview.extents.y)
                {
                    self.anchoredPosition = new Vector2(apos.x, apos.y - bounds.min.y - boundsview.extents.y);
                }
            }
        };
    }

    /// <summary>
    /// Puts the child's top edge on the view's +extents.y with no fit check, whether or not it
    /// overhangs.
    /// </summary>
    public void SetChildAtViewUpY(Transform child)
    {
        action = () =>
        {
            Bounds boundsview = RectTransformUtility.CalculateRelativeRectTransformBounds(view);
            Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(view, child);
            RectTransform self = transform as RectTransform;
            Vector2 apos = self.anchoredPosition;
            self.anchoredPosition = new Vector2(apos.x, apos.y - bounds.max.y + boundsview.extents.y);
        };
    }

    /// <summary>
    /// Puts the child's max x on the view's +extents.x with no fit check, whether or not it
    /// overhangs.
    /// </summary>
    public void SetChildAtViewLeftX(Transform child)
    {
        action = () =>
        {
            Bounds boundsview = RectTransformUtility.CalculateRelativeRectTransformBounds(view);
            Bounds bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(view, child);
            RectTransform self = transform as RectTransform;
            Vector2 apos = self.anchoredPosition;
            self.anchoredPosition = new Vector2(apos.x - bounds.max.x + boundsview.extents.x, apos.y);
        };
    }

    /// <summary>
    /// An inspector context-menu entry that queues SetChildAtView for the child field.
    /// </summary>
    [ContextMenu("UEUEU")]
    public void SetChildAt()
    {
        SetChildAtView(child);
    }

    private void LateUpdate()
    {
        if (action != null)
        {
            action();
            action = null;
        }
    }

    private void Awake()
    {
        if (view == null)
        {
            view = transform.parent;
        }
    }
}
