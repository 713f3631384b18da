using System.Text;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using SLua;
using System;
using UnityEngine.UI;
using io.openinstall.unity;

[CustomLuaClass]
public class GameInit : MonoBehaviour
{
    public static GameInit Instance;
    private List<Action> actionPool = new List<Action>();

    private static string _webLable = "";
    private static string _InitVersion = "";
    private static string _channelPackge = "";
    /// <summary>
    /// Setting the raw text also parses it, so the JSON getters below read the latest settings.
    /// </summary>
    public static string InitSetting
    {
        get { return _InitSetting; }
        set
        {
            _InitSetting = value;
            initSetting = JsonMapper.ToObject(value);
        }
    }

    public static string ChannelPackge
    {
        get { return _channelPackge; }
    }
    private static JsonData initSetting;
    private static string _InitSetting;
    public static JsonData deviceInfo = new JsonData();
    /// <summary>
    /// Outside play mode this is always false, so editor code never reads the parsed settings.
    /// </summary>
    public static bool UseAssetBundle
    {
        get
        {
            if (!Application.isPlaying) { return false; }
            if (initSetting.ContainsKey("UseAssetBundle")) { return (bool)initSetting["UseAssetBundle"]; };
            return false;
        }
    }
    public static bool useLuaJit
    {
        get
        {

            if (!Application.isPlaying) { return false; }
            if (initSetting.ContainsKey("UseLuaJit")) { return (bool)initSetting["UseLuaJit"]; };
            return false;
        }
    }
    public static string serverIP
    {
        get
        {
            // Falls back to the local server when configured to, or when no web label has been
            // received.
            if (((bool)initSetting["UseLocalServerUrl"]) || webLable.Equals(""))
            {
                return (string)initSetting["LocalServerIP"];
            }
            else
            {
                return (string)JsonMapper.ToObject(webLable)["serverIp"];
            }
        }
    }

    public static int serverPort
    {
        get
        {
            if (((bool)initSetting["UseLocalServerUrl"]) || webLable.Equals(""))
            {
                return (int)initSetting["LocalServerPort"];
            }
            else
            {
                // The web label stores the port as a JSON string, so it is parsed rather than
                // cast.
                return int.Parse((string)JsonMapper.ToObject(webLable)["serverPort"]);
            }
        }

    }
    public static bool showServerMsg
    {
        get
        {
            if (initSetting.ContainsKey("ShowServerMsg") && (bool)initSetting["ShowServerMsg"])
            {
                return true;
            }
            return false;
        }
    }
    public static string webLable
    {
        get { return _webLable; }
        set { _webLable = value; }
    }

    public static float bgMusicVolume
    {
        get
        {
            if (initSetting.ContainsKey("bgMusicVolume"))
            {
                return (float)Convert.ToDouble(initSetting["bgMusicVolume"].ToString());
            }
            else
            {
                return 0.5f;
            }
        }
    }
    public static float soundEffectVolume
    {
        get
        {
            if (initSetting.ContainsKey("soundEffectVolume"))
            {
                return (float)Convert.ToDouble(initSetting["soundEffectVolume"].ToString());
            }
            else
            {
                return 0.5f;
            }
        }
    }
    public static string appID
    {
        get
        {
            if (initSetting.ContainsKey("appID"))
            {
                return (string)initSetting["appID"];
            }
            return "";
        }

    }
    public static string version
    {
        get
        {
            if (initSetting.ContainsKey("version"))
            {
                return (string)initSetting["version"];
            }
            return "";
        }
    }
    public static string InitVersion
    {
        get
        {
            return _InitVersion;
        }
    }
    public static string localVersion
    {
        get { return PlayerPrefs.GetString("localVersion", ""); }
        set
        {
            PlayerPrefs.SetString("localVersion", value);
        }
    }
    public static string updatingLable
    {
        get
        {
            if (initSetting.ContainsKey("UpdatingLable"))
            {
                return (string)initSetting["UpdatingLable"];
            }
            return "";
        }
    }
    public static string DeviceInfo
    {
        get
        {
            return JsonMapper.ToJson(deviceInfo);
        }
    }
    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        GamePath.Init();
        // Startup order: read init.Setting, start install tracking, copy settings, then unpack the
        // preload archive if needed before starting Lua.
        GameDownLoad.Instance.DownloadText(GamePath.streamingPath + "init.Setting", lable =>
        {
            InitSetting = lable;
            var openInstall = GameObject.Find("OpenInstall").GetComponent<OpenInstall>();
            openInstall.Init(true);

            openInstall.GetInstall(15, delegate (OpenInstallData installData)
            {
                deviceInfo["channelCode"] = installData.channelCode;
                deviceInfo["bindData"] = installData.bindData;
            });
            GameDebug.isEditor = (bool)initSetting["GameDebug"];
            _channelPackge = (string)initSetting["channelPackge"];
            _InitVersion = (string)initSetting["version"];

            // An empty saved localVersion marks a first run with asset bundles; the bundled
            // archive is unpacked before Lua starts.
            if (UseAssetBundle && localVersion.Equals(""))
            {
                GameDownLoad.Instance.DownloadBytes(GamePath.streamingPath + "PreLoad.zip", bytes =>
                {
                    GameFile.WriteBytes(GamePath.cachePath + "PreLoad.zip", bytes);
                    GameCompress.Decompress(GamePath.cachePath + "PreLoad.zip", GamePath.assetsPath, true);
                    var a = LuaManager.Instant;
                });
            }
            else
            {
                var a = LuaManager.Instant;
            }
        });
    }
    /// <summary>
    /// Queues work to run on the main thread in the next Update; callable from other threads
    /// because both sides lock this GameInit.
    /// </summary>
    public static void AddMessege(Action action)
    {
        lock (Instance)
        {
            if (action != null)
            {
                Instance.actionPool.Add(action);
            }
            else
            {
                GameDebug.Log("~~~~~AddMessege is null");
            }
        }
    }
    void Update()
    {
        List<Action> actions;
        lock (this)
        {
            // A fresh list replaces the old one before running, so each queued action runs once
            // and an action may queue more work for the next Update.
            actions = actionPool;
            actionPool = new List<Action>();
        }
        foreach (var a in actions)
        {
            try
            {
                a?.Invoke();
            }
            catch (Exception e)
            {
                GameDebug.LogException(e);
            }
        }
        HandlerQueue.main.Handle();
    }
    public void Test()
    {
        ResourcesMgr.Load("Test/GameObject1", (obj) =>
        {
            var go1 = Instantiate(obj);
        });
    }
    private void OnDestroy()
    {
        LuaManager.CallLuaFunction("InitLua", "OnDestroy");
    }


    static List<Action<bool>> actionFocusPool = new List<Action<bool>>();
    public static void AddFocus(Action<bool> fun)
    {
        lock (actionFocusPool)
        {
            actionFocusPool.Add(fun);
        }
    }
    private void OnApplicationFocus(bool b)
    {
        lock (actionFocusPool)
        {
            foreach (var a in actionFocusPool.ToArray())
            {
                a?.Invoke(b);
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }

    private void OnApplicationQuit()
    {
    }
}
