/*
 * Repeatedly invokes OnPressing while a pointer is held on the object. The press ends on pointer
 * up or when the pointer leaves the object.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UILongPress : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IPointerExitHandler
{
    private bool isDown = false;
    private float lastIsDownTime;//按下的时间

    private float delay = 0.2f;//每帧调用委托间隔

    public Action OnPressing;//长按时的行为
    void Update()
    {
        if (isDown)//按下时
        {
            // The first call fires just over 0.2 s after the press. Resetting the timestamp then
            // repeats it about every 0.2 s while held.
            if (Time.time - lastIsDownTime > delay)//按下时间大于延时
            {
                if (OnPressing != null)//判断长按是否存在
                    OnPressing();
                lastIsDownTime = Time.time;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;//按下
        lastIsDownTime = Time.time;//记录按下的事件
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;//不按
        
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Leaving the object cancels the press just as releasing it does.
        isDown = false;//不按

    }
}
