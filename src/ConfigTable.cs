/*
 * Holds a serialized grid of string rows. Rows are looked up by a row key and cells by a column
 * key. After Unity deserializes the asset, every row is given the shared column key set and both
 * key sets rebuild their name-to-index dictionaries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 表格配置
/// </summary>
public class ConfigTable : ScriptableObject, ISerializationCallbackReceiver
{
    [SerializeField]
    protected ConfigLine[] lines;

    [SerializeField]
    protected ConfigKeys keys;

    [SerializeField]
    protected ConfigKeys lineKeys;

    public void OnBeforeSerialize()
    {
    }


    /// <summary>
    /// 把keys和line的keys放入line中，以供line的索引。
    /// </summary>
    public void OnAfterDeserialize()
    {
        // The row's key field is not serialized, so it must be reattached here. Without it, the
        // row indexer has no column map.
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].SetKeys(lineKeys);
        }
        keys.SetKey();
        lineKeys.SetKey();
    }
    public ConfigLine this[string key]
    {
        // An unknown row key returns null instead of indexing with -1.
        get { return keys.ContentKey(key) ? lines[keys[key]] : null; }
    }
}

/// <summary>
/// 键的枚举
/// </summary>
[System.Serializable]
public class ConfigKeys
{
    [SerializeField]
    private string[] keys;

    /// <summary>
    /// Not serialized, so it is rebuilt by SetKey or lazily on first lookup.
    /// </summary>
    private Dictionary<string, int> dic;

    public ConfigKeys(string[] _keys)
    {
        this.keys = _keys;
        SetKey();
    }
    public void SetKey()
    {
        dic = new Dictionary<string, int>();
        for (int i = 0; i < keys.Length; i++)
        {
            // With duplicate names, the later index overwrites the earlier one.
            dic[keys[i]] = i;
        }
    }
    public int this[string key]
    {
        get
        {
            if (null == dic)
                SetKey();
            // An unknown key gives -1, which callers must check before indexing.
            return ContentKey(key) ? dic[key] : -1;
        }
    }
    public bool ContentKey(string key)
    {
        if (null == dic)
            SetKey();
        return dic.ContainsKey(key);
    }
}

/// <summary>
/// 行的信息
/// </summary>
[System.Serializable]
public class ConfigLine
{
    protected ConfigKeys keys;

    [SerializeField]
    protected string[] _data;

    public ConfigLine(string[] _data, ConfigKeys keys)
    {
        this._data = _data;
        this.keys = keys;
    }

    public void SetKeys(ConfigKeys keys)
    {
        this.keys = keys;
    }

    public virtual string this[string key]
    {
        get
        {
            // An unknown column key yields -1 here, so the array access throws.
            return _data[keys[key]];
        }
    }
}
