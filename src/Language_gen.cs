using System.Collections.Generic;
using SLua;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class UILanguage : Editable
{
    [SerializeField]
    private string id = "";
    private void Awake()
    {
        Refresh();
    }
    protected override void Refresh()
    {
        Language.LangAsync(id, str => 
        {
            this.GetComponent<UnityEngine.UI.Text>().text = str;
        });
    }
}
[CustomLuaClass]
public class Language
{

    static Language()
    {
        langDict = new Dictionary<string, string>();
        Init();
    }

    const string LANG_FILE_PATH = "Config/language";
    static Dictionary<string, string> langDict;
    static ConfigTable_language config;

    public static void Init()
    {
        ConfigAssetsManager.GetConfig("language", table=> { 
            config = table as ConfigTable_language; 
        });

    }

    /// <summary>
    /// Returns the id itself while the table is still loading, and requests it so later calls can
    /// translate.
    /// </summary>
    public static string Lang(string id, params object[] args)
    {
        if (config == null)
        {
            ConfigAssetsManager.GetConfig("language", table => {
                config = table as ConfigTable_language;
            });
            return id;
        }
        LanguageLine line = config[id];
        if (line != null)
        {
            return string.Format(line.text, args);
        }

        return id ?? "";
    }

    /// <summary>
    /// Waits for the table to load before calling back, so the text is translated on first use.
    /// </summary>
    public static void LangAsync(string id, System.Action<string> action, params object[] args)
    {
        if (config == null)
        {
            ConfigAssetsManager.GetConfig("language", table =>
            {
                config = table as ConfigTable_language;
                action.Invoke(Lang(id, args));
            });
            return;
        }
        action.Invoke(Lang(id, args));

    }
    public static void Clear()
    {
        langDict.Clear();
    }
}
