using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 玩家鼠标手动操作滑动组件
/// 下面的代码你会看到大量的" >= (大于等于)" "<= (小于等于)" 
/// 数值上等于也会显示，反之不会显示
/// </summary>
public class SwitchButton : Button,IDragHandler
    {
    private string AnimationName = "SwitchAnimation";
    private Animation m_aniTarget;          
    private RectTransform m_rectTarget;
    private float m_uMinX;                  //可移动的左边界
    private float m_uMaxX;                  //可移动的右边界
    public bool m_blOpen = false;            //是否打开

    /// <summary>
    /// Needs a child named Handle and an Animation holding a clip called SwitchAnimation on this
    /// object.
    /// </summary>
    protected override void Awake()
        {
        RectTransform rect = ((RectTransform)transform);
        m_rectTarget = transform.Find("Handle") .transform as RectTransform;
        // The handle stays inside the track: for a 120-wide track and a 40-wide handle it moves
        // between -40 and 40.
        m_uMaxX = (rect.sizeDelta.x - m_rectTarget.sizeDelta.x) * 0.5f;
        m_uMinX = -m_uMaxX;
        m_aniTarget = GetComponent<Animation>();
        }

    /// <summary>
    /// 组件被拖动后
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
        {
        Vector2 uPos = m_rectTarget.anchoredPosition;      //取出RectTransform.anchoredPosition   详见Unity API
        uPos.x += eventData.delta.x;
        uPos.x = uPos.x <= m_uMinX ? m_uMinX : uPos.x;      //左边界约束
        uPos.x = uPos.x >= m_uMaxX ? m_uMaxX : uPos.x;      //右边界约束
        m_rectTarget.anchoredPosition = uPos;

        }
    /// <summary>
    /// 重写结束符
    /// </summary>
    /// <param name="eventData"></param>
    public override void OnPointerUp(PointerEventData eventData)
        {
        // Releasing at or right of centre plays the clip forward to on; left of centre plays it
        // backward to off.
        if (m_rectTarget.anchoredPosition.x >= 0)
            {
            m_aniTarget[AnimationName].speed = 1;
            m_aniTarget[AnimationName].time = GetAnimationTime();
            m_aniTarget.Play(AnimationName);
            m_blOpen = true;
            }
        else
            {
            m_aniTarget[AnimationName].speed = -1;
            m_aniTarget[AnimationName].time = GetAnimationTime();
            m_aniTarget.Play(AnimationName);
            m_blOpen = false;
            }
        // Base handling runs last so the button click sees the updated m_blOpen.
        base.OnPointerUp(eventData);
        }

    /// <summary>
    /// 根据滑动组件的handle的位置,播放动画
    /// </summary>
    /// <returns></returns>
    private float GetAnimationTime()
        {
        // Maps the handle position to the clip, off (0) to on (1); with max 40, x = 20 gives 0.75 and
        // x = -20 gives 0.25.
        var time = (Mathf.Abs(m_rectTarget.anchoredPosition.x) + m_uMaxX)/(m_uMaxX*2);
        // Left of centre the mirrored value is turned back, so the reverse playback starts at the handle.
        time = m_rectTarget.anchoredPosition.x >= 0 ? time : 1 - time;
        return time;
        }


    }
