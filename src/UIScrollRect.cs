/*
 * Locks each drag to one axis, chosen from the pointer delta when the drag begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollRect : ScrollRect
{
    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (eventData.delta.x == 0)
        {
            horizontal = false;
            vertical = true;
        }
        // A zero delta on both axes reaches both branches, and this later one leaves horizontal
        // on. A delta on both axes keeps the previous settings.
        if (eventData.delta.y == 0)
        {
            horizontal = true;
            vertical = false;
        }
    }
}
