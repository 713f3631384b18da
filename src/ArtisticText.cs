/*
 * Draws a string as a row of Image children, one per character, using a character-to-sprite-path
 * table parsed from a text asset. ReFlsh hides every child, reuses or creates one child per
 * character by index, loads each sprite at native size, then lets GridChildGroup lay the children
 * out along X. Setting text rebuilds at once, while setting Asset only reparses the table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 艺术字，已配置的字库
/// </summary>
public class ArtisticText : MonoBehaviour
{
    public string _text;


    /// <summary>
    /// 艺术字的间隔
    /// </summary>
    public int spacing;

    private GridChildGroup gcg;

    public string text
    {
        set
        {
            _text = value;
            ReFlsh();
        }
    }
    public TextAsset asset;    
    public TextAsset Asset
    {
        set
        {
            asset = value; ConvertConfig();
        }
    }	

    [ContextMenu("ReFlash")]
    public void ReFlsh()
    {

        // Hiding every child first means leftovers from a longer previous string stay hidden.
        char[] chars = _text.ToCharArray();
        //清除配置文件
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
        //生成艺术字
        for (int i = 0; i < chars.Length; i++)
        {
            // The table is parsed lazily, on the first character, if nothing has parsed it yet.
            if (config == null)
                ConvertConfig();
            Image image = GetImage(i);
            image.sprite = ResourcesMgr.LoadSpriteSync(config[chars[i]]);
            image.SetNativeSize();
        }

        //添加格子排列脚本
        if (gcg == null)
        {
            gcg = GameUtils.GetComponentEnsured<GridChildGroup>(gameObject);
            gcg.axis = GridChildGroup.Axis.X_axle;
            gcg.spacing = spacing;
        }
        gcg.spacing = spacing; //防止修改了间隔而出现间隔没有变化的情况
        gcg.ReFlash();
    }
    private Dictionary<char, string> config;
    private void ConvertConfig()
    {
        // After tabs, carriage returns and spaces are stripped, each line has the form key,path.
        // The first character of the key field becomes the key, blank lines are skipped, and a
        // repeated key throws in Dictionary.Add. Because spaces are stripped, a space cannot be a
        // key.
        config = new Dictionary<char, string>();
        var lines = asset.text.Replace("\t", "").Replace("\r", "").Replace(" ", "").Split(new char[] { '\n' });
        foreach (var tmp in lines)
        {
            var property = tmp.Split(new char[] { ',' });
            if (!string.IsNullOrEmpty(property[0]))
                config.Add(property[0].ToCharArray()[0], property[1]);
        }
    }
    /// <summary>
    /// 得配置好的图片
    /// </summary>
    /// <param name="i"></param>
    /// <returns></returns>
    private Image GetImage(int i)
    {
        Transform child;
        if (transform.childCount <= i)
        {
            GameObject go = new GameObject(i.ToString(), typeof(Image));
            child = go.transform;
            child.SetParent(transform);
            // The sibling index matches the character index, and the left-middle anchor and pivot
            // let the layout place each glyph from its left edge.
            child.SetSiblingIndex(i);
            (child as RectTransform).anchoredPosition3D = Vector3.zero;
            (child as RectTransform).anchorMin = new Vector2(0, 0.5f);
            (child as RectTransform).anchorMax = new Vector2(0, 0.5f);
            (child as RectTransform).pivot = new Vector2(0, 0.5f);
            child.localScale = Vector3.one;
            child.localRotation = Quaternion.identity;
        }
        else
        {
            child = transform.GetChild(i);
        }
        child.gameObject.SetActive(true);

        return child.gameObject.GetComponent<Image>();
    }

    void Start()
    {

        //添加格子排列脚本
        gcg = GameUtils.GetComponentEnsured<GridChildGroup>(gameObject);
        gcg.axis = GridChildGroup.Axis.X_axle;
        gcg.spacing = spacing;



        // 此时asset不再空，并且设置了_text
        if (!string.IsNullOrEmpty(_text))
        {
            ReFlsh();
        }
    }
    void Update()
    {
    }
}
