using LitJson;
using SLua;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Single dispatcher that runs registered per-frame callbacks instead of each script component
/// receiving its own Unity messages.
/// </summary>
[CustomLuaClass]
public class MonoBehaviourMessages : MonoBehaviour
{
    private static MonoBehaviourMessages instant;
    public static MonoBehaviourMessages Instant
    {
        get
        {
            if (instant == null)
            {
                instant = new GameObject("MonoBehaviourMessages", typeof(MonoBehaviourMessages)).GetComponent <MonoBehaviourMessages>();
            }
            return instant;
        }
    }

    ActionPools updateAction        = new ActionPools();
    ActionPools fixedUpdateAction   = new ActionPools();
    ActionPools lateUpdateAction    = new ActionPools();
    ActionPools onGUIAction         = new ActionPools();

    public static void AddUpdate(Behaviour mb, Action action) { Instant.updateAction.Add(mb, action); }
    private void Update()       { DoMessage(updateAction);      }

    public static void AddFixedUpdate(Behaviour mb, Action action) { Instant.fixedUpdateAction.Add(mb, action); }
    private void FixedUpdate()  { DoMessage(fixedUpdateAction); }

    public static void AddLateUpdate(Behaviour mb, Action action) { Instant.lateUpdateAction.Add(mb, action); }
    private void LateUpdate()   { DoMessage(lateUpdateAction);  }

    public static void AddOnGUI(Behaviour mb, Action action) { Instant.onGUIAction.Add(mb, action); }
    private void OnGUI()        { DoMessage(onGUIAction);       }

    List<int> destroyed = new List<int>();

    bool runnable;

    /// <summary>
    /// Calls each callback whose behaviour is alive, enabled and on an active object, then drops
    /// entries whose behaviour has been destroyed.
    /// </summary>
    void DoMessage(ActionPools Actions)
    {
        // Warning only; callbacks are still run when more than 1000 are registered.
        if (Actions.Count > 1000)
        {
            GameDebug.LogError("你的updata 加得太多！！！");
        }
        for (int i = 0; i < Actions.Count; i++)
        {
            tempMB = Actions.GetBehaviour(i);

            runnable = tempMB != null && tempMB.enabled && tempMB.gameObject!=null && tempMB.gameObject.activeInHierarchy;

            if (runnable)
            {
                act = Actions.GetAction(i);
                act?.Invoke();
            }
            // Unity's overloaded null check is true for destroyed components, so this catches
            // behaviours removed since registration.
            if (tempMB == null)
            {
                destroyed.Add(i);
            }
        }

        // Removes from the highest index down so earlier removals do not shift the indices still
        // to be removed.
        for (int i = destroyed.Count - 1; i >= 0; i--)
        {
            Actions.Remove(destroyed[i]);
        }
        destroyed.Clear();
    }

    /// <summary>
    /// Two parallel lists kept the same length; index i in one always pairs with index i in the
    /// other.
    /// </summary>
    class ActionPools
    {
        List<Behaviour> behaviours;
        List<Action> actions;
        public ActionPools()
        {
            behaviours  = new List<Behaviour>();
            actions     = new List<Action>();
        }

        public int Count
        {
            get
            {
                return behaviours.Count;
            }
        }
        public void Add(Behaviour behaviour, Action action)
        {
            behaviours.Add(behaviour);
            actions.Add(action);
        }

        public void Remove(int index)
        {
            behaviours.RemoveAt(index);
            actions.RemoveAt(index);
        }

        public Behaviour GetBehaviour(int index)
        {
            if (behaviours.Count <= index)      { return null; }
            return behaviours[index];
        }

        public Action GetAction(int index)
        {
            if (actions.Count <= index)         { return null; }
            return actions[index];
        }
    }
    Behaviour tempMB;
    Action act;
}

public class LuaBehaviour : MonoBehaviour
{
    public string behaviourName;
    public SerializeObjectList mount;
    [HideInInspector]
    public LuaTable luaTable;

    protected Dictionary<string, LuaFunction> messagesFun = new Dictionary<string, LuaFunction>();
    static string[] messagesFunName = new string[] { "Awake", "Start", "Update", "OnDestroy", "OnEnable", "OnDisable", "LateUpdate", "FixedUpdate", "OnGUI" };

    /// <summary>
    /// Awake runs the script's Awake and registers Update-style handlers with the shared
    /// dispatcher, which skips them while this component is disabled or its object inactive.
    /// </summary>
    private void Awake()
    {
        Init();
        if (messagesFun.ContainsKey("Awake"))
        {
            messagesFun["Awake"].call();
        }
        if (messagesFun.ContainsKey("Update"))
        {
            MonoBehaviourMessages.AddUpdate(this, () => { messagesFun["Update"].call(); });
        }
        if (messagesFun.ContainsKey("LateUpdate"))
        {
            MonoBehaviourMessages.AddLateUpdate(this, () => { messagesFun["LateUpdate"].call(); });
        }
        if (messagesFun.ContainsKey("FixedUpdate"))
        {
            MonoBehaviourMessages.AddFixedUpdate(this, () => { messagesFun["FixedUpdate"].call(); });
        }
        if (messagesFun.ContainsKey("OnGUI"))
        {
            MonoBehaviourMessages.AddOnGUI(this, () => { messagesFun["OnGUI"].call(); });
        }
    }

    /// <summary>
    /// Does nothing until the Lua state is ready or once a table is bound, so repeated calls do not
    /// re-bind or add duplicate dictionary keys.
    /// </summary>
    public void Init()
    {
        if (!LuaManager.bInit || luaTable != null) { return; }

        luaTable = (LuaTable)LuaManager.CallLuaFunction("LuaBehaviourModel", "GetBehaviour", this, behaviourName);
        if (!string.IsNullOrEmpty(behaviourName))
        {
            LuaManager.CallLuaFunction(behaviourName, "CreateBehaviour", luaTable);
        }

        // Only message functions the script table defines are cached; absent ones are never
        // called.
        for (int i = 0; i < messagesFunName.Length; i++)
        {
            LuaFunction function = (LuaFunction)luaTable[messagesFunName[i]];
            if (function != null)
            {
                messagesFun.Add(messagesFunName[i], function);
            }
        }
    }

    private void Start()
    {
        if (messagesFun.ContainsKey("Start"))
        {
            messagesFun["Start"].call();
        }
    }

    private void OnEnable()
    {
        if (messagesFun.ContainsKey("OnEnable"))
        {
            messagesFun["OnEnable"].call();
        }
    }

    private void OnDisable()
    {
        if (messagesFun.ContainsKey("OnDisable"))
        {
            messagesFun["OnDisable"].call();
        }
    }

    private void OnDestroy()
    {
        if (messagesFun.ContainsKey("OnDestroy"))
        {
            messagesFun["OnDestroy"].call();
        }
        if (LuaSvr.mainState != null && luaTable != null)
        {
            ((LuaFunction)luaTable["DeleteAllTimer"]).call(luaTable);
        }
    }
}
