/*
 * Sets the RawImage's UV rect so the texture repeats at its native pixel size whenever the rect is
 * resized.
 */
using UnityEngine;
using UnityEngine.UI;
[AddComponentMenu("UI/TiledImage")]
public class TiledImage : RawImage
{
    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        //Get Image Size

        if (canvas && texture)
        {
            // For example, a 300-pixel-wide rect with a 100-pixel texture gets a UV width of 3,
            // which repeats three times under a repeat wrap mode.
            Rect rect = rectTransform.rect;
            //Get uv
            uvRect = new Rect(0, 0, rect.width / texture.width, rect.height / texture.height);
        }
    }
}
