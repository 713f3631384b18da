/*
 * An Image that forwards enable and clickability requests to its required UIState component.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIState))]
public class UIImage : Image
{
    private UIState mState;
    protected override void Awake()
    {
        if (mState == null)
        {
            mState = GetComponent<UIState>();
        }
    }
    /// <summary>
    /// Ignored until Awake has found UIState.
    /// </summary>
    public void SetEnable(bool enable, bool clickable = false)
    {
        if (mState != null)
        {
            mState.SetEnable(enable, clickable);
        }
    }
}
