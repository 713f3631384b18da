/*
 * Shows an enabled or disabled look on all graphics under this object. Disabled text turns grey,
 * or its Gradient is switched off, and plain text colours are remembered for restoring. It also
 * sets raycasting on the first graphic and passes white or black to ShaderTool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIState : MonoBehaviour
{
    private bool isSet = false;
    /// <summary>
    /// Original colours of texts without a Gradient, saved on the first disable.
    /// </summary>
    private Dictionary<Text, Color> txtColors = new Dictionary<Text, Color>();

    void OnEnable()
    {
        if (isSet)
        {
        }
    }

    public void SetEnable(bool enable, bool clickable)
    {
        isSet = true;
        // Includes inactive children, so hidden texts change as well.
        var maskableGraphics = transform.GetComponentsInChildren<MaskableGraphic>(true);
        foreach (var e in maskableGraphics)
        {
            if (e is Text)
            {
                var txt = e as Text;
                var gradient = txt.GetComponent<Gradient>();
                if (enable)
                {
                    if (gradient != null)
                    {
                        gradient.enabled = true;
                    }
                    else if (txtColors.ContainsKey(txt))
                    {
                        // A text never disabled has no saved colour and keeps its current colour.
                        txt.color = txtColors[txt];
                    }
                }
                else
                {
                    if (gradient != null)
                    {
                        gradient.enabled = false;
                    }
                    else if (!txtColors.ContainsKey(txt))
                    {
                        // Saved only once, so repeated disables do not overwrite the original with
                        // grey.
                        txtColors[txt] = txt.color;
                    }
                    e.color = Color.gray;
                }
            }
        }
        if (maskableGraphics.Length > 0)
        {
            // Only the first graphic found, usually this object's own, gets the clickable flag.
            maskableGraphics[0].raycastTarget = clickable;
        }
        ShaderTool.SetShader(transform, enable ? Color.white : Color.black);
    }

    public void SetEnable(bool enable)
    {
        SetEnable(enable, false);
    }

    [ContextMenu("SetFalse")]
    public void SetFalse()
    {
        SetEnable(false, false);
    }

    [ContextMenu("SetTrue")]
    public void SetTrue()
    {
        SetEnable(true, false);
    }
}
