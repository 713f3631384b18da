/*
 * Sizes and scales this rect to match the canvas, blending between keeping the reference width and
 * stretching, based on matchValue. Refresh derives a stretch factor from the reference resolution
 * against the canvas size, sets sizeDelta, and sets the local scale so the rect fills the canvas
 * height. Update reruns it when the canvas size or the lossy scale changes.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对UI做横向拉伸
/// </summary>
[ExecuteInEditMode]
public class UIScreenMatch : Editable
{
    [Range(0, 1)]
    public float matchValue = 1;
    CanvasScaler canvasScaler;
    RectTransform canvasRect;
    RectTransform rect;
    Vector2 canvasSize;
    Vector3 lastLossyScale;
    //默认分辨率
    const float DEFULT_X = 720;
    const float DEFULT_Y = 1280;


    void Start()
    {
        canvasScaler = GetComponentInParent<CanvasScaler>();
        canvasRect = (RectTransform)canvasScaler.transform;
        rect = (RectTransform)transform;
        // Centred anchors make sizeDelta equal the rect's full size.
        rect.anchorMax = rect.anchorMin = Vector2.one * 0.5f;
        Refresh();
    }

    //执行
    protected override void Refresh()
    {
        // Returns until Start has found a CanvasScaler.
        if (!canvasScaler)
        {
            return;
        }
        canvasSize = canvasRect.sizeDelta;
        matchValue = Mathf.Clamp(matchValue, 0, 1);

        //利用canvasScaler的accomplishRatio算出横向拉伸的大小
        float ratio = canvasScaler.referenceResolution.x / canvasSize.x;
        // y1 compares the vertical scaling with the horizontal scaling. yy1 interpolates linearly
        // from 1 to y1, yy2 interpolates harmonically, and the two are averaged. For example,
        // reference 720×1280 on a 720×1440 canvas with match 1 gives y1 ≈ 0.889, a size of
        // 640×1280 and a scale of 1.125, while match 0 keeps 720×1440.
        float y1 = (canvasScaler.referenceResolution.y / canvasSize.y) / ratio;
        float yy1 = 1 + matchValue * (y1 - 1);
        float yy2 = 1.0f / (1 + matchValue * (1 / y1 - 1));
        float y_Stretch = (yy1 + yy2) / 2;

        //设置图片大小为计算出来的大小
        Vector2 size;
        size.x = canvasScaler.referenceResolution.x * y_Stretch;
        size.y = canvasSize.y / canvasSize.x * size.x;
        rect.sizeDelta = size;

        //为保证图片的大小和方式为（1，1，1）将缩放大小换成计算出来的缩放
        transform.localScale = Vector3.one;
        Vector3 canvasScale = canvasRect.lossyScale;
        canvasScale.x = canvasScale.x / transform.lossyScale.x;
        canvasScale.y = canvasScale.y / transform.lossyScale.y;
        canvasScale.z = canvasScale.z / transform.lossyScale.z;
        transform.localScale = canvasSize.y / size.y * canvasScale;

        // Stored so Update can detect later scale changes.
        lastLossyScale = transform.lossyScale;
    }
    /// <summary>
    /// 只获取想要的缩放大小
    /// </summary>
    public static Vector2 GetCrosswiseStretch(float matchValue)
    {

        // Uses the same formula with the fixed 720×1280 default and the screen size instead of a
        // canvas, and only returns the size.
        matchValue = Mathf.Clamp(matchValue, 0, 1);
        //默认分辨率
        float ratio = DEFULT_X / Screen.width;
        float y1 = (DEFULT_Y / Screen.height) / ratio;
        float yy1 = 1 + matchValue * (y1 - 1);
        float yy2 = 1.0f / (1 + matchValue * (1 / y1 - 1));
        float y_Stretch = (yy1 + yy2) / 2;
        Vector2 size;
        size.x = DEFULT_X * y_Stretch;
        size.y = (float)Screen.height / (float)Screen.width * size.x;
        return size;
    }


    void Update()
    {
        // Refreshes only when the canvas size or this object's world scale has changed since the
        // last Refresh.
        if (canvasSize != canvasRect.sizeDelta || lastLossyScale != transform.lossyScale)
        {
            Refresh();
        }
    }

}
