/*
 * Resizes a Text's RectTransform to fit its content. Awake records the starting width as the
 * widest box allowed and registers SetTextSize for dirty-vertex events, so each text change
 * remeasures through GetTextSize and resizes through SetSize.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SLua;


/// <summary> 
/// 自适应调整Text文本大小的脚本  以Text内容节点扩大自身节点
/// </summary>
[CustomLuaClass]
[RequireComponent(typeof(Text))]
public class AdaptiveTextSize : MonoBehaviour
{
    Text txt;
    public float minHeight;
    public float minWidth;
    float oldWidth;

    RectTransform tran;

    // 初始化
    //Panel类似预设值大小发生变化，这个方式才能解决问题
    [ContextMenu("Awake")]
    void Awake()
    {
        txt = transform.GetComponent<Text>();
        tran = this.transform as RectTransform;
        oldWidth = tran.sizeDelta.x;
        txt.RegisterDirtyVerticesCallback(SetTextSize);
    }

    [ContextMenu("OnDesable")]
    void OnDesable()
    {
        txt.UnregisterDirtyVerticesCallback(SetTextSize);
    }

    void Start()
    {
        SetTextSize();
    }

    /// <summary>
    /// 调试按钮  点击以查看自动适配Text
    /// </summary>
    [ContextMenu("ReSetsizeDelta")]
    public void SetTextSize()
    {
        if (txt == null)
        {
            txt = transform.GetComponent<Text>();
        }
        Vector2 size = GetTextSize(txt, txt.text);
        SetSize(size.x, size.y);
    }

    /// <summary>
    /// 调整Text节点的大小
    /// 如果文本的宽度小于旧的文本框的宽度，重置文本框宽度为文本宽度
    /// 否则保持文本框宽度不变
    /// </summary>
    void SetSize(float width, float height)
    {
        // Calls Awake to fill tran and oldWidth when SetSize runs before Awake, such as from the
        // context menu in edit mode.
        if (tran == null)
            Awake();
        //当文本宽度小于旧的文本宽度，说明宽度需要缩小（否则会有大量空白，影响美观）
        if (width < oldWidth)
        {
            // With oldWidth 300 and minWidth 50, text measuring 120 by 20 gives sizeDelta (121,
            // 21), while text 400 wide keeps (300, 21).
            if (width < minWidth) width = minWidth;
            if (height < minHeight) height = minHeight;
            tran.sizeDelta = new Vector2(width + 1, height + 1);
        }
        else//否则只改变Text的高度
        {
            if (height < minHeight)
                height = minHeight;
            tran.sizeDelta = new Vector2(oldWidth, height + 1);
        }
    }

    /// <summary>
    /// 获取文本框内容的实际宽度和高度
    /// 传入的参数是需要显示的文本
    /// </summary>
    /// <param name="lable">Text UI component类型</param>
    /// <param name="txt">文本内容</param>
    public static Vector2 GetTextSize(Text lable, string txt)
    {
        // Both measurements use the current rect width with a height of 0; dividing by
        // pixelsPerUnit converts the generator's pixel results into rect units.
        var setting = lable.GetGenerationSettings(
            new Vector2(lable.rectTransform.rect.size.x, 0.0f));
        var width = lable.cachedTextGeneratorForLayout.GetPreferredWidth(txt, setting) / lable.pixelsPerUnit;

        setting = lable.GetGenerationSettings(
            new Vector2(lable.rectTransform.rect.size.x, 0.0f));
        var height = lable.cachedTextGeneratorForLayout.GetPreferredHeight(txt, setting) / lable.pixelsPerUnit;

        return new Vector2(width, height);
    }

    /// <summary>
    /// Returns a TextGenerator populated with content laid out in the Text's full current rect; a
    /// non-empty string presizes it by its character count.
    /// </summary>
    public static TextGenerator GetGenerator(Text txt, string content)
    {
        //获取文本框的大小
        var extents = txt.rectTransform.rect.size;
        //获取文本的配置
        var settings = txt.GetGenerationSettings(extents);
        //用于测量文本宽和高的类
        TextGenerator generator = (content.Length == 0) ? new TextGenerator() : new TextGenerator(content.Length);
        //测量文本宽高
        generator.Populate(content, settings);
        return generator;
    }
}
