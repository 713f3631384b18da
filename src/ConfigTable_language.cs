/*
 * Maps a row key to a single translated string. The key dictionary is not rebuilt by a
 * deserialization callback; it is built lazily on the first lookup.
 */
using UnityEngine;

/// <summary>
/// 语言表格
/// </summary>
[System.Serializable]
public class ConfigTable_language : ScriptableObject
{

    [SerializeField]
    private LanguageLine[] lines;

    [SerializeField]
    private ConfigKeys keys;


    public LanguageLine this[string key]
    {
        // A missing key returns null. Otherwise the key's position selects the line with the same
        // index.
        get { return keys.ContentKey(key) ? lines[keys[key]] : null; }
    }
}

/// <summary>
/// 语言表
/// </summary>
[System.Serializable]
public class LanguageLine
{
    [SerializeField]
    private string _text;

    public LanguageLine(string _text)
    {
        this._text = _text;
    }

    public string text
    {
        get { return _text; }
    }
}
