/*
 * Clones original once in Awake as a child of this transform and exposes the clone as node. The
 * copy takes the source's local scale, position and rotation, and also its anchors, pivot,
 * anchored position and size when both are RectTransforms. It keeps the source's name instead of
 * Unity's "(Clone)" suffix.
 */
using UnityEngine;

public class ReferenceNode : MonoBehaviour
{
    public GameObject original;
    [HideInInspector]
    public GameObject node;
    public string resourcePath = "";
    private bool m_blInit = false;

    private GameObject Instantiate(GameObject o)
    {
        string name = o.name;
        GameObject ninstance = GameObject.Instantiate(o);
        Transform ot = o.transform;
        ninstance.transform.SetParent(transform);
        ninstance.transform.localScale = ot.localScale;
        ninstance.transform.localPosition = ot.localPosition;
        ninstance.transform.localRotation = ot.localRotation;

        RectTransform t1 = ninstance.transform as RectTransform;
        RectTransform t2 = ot as RectTransform;
        if (t1 && t2)
        {
            t1.anchorMax = t2.anchorMax;
            t1.anchorMin = t2.anchorMin;
            t1.pivot = t2.pivot;
            t1.anchoredPosition = t2.anchoredPosition;
            t1.sizeDelta = t2.sizeDelta;
        }
        ninstance.name = name;
        return ninstance;
    }

    private void Awake()
    {
        if (original != null && !m_blInit)
        {
            m_blInit = true;
            node = Instantiate(original);
        }
    }

    private void OnDestroy()
    {
    }
}
