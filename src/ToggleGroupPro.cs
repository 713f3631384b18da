/*
 * Keeps at most one child Toggle on, acting as a radio group. The toggle list is built from active
 * children on each access, and SetToggleGroup switches a toggle on only when it is already on or
 * when no toggle is on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class ToggleGroupPro : MonoBehaviour
{
    List<Toggle> m_Toggles = new List<Toggle>();//存储在Group下 激活状态的toggle

    /// <summary>
    /// Each access rescans the children and appends newly active toggles. Entries are never
    /// removed, so a toggle deactivated later stays in the list.
    /// </summary>
    public List<Toggle> Toggles
    {
        get
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject go = transform.GetChild(i).gameObject;
                if (go.activeSelf)
                {
                    Toggle toggle = go.GetComponent<Toggle>();
                    if (toggle == null)
                        continue;
                    if (!m_Toggles.Contains(toggle))
                        m_Toggles.Add(toggle);
                }
            }
            return m_Toggles;
        }
    }

    public void SetToggleGroup(int index)
    {
        // When the target is already on, exclusivity is reapplied and the other toggles are
        // switched off.
        if (Toggles[index].isOn)
        {
            OnTogglesValueChangedFuck(index);
            return;
        }
        int closedToggles = 0;
        for (int i = 0; i < Toggles.Count; i++)
        {
            if (!Toggles[i].isOn)
            {
                closedToggles += 1;
            }
        }
        // The index is switched on only if every toggle is off. Otherwise nothing changes.
        if (closedToggles >= Toggles.Count)
        {
            OnTogglesValueChangedFuck(index);
        }
    }

    public void OnTogglesValueChangedFuck(int index)
    {
        for (int i = 0; i < Toggles.Count; i++)
        {
            // Switches only the toggle at this index on and all others off. An index out of range
            // throws.
            Toggles[i].isOn = index == i;
        }
    }

}
