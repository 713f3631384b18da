/*
 * Sets sortingOrder on every active Renderer under this object on Start and whenever Refresh runs.
 */
using UnityEngine;

public class SetSortingOrder : Editable
{
    public int sortingOrder;

    private void Start()
    {
        Refresh();
    }

    protected override void Refresh()
    {
        foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>())
        {
            r.sortingOrder = sortingOrder;
        }
    }
}
