/*
 * Every frame copies this object's rect width and height into the target's sizeDelta, which equals
 * the target's size only when its anchors coincide.
 */
using UnityEngine;
using UnityEngine.UI;

public class Adaptive : MonoBehaviour
{
    public RectTransform m_rectTarget = null;

    private Vector2 m_vecTarget = new Vector2();

    void Update()
    {
        if (m_rectTarget != null)
        {
            m_vecTarget.x = (this.transform as RectTransform).rect.width;
            m_vecTarget.y = (this.transform as RectTransform).rect.height;
            m_rectTarget.sizeDelta = m_vecTarget;
        }
    }
}
