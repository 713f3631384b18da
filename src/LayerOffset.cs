/*
 * Sorts every Renderer and Canvas under this object, inactive ones included, at the nearest
 * ancestor Canvas's sortingOrder plus sortingOrder. Update polls that order each frame and
 * re-applies only on change. The ancestor is found on Start and again on reparenting.
 */
using UnityEngine;

public class LayerOffset : Editable
{
    public int sortingOrder = 1;
    private Canvas parentCanvas;

    /// <summary>
    /// int.MinValue makes the first Update apply the offset even when the parent order is 0.
    /// </summary>
    private int parentOrder = int.MinValue;

    private void GetParentCanvas()
    {
        var target = transform.parent;
        // The search starts at the parent, so a Canvas on this object is never taken as its own
        // base.
        parentCanvas = target != null ? target.GetComponentInParent<Canvas>() : null;
    }

    private void Start()
    {
        GetParentCanvas();
    }

    private void OnTransformParentChanged()
    {
        GetParentCanvas();
    }

    private void Update()
    {
        var order = parentCanvas != null ? parentCanvas.sortingOrder : 0;
        if (order != parentOrder)
        {
            parentOrder = order;
            Refresh();
        }
    }

    private void Refresh()
    {
        foreach (var r in gameObject.GetComponentsInChildren<Renderer>(true))
            r.sortingOrder = parentOrder + sortingOrder;

        foreach (var c in gameObject.GetComponentsInChildren<Canvas>(true))
            c.sortingOrder = parentOrder + sortingOrder;
    }
}
