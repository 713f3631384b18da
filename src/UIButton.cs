/*
 * A Button that passes its enabled look and clickability to the required UIState component. The
 * isEnable flag records the last requested state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UIState), typeof(Image))]
public class UIButton : Button
{
    [SerializeField]
    private bool isEnable = true;
    /// <summary>
    /// Taken from the same GameObject in Awake. Until then, SetEnable only updates the flag.
    /// </summary>
    private UIState mState;
    public bool IsEnable
    {
        get
        {
            return isEnable;
        }
        set
        {
            // An enabled button takes clicks again; a disabled one does not.
            SetEnable(value, value);
        }
    }
    protected override void Awake()
    {
        if (mState == null)
        {
            mState = GetComponent<UIState>();
        }
    }
    /// <summary>
    /// Clickable defaults to false, so SetEnable(true) alone leaves raycasting off on the first
    /// graphic UIState handles.
    /// </summary>
    public void SetEnable(bool enable, bool clickable = false)
    {
        isEnable = enable;
        if (mState != null)
        {
            mState.SetEnable(enable, clickable);
        }
    }
}
