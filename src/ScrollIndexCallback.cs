/*
 * A component for a cell in a scrolling list that wires the cell's buttons and toggles to
 * callbacks supplied from outside. The two list binders add listeners once, guarded by isAction
 * and isToggleAction. OnDisable clears those flags and strips the listeners, so the cell can be
 * bound again after it is re-enabled. Each callback receives the cell's GameObject and the index
 * configured on the clicked entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// 滑动列表回调
/// </summary>
[SLua.CustomLuaClass]
public class ScrollIndexCallback : MonoBehaviour
{
    public int index;
    private Action<GameObject> action;
    public Action<GameObject> m_InitOnDisable;
    public Button button;
    public List<ButtonClick> buttonClicks = new List<ButtonClick>();
    public List<ToggleClick> toggleClicks = new List<ToggleClick>();
    public bool isAction;
    public bool isToggleAction;
    void ScrollCellIndex(int idx)
    {
        index = idx;
    }

    /// <summary>
    /// 绑定滑动列表里界面
    /// </summary>
    public void OnScrollToggleList(Action<GameObject, bool, int> actionObj)
    {
        if (!isToggleAction)
        {
            isToggleAction = true;
            for (int i = 0; i < toggleClicks.Count; i++)
            {
                // Copying i gives each closure its own value. Capturing i directly would leave
                // every listener seeing the loop's final count.
                int key = i;
                if (toggleClicks[i].toggle != null)
                {
                    toggleClicks[i].toggle.onValueChanged.AddListener((bool isShow) =>
                    {
                        if (actionObj != null)
                        {
                            // The list can shrink after binding, so the index is rechecked before
                            // use.
                            if (toggleClicks.Count > key)
                            {
                                // This reports the entry's configured index, not its position in
                                // the list.
                                actionObj(this.gameObject, isShow, toggleClicks[key].index);
                            }
                        }
                    });
                }
            }
        }
    }

  
    public void OnScrollButtonList(Action<GameObject, int> actionObj)
    {
        if (!isAction)
        {
            isAction = true;
            for (int i = 0; i < buttonClicks.Count; i++)
            {
                int key = i;
                if (buttonClicks[i].button != null)
                {
                    buttonClicks[i].button.onClick.AddListener(() =>
                    {
                        if (actionObj != null)
                        {
                            if (buttonClicks.Count > key)
                            {
                                actionObj(this.gameObject, buttonClicks[key].index);
                            }                           
                        }
                    });
                }
            }
        }
    }

    public void OnScrollButton(Action<GameObject> actionObj)
    {
        if (button != null && action == null)
        {
            // This drops any earlier runtime listeners on the button, so only this one fires.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (actionObj != null)
                {
                    // action is set only on a click. Before any click, a later call rebinds with
                    // the newer delegate; after one, later calls leave the existing listener in
                    // place.
                    action = actionObj;
                    actionObj(this.gameObject);
                }
                else
                {
                    Debug.Log("============2222222222");
                }

            });
        }
        else
        {
            Debug.Log("============dddddsssssssssssssss");
        }
    }

    public void  InitOnDisable(Action<GameObject> actions)
    {
        // A null argument is ignored, which keeps any callback stored earlier.
        if (actions!=null)
        {
            m_InitOnDisable = actions;
        }
    }

    public void OnDisable()
    {


        // Clearing the flags lets the list binders add listeners again after the next enable.
        isAction = false;
        isToggleAction = false;
        if (m_InitOnDisable!=null)
        {
            // The disable callback runs before the listeners are removed.
            m_InitOnDisable(this.gameObject);
        }
        if (toggleClicks.Count>0)
        {
            for (int i = 0; i < toggleClicks.Count; i++)
            {
                if (toggleClicks[i].toggle!=null)
                {
                    // RemoveAllListeners clears every runtime listener on the toggle, including
                    // any added outside this class.
                    toggleClicks[i].toggle.onValueChanged.RemoveAllListeners();
                }
            }
        }
        if (buttonClicks.Count > 0)
        {
            for (int i = 0; i < buttonClicks.Count; i++)
            {
                if (buttonClicks[i].button != null)
                {
                    buttonClicks[i].button.onClick.RemoveAllListeners();
                }
            }
        }
    }
    /// <summary>
    /// index is the value reported to the callbacks. Serializable lets these entries be filled in
    /// on the component.
    /// </summary>
    [Serializable]
    public class ButtonClick
    {
        public int index;
        public GameObject game;
        public Button button;
    }
    [Serializable]
    public class ToggleClick
    {
        public int index;
        public GameObject game;
        public Toggle toggle;
    }
}
