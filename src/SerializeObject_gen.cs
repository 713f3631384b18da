using System;
using System.Collections.Generic;
using SLua;
using UnityEngine;

/// <summary>
/// Inspector-editable bag of typed values; each entry in list names a key, a type and an index into
/// the matching typed list.
/// </summary>
[Serializable]
[CustomLuaClass]
public class SerializeObjectList
{
    public string objectType;
    public bool flag;
    public SerializeType m_Type;
    public List<AnimationCurve> animationCurveValues    = new List<AnimationCurve>();
    public List<bool> boolValues                        = new List<bool>();
    public List<BoundsInt> boundsIntValues              = new List<BoundsInt>();
    public List<Bounds> boundsValues                    = new List<Bounds>();
    public List<Color> colorValues                      = new List<Color>();
    public List<double> doubleValues                    = new List<double>();
    public List<float> floatValues                      = new List<float>();
    public List<int> intValues                          = new List<int>();
    public List<long> longValues                        = new List<long>();
    public List<UnityEngine.Object> objectReferenceValues = new List<UnityEngine.Object>();
    public List<Quaternion> quaternionValues            = new List<Quaternion>();
    public List<RectInt> rectIntValues                  = new List<RectInt>();
    public List<Rect> rectValues                        = new List<Rect>();
    public List<string> stringValues                    = new List<string>();
    public List<Vector2Int> vector2IntValues            = new List<Vector2Int>();
    public List<Vector2> vector2Values                  = new List<Vector2>();
    public List<Vector3Int> vector3IntValues            = new List<Vector3Int>();
    public List<Vector3> vector3Values                  = new List<Vector3>();
    public List<Vector4> vector4Values                  = new List<Vector4>();

    public List<SerializeIndex> list                    = new List<SerializeIndex>();
    public Dictionary<string, int> indexs;

    /// <summary>
    /// Maps each key to its first position in list; later entries with the same key are ignored.
    /// </summary>
    public void ReFlashIndex()
    {
        int index;
        indexs = new Dictionary<string, int>();

        for (int i = 0; i < list.Count; ++i)
        {
            if (!indexs.TryGetValue(list[i].key, out index))
            {
                indexs.Add(list[i].key, i);
            }
        }
    }

    /// <summary>
    /// Returns the stored value for a key boxed as object, or null when the key is absent or its
    /// type has no case here.
    /// </summary>
    public object this[string key]
    {
        get
        {
            // The index is built once on first lookup; after list changes, ReFlashIndex must be
            // called again or lookups use stale positions.
            if (indexs == null)
            {
                ReFlashIndex();
            }
            int n;
            if (indexs.TryGetValue(key, out n))
            {
                if (list.Count <= n)    { return null; }
                switch (list[n].type)
                {
                    case SerializeType.Vector2_Enum:
                        return vector2Values[list[n].index];
                    case SerializeType.Vector3_Enum:
                        return vector3Values[list[n].index];
                    case SerializeType.Vector2Int_Enum:
                        return vector2IntValues[list[n].index];
                    case SerializeType.Vector3Int_Enum:
                        return vector3IntValues[list[n].index];
                    case SerializeType.Vector4_Enum:
                        return vector4Values[list[n].index];
                    case SerializeType.AnimationCurve_Enum:
                        return animationCurveValues[list[n].index];
                    case SerializeType.bool_Enum:
                        return boolValues[list[n].index];
                    case SerializeType.double_Enum:
                        return doubleValues[list[n].index];
                    case SerializeType.float_Enum:
                        return floatValues[list[n].index];
                    case SerializeType.int_Enum:
                        return intValues[list[n].index];
                    case SerializeType.long_Enum:
                        return longValues[list[n].index];
                    case SerializeType.Color_Enum:
                        return colorValues[list[n].index];
                    case SerializeType.Object_Enum:
                        return objectReferenceValues[list[n].index];
                    case SerializeType.Bounds_Enum:
                        return boundsValues[list[n].index];
                    case SerializeType.BoundsInt_Enum:
                        return boundsIntValues[list[n].index];
                    case SerializeType.Rect_Enum:
                        return rectValues[list[n].index];
                    case SerializeType.RectInt_Enum:
                        return rectIntValues[list[n].index];
                    case SerializeType.string_Enum:
                        return stringValues[list[n].index];

                }
            }
            return null;
        }
    }
}
[Serializable]
public class SerializeIndex
{
    public int index;
    public SerializeType type;
    public string key;
    public string objectType;
}
