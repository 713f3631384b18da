/*
 * Adds a click listener that asks Lua's UIRoot.ExitPanel to close a panel. It uses the assigned
 * panel's behaviourName or, if none is assigned, the name PanelManager.GetCurMainPanel returns at
 * click time.
 */
using UnityEngine;

/// <summary>
/// 挂载此脚本的物体点击则关闭挂载LuaBehaviour脚本的Panel
/// </summary>
public class ClosePanelBtn : MonoBehaviour
{
    public LuaBehaviour panel;



    void Start()
    {
        GameUtils.SetOnClickListener(gameObject, () =>
        {
            string closePanel;
            if (panel != null)
                closePanel = panel.behaviourName;
            else
                closePanel = LuaManager.CallLuaFunction("PanelManager", "GetCurMainPanel") as string;
            LuaManager.CallLuaFunction("UIRoot", "ExitPanel", closePanel);
        });
    }
}
