/*
 * An image whose pivot follows its sprite's pivot, divided by the preferred size, each time the
 * graphic is marked all-dirty.
 */
using UnityEngine;

public class PivotImage : UIImage
{
    private bool m_blClick = true;

    public override void SetAllDirty()
    {
        base.SetAllDirty();
        if (sprite != null)
        {
            rectTransform.pivot = new Vector2(sprite.pivot.x / preferredWidth, sprite.pivot.y / preferredHeight);
            var c = color;
            // A zero red channel calls SetEnable with false, otherwise with true. The color read
            // beforehand is written back afterward.
            if (color.r == 0)
            {
                SetEnable(false, m_blClick);
            }
            else
            {
                SetEnable(true, m_blClick);
            }

            color = c;
        }
    }

    public void SetClick(bool _click)
    {
        m_blClick = _click;
    }
}
