/*
 * Keeps a RectTransform inside the rect of a given parent by shifting its anchoredPosition.
 * CalculateOffset measures both rects in the parent's space and returns, per axis, how far the
 * child sticks out. AdaptPos adds that offset except on ignored axes, and Reflash applies it to
 * this object using the parent found in Awake.
 */
using UnityEngine;


/// <summary>
/// 此脚本负责做所在物体节点做大小限制（例如血条，进度条）
/// </summary>
public class AdaptSelfWithParent : MonoBehaviour
{
    public RectTransform parent = null;
    public bool ignoreX = false;
    public bool ignoreY = false;
    private void Awake()
    {
        //未设置父物体时，进行默认查找赋值
        if (!parent)
        {
            parent = (transform.parent as RectTransform);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// 对节点大小进行重置
    /// </summary>
    [ContextMenu("Reflash")]
    public void Reflash()
    {
        // Start and Update are empty, so the clamp runs only when this is called, such as from the
        // context menu.
        AdaptPos(this.transform as RectTransform, parent, ignoreX, ignoreY);
    }



    /// <summary>
    /// 对坐标做限制
    /// </summary>
    /// <param name="child"></param>
    /// <param name="parent"></param>
    public static void AdaptPos(RectTransform child, RectTransform parent)
    {
        AdaptPos(child, parent, false, false);
    }


    /// <summary>
    /// 解决了锚点不在中央的问题（中央在0,0）
    /// 如果中央锚点不对的话，请修改这里的逻辑
    /// </summary>
    public static void AdaptPos(RectTransform child, RectTransform parent, bool ignoreX, bool ignoreY)
    {
        Vector3 offset = CalculateOffset(child, parent);
        // If both ignoreX and ignoreY are true, none of the branches runs and the child does not
        // move.
        if (!ignoreX && !ignoreY)
        {
            child.anchoredPosition = child.anchoredPosition + new Vector2(offset.x, offset.y);
        }
        else if (ignoreY && !ignoreX)
        {
            child.anchoredPosition = child.anchoredPosition + new Vector2(offset.x, 0);
        }
        else if (ignoreX && !ignoreY)
        {
            child.anchoredPosition = child.anchoredPosition + new Vector2(0, offset.y);
        }
    }




    /// <summary>
    /// 计算偏移量：
    ///正负至少要有一个方向是可行的（即子节点宽度不可大于父节点）
    ///正情况下往父节点的右方或者上方移动一此能完全对准父节点
    ///负情况下往父节点的左方或者下方移动一此能完全对准父节点
    /// </summary>
    public static Vector3 CalculateOffset(RectTransform child, RectTransform parent)
    {
        Vector3 offset = new Vector3();
        //计算父物体的边界
        //注意只有parent.anchorMin==parent.anchorMax时，这里才是对的
        Bounds boundsParent = new Bounds();
        // The parent's Bounds keeps its default center of zero, so the box spans half the size
        // either side of the parent's local origin. The size adds the anchor span times the
        // grandparent's rect, so parent.parent must be a RectTransform.
        boundsParent.size = new Vector3(
            parent.sizeDelta.x + (parent.anchorMax.x - parent.anchorMin.x) * (parent.parent as RectTransform).rect.width,
            parent.sizeDelta.y + (parent.anchorMax.y - parent.anchorMin.y) * (parent.parent as RectTransform).rect.height,
            0);
        //计算子物体的边界
        Bounds boundsChild = RectTransformUtility.CalculateRelativeRectTransformBounds(parent, child);

        //计算获取两个对象的偏移值(使子物体恰好在父物体破边缘的距离在父物体范围内)
        //条件的等号可以去掉，一般条件是三种情况：大于，小于，等于。但是等于的时候offset=0可以归为一类。
        if (boundsParent.size.x >= boundsChild.size.x)
        {
            // With a parent 200 wide, min is -100 and max is 100. A child spanning 60 to 140 fails
            // the max test, so offset.x = 100 - 140 = -40 and the child moves left to end at 100.
            // A child wider than the parent keeps offset.x at 0.
            if (boundsParent.min.x > boundsChild.min.x)
            {
                offset.x = boundsParent.min.x - boundsChild.min.x;
            }
            if (boundsParent.max.x < boundsChild.max.x)
            {
                offset.x = boundsParent.max.x - boundsChild.max.x;
            }
        }
        if (boundsParent.size.y >= boundsChild.size.y)
        {
            if (boundsParent.min.y > boundsChild.min.y)
            {
                offset.y = boundsParent.min.y - boundsChild.min.y;
            }
            if (boundsParent.max.y < boundsChild.max.y)
            {
                offset.y = boundsParent.max.y - boundsChild.max.y;
            }
        }

        return offset;
    }
}
