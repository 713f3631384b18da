/*
 * Holds a list of Unity object references set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReferenceObject : MonoBehaviour
{
    public List<Object> objs;
}
