using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MyGraphicRaycaster : GraphicRaycaster
{

    /// <summary>
    /// Exposes the inherited protected blocking mask so other scripts can read or replace it.
    /// </summary>
    public LayerMask blockingMask {
        get {
            return m_BlockingMask;
        }
        set {
            m_BlockingMask = value;
        }
    }
}
