[System.Serializable]
public class SerializableDictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>, UnityEngine.ISerializationCallbackReceiver
{
    [UnityEngine.SerializeField]
    TKey[] _keys;
    [UnityEngine.SerializeField]
    TValue[] _values;

    /// <summary>
    /// Unity cannot serialize a Dictionary, so entries are copied into two parallel arrays in the
    /// same enumeration order.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _keys = new TKey[base.Keys.Count];
        _values = new TValue[base.Keys.Count];

        int i = 0;
        foreach (TKey key in base.Keys)
        {
            _keys[i] = key;
            _values[i] = base[key];
            ++i;
        }
    }

    /// <summary>
    /// Rebuilds the dictionary from the arrays; a duplicate key in the data makes Add throw.
    /// </summary>
    public void OnAfterDeserialize()
    {
        base.Clear();

        for (int i = 0; i < _keys.Length; i++)
        {
            base.Add(_keys[i], _values[i]);
        }
    }
}
