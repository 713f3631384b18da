using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base for components that hold references through the serialized tags array.
/// </summary>
public class HoldReferenceIndirect : MonoBehaviour, ISerializationCallbackReceiver
{
    public UnityEngine.Object[] tags;
    /// <summary>The reference list.</summary>
    [SerializeField]
    protected UnityEngine.Object[] ReferenceList;
    
    /// <summary>add type you don't want the tag point to</summary>
    static System.Collections.Generic.List<String> shields;

    static HoldReferenceIndirect()
    {
        shields = new List<string>();
        shields.Add("UnityEngine.Shader");//shader  must from assets not bundle;
        shields.Add("UnityEngine.MonoScript");

    }
    
    public virtual void OnBeforeSerialize()
    {
        if (tags!=null&&tags.Length > 0)
        {
            ReferenceList = tags.Where(t => t != null && !shields.Contains(t.GetType().FullName)).ToArray();
        }
    }


    public void OnAfterDeserialize()
    {

    }
    
}
