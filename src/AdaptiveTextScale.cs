using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SLua;


/// <summary> 
/// 自适应调整Text文本大小的脚本  以Text内容节点扩大自身节点
/// </summary>
[CustomLuaClass]
[RequireComponent(typeof(Text))]
public class AdaptiveTextScale : MonoBehaviour
{
    public float maxWidth = 300;        //指定文本框的宽度  
    Text txt;
    Vector3 oldScale;
    RectTransform tran;

    [ContextMenu("Awake")]
    void Awake()
    {
        txt = transform.GetComponent<Text>();
        tran = this.transform as RectTransform;
        oldScale = tran.localScale;
        txt.RegisterDirtyVerticesCallback(SetTextScale);
    }

    [ContextMenu("OnDesable")]
    void OnDesable()
    {
        txt.UnregisterDirtyVerticesCallback(SetTextScale);
    }

    void Start()
    {
        SetTextScale();
    }

    /// <summary>
    /// 调试按钮  点击以查看自动适配Text
    /// </summary>
    [ContextMenu("ReSetsizeDelta")]
    public void SetTextScale()
    {
#if UNITY_EDITOR
        oldScale = tran.localScale;
#endif

        if (txt == null)
        {
            txt = transform.GetComponent<Text>();
        }
        Vector2 size = GetTextSize(txt, txt.text);
        SetScale(size.x, size.y);
    }

    /// <summary>
    /// 调整Text节点的缩放
    /// 如果文本的宽度超过最大宽度，缩小节点
    /// The scale is taken from the original scale each time, so the text just fits maxWidth and
    /// shorter text gets the original scale back.
    /// </summary>
    void SetScale(float width, float height)
    {
        if (tran == null)
            Awake();
        //当文本宽度大于最大宽度时，缩小节点比例
        if (width * oldScale.x > maxWidth)
        {
            tran.localScale = oldScale * (maxWidth / (width * oldScale.x));
        }
        else
        {
            tran.localScale = oldScale;
        }
    }

    /// <summary>
    /// 获取文本框内容的实际宽度和高度
    /// </summary>
    /// <param name="lable">Text UI component类型</param>
    /// <param name="txt">文本内容</param>
    public static Vector2 GetTextSize(Text lable, string txt)
    {
        var setting = lable.GetGenerationSettings(
            new Vector2(lable.rectTransform.rect.size.x, 0.0f));
        var width = lable.cachedTextGeneratorForLayout.GetPreferredWidth(txt, setting) / lable.pixelsPerUnit;

        setting = lable.GetGenerationSettings(
            new Vector2(lable.rectTransform.rect.size.x, 0.0f));
        var height = lable.cachedTextGeneratorForLayout.GetPreferredHeight(txt, setting) / lable.pixelsPerUnit;

        return new Vector2(width, height);
    }
}
