/*
 * Restyles a Toggle's graphics and can move it in the sibling order whenever its value changes;
 * Awake wires the listener and applies the starting state once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class TabButton : MonoBehaviour
{
    [SerializeField]
    private int maxIndex;
    public bool m_blSetSibling = true;

    public bool IsOn
    {
        get
        {
            return mToggle.isOn;
        }
        set {
            mToggle.isOn = value;
        }
    }


    Toggle mToggle;
    MaskableGraphic[] childs;
    int mIndex;
    void Awake()
    {
        mToggle = GetComponent<Toggle>();
        mToggle.onValueChanged.AddListener(isOn=> OnValueChanged(isOn));
        childs = GetComponentsInChildren<MaskableGraphic>(true);
        // The starting sibling slot, restored whenever the toggle turns off.
        mIndex = transform.GetSiblingIndex();
        OnValueChanged(IsOn);
    }
    void OnValueChanged(bool isOn)
    {
        var color = Color.white;
        for (int i = 0; i < childs.Length; i++)
        {
            // Graphics after the first keep their colour with alpha 1 when on and 0.6 when off;
            // the first becomes white when on and opaque grey 0.6 when off.
            if ( i > 0 )
                {
                color = childs[i].color;
                color.a = isOn ? 1 : 0.6f;
                }else
                {
                if( !isOn )
                    {
                    color = new Color(0.6f,0.6f,0.6f,1);
                    }
                }

            childs[i].color = color;
        }
        if( m_blSetSibling )
            {
            // A maxIndex of 0 or below turns sibling moves off.
            if (maxIndex > 0)
                {
                transform.SetSiblingIndex(isOn ? maxIndex : mIndex);
                }
            }
    }
}
