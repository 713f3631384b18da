/*
 * Applies a sorting order when enabled. A UI object gets a Canvas with overridden sorting, added
 * if missing; otherwise every renderer under the object gets the order.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public bool isUI = true; 

    public int order;
    void OnEnable()
    {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if(canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            
            // Without override sorting, the nested canvas would keep drawing in its parent
            // canvas's order.
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            // Only active renderers are found, so children activated later keep their old order
            // until the next OnEnable.
            Renderer[] rList = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rList)
            {
                r.sortingOrder = order;
            }
        }

    }
}
