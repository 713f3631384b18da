using UnityEngine;

/// <summary>
/// Destroys objects on behalf of components that time their own end.
/// </summary>
public static class MyObject
{
    public static void Destroy(GameObject go)
    {
        Object.Destroy(go);
    }
}
