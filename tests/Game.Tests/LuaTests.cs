/*
 * Runs Lua chunks on the game's shared SLua main state and checks what the bound C# classes return
 * or change: file helpers, LitJson, the SDK layer, reflection on game objects and LuaBehaviour.
 * Most tests boot through StartLua, which must write the setting and the LuaInfo.txt index into
 * the persistent LuaScript folder before env.Start runs any frame. A chunk with several return
 * values comes back as object[], which is why most results are cast.
 */
using System.IO;
using SLua;
using UnityEngine;
using Xunit;

public class LuaTests
{
    /// <summary>Starts as the program does with LuaJit on, so LuaInfo.txt puts the start modules under the PreLoad tag.</summary>
    static TestEnv StartLua()
    {
        var env = new TestEnv();
        env.WriteSetting(("UseLuaJit", true));
        var dir = env.Persistent + "/LuaScript";
        env.CopyShippedLua(dir);
        File.WriteAllText(dir + "/LuaInfo.txt", "[{\"tag\":\"PreLoad\",\"name\":\"Global\",\"path\":\"Global.lua\"}," +
            "{\"tag\":\"PreLoad\",\"name\":\"InitLua\",\"path\":\"InitLua.lua\"}]");
        // Runs frames until the loader logs its completion line; TestEnv.Run fails the test if
        // that takes more than the default 300 frames.
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
        return env;
    }

    /// <summary>
    /// Every test shares LuaSvr.mainState, so globals set in one chunk, such as T below, stay
    /// visible to later chunks in the same test.
    /// </summary>
    static object Lua(string chunk) => LuaSvr.mainState.doString(chunk);

    [Fact]
    public void GameFileWritesReadsAndHashesATextFile()
    {
        using var env = StartLua();
        // assert raises a Lua error if CreateDirectory or WriteText returns false, so a failed
        // write stops the chunk before the reads run.
        var r = (object[])Lua("local p = '" + env.Root + "/sub/a.txt'\n" +
            "assert(GameFile.CreateDirectory('" + env.Root + "/sub'))\n" +
            "assert(GameFile.WriteText(p, 'hello'))\n" +
            "return GameFile.ReadText(p), GameFile.GetFileMD5(p), GameFile.GetFileSize(p)");
        Assert.Equal("hello", r[0]);
        // The digest comes back as upper-case hex of the five bytes that were written.
        Assert.Equal("5D41402ABC4B2A76B9719D911017C592", r[1]);
        // Lua numbers reach C# as double, so the five-byte size is compared as 5.0.
        Assert.Equal(5.0, r[2]);
    }

    [Fact]
    public void LitJsonParsesIndexesWritesAndReads()
    {
        using var env = StartLua();
        // toks gathers the JsonReader's Token after each Read until Read returns false; d.c adds a
        // boolean member, so ToJson prints it after a and b.
        var r = (object[])Lua(@"
local d = LitJson.JsonMapper.ToObject('{""a"":[1,2],""b"":""x""}')
local toks, r = {}, LitJson.JsonReader('[1,""s""]')
while r:Read() do toks[#toks + 1] = r.Token end
d.c = LitJson.JsonData(true)
return d:ContainsKey('b'), d:ContainsKey('z'), tostring(d.a[1]), d.a.Count, d:GetJsonType() == LitJson.JsonType.Object,
  d:ToJson(), table.concat(toks, ','), LitJson.JsonToken.ArrayStart .. ',' .. LitJson.JsonToken.Int .. ',' .. LitJson.JsonToken.String .. ',' .. LitJson.JsonToken.ArrayEnd");
        // tostring(d.a[1]) is "2" because LitJson indexes from zero even when called from Lua;
        // Count arrives as the double 2.0.
        Assert.Equal(new object[] { true, false, "2", 2.0, true, "{\"a\":[1,2],\"b\":\"x\",\"c\":true}" }, r[..6]);
        // The reader's tokens, joined in read order, must equal the four JsonToken values
        // ArrayStart, Int, String and ArrayEnd joined the same way.
        Assert.Equal(r[7], r[6]);
    }

    [Fact]
    public void SerializeObjectListItemsReachLuaByName()
    {
        using var env = StartLua();
        var m = new SerializeObjectList();
        m.stringValues.Add("title");
        m.intValues.AddRange(new[] { 5, 9 });
        // Each SerializeIndex maps a key to a slot in the list its type picks, so count reads
        // intValues[1], which is 9, not 5.
        m.list.Add(new SerializeIndex { key = "name", type = SerializeType.string_Enum, index = 0 });
        m.list.Add(new SerializeIndex { key = "count", type = SerializeType.int_Enum, index = 1 });
        // m.name resolves through the string list, getItem reads the int list, an unknown key
        // gives nil, and assigning m.flag writes through to the C# object, as checked after the
        // call.
        var f = (LuaFunction)Lua("return function(m) m.flag = true return m.name, m:getItem('count'), m.missing end");
        Assert.Equal(new object[] { "title", 9.0, null }, f.call(m));
        Assert.True(m.flag);
    }

    [Fact]
    public void SdkLoginReachesInternalSdkAndInheritedMembersRun()
    {
        using var env = StartLua();
        // The Share call passes a callback, and the later NotifyHandler('Share', 'done') reaches
        // it, so that string comes back as shared.
        var r = (object[])Lua(@"
SDKManager.Init('Windows')
local login, adult, shared
SDKManager.sdk:Login('wx', function(s) login = s end)
InternalSDK():GetIsAdult(function(s) adult = s end)
SDKManager.sdk:SendData('Logout')
SDKManager.sdk:SendData('Sync', 1, 'a')
SDKManager.sdk:SendData('Share', function(s) shared = s end, 1, 'a')
SDKManager.NotifyHandler('Share', 'done')
return login, adult, SDKManager.sdk:GetBatteryState(), shared");
        // On Windows the InternalSDK answers Login with a false result and an empty token,
        // GetIsAdult with an empty string and the battery with 100.
        Assert.Equal(new object[] { "{\"result\":false,\"token\":\"\"}", "", 100.0, "done" }, r);
        Assert.True(env.Logged("SDK回调:  GetIsAdult"));
    }

    [Fact]
    public void ReflectionReachesCustomClassesAndPushedObjects()
    {
        using var env = StartLua();
        // Setting go.name and GameDebug.isEditor from Lua must change the C# side, checked after
        // the chunk; FormatSize gives 2048 bytes as 2KB and, with one decimal, 1536*1024 bytes as
        // 1.5MB.
        var r = (object[])Lua(@"
local go = LuaManager.Instant.gameObject
go.name = 'renamed'
GameDebug.isEditor = false
return GameUtils.FormatSize(2048), GameUtils.FormatSize(1536 * 1024, 1), go.transform.gameObject == go, go:GetComponent('LuaManager') == LuaManager.Instant");
        Assert.Equal(new object[] { "2KB", "1.5MB", true, true }, r);
        Assert.Equal("renamed", LuaManager.Instant.gameObject.name);
        Assert.False(GameDebug.isEditor);
    }

    [Fact]
    public void CallLuaFunctionReturnsNothingOneValueOrAnArray()
    {
        using var env = StartLua();
        Lua("T = {one = function(a) return a .. '!' end, two = function(a) return a, a * 2 end}");
        // InitLua.main returns nothing, so the result is null; one return value comes back bare,
        // two as an object[] of doubles.
        Assert.Null(LuaManager.CallLuaFunction("InitLua", "main"));
        Assert.Equal("x!", LuaManager.CallLuaFunction("T", "one", "x"));
        Assert.Equal(new object[] { 3.0, 6.0 }, LuaManager.CallLuaFunction("T", "two", 3));
    }

    [Fact]
    public void LuaBehaviourBindsInTheShippedStartAndEachInstanceGetsEveryMessage()
    {
        using var env = new TestEnv();
        // Sets LuaManager's private static bModelInit to null through reflection before the
        // shipped start runs.
        typeof(LuaManager).GetField("bModelInit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // Created before Lua loads; once destroyed, its luaTable must be null and no
        // NullReferenceException may be logged.
        var early = new GameObject("early").AddComponent<LuaBehaviour>();
        env.StartShipped();
        Assert.False(env.Logged("dont has Script: PreLoad"));
        Lua(@"
LuaBehaviourModel = {}
function LuaBehaviourModel.GetBehaviour(mb, name) return {mb = mb, name = name, log = {}, DeleteAllTimer = function() end} end
Panel = {}
function Panel.CreateBehaviour(t)
  for _, n in ipairs({'Awake', 'OnEnable', 'Start', 'FixedUpdate', 'Update', 'LateUpdate', 'OnGUI', 'OnDisable', 'OnDestroy'}) do
    t[n] = function() t.log[#t.log + 1] = n end
  end
end");
        var prefab = new GameObject("panel");
        // The prefab stays inactive, so only the two instances run the Lua messages and the
        // prefab's own luaTable stays null.
        prefab.SetActive(false);
        ((LuaFunction)Lua("return function(go) go:AddComponent(GameUtils.GetClass('LuaBehaviour')).behaviourName = 'Panel' end")).call(prefab);
        var a = Object.Instantiate(prefab);
        var b = Object.Instantiate(prefab);
        a.SetActive(true);
        b.SetActive(true);
        // One frame: each active instance gets Awake, OnEnable, Start and one round of the
        // per-frame messages.
        Host.Step();
        var t = GameUtils.GetLuaBehaviour(a);
        var tb = GameUtils.GetLuaBehaviour(b);
        Assert.Same(t, GameUtils.GetLuaBehaviours(a)[0]);
        Assert.Same(t, GameUtils.GetLuaBehaviour(a, "Panel"));
        Assert.NotSame(t, tb);
        var holder = new GameObject("holder");
        b.transform.SetParent(holder.transform);
        // Deactivating b's parent sends b OnDisable now, so b misses the next frame round and its
        // log has one round where a's has two.
        holder.SetActive(false);
        Object.Destroy(a);
        Object.Destroy(b);
        Object.Destroy(early.gameObject);
        Host.Step();
        Assert.Null(early.luaTable);
        Assert.False(env.Logged("NullReferenceException"));
        var log = (LuaFunction)Lua("return function(t) return table.concat(t.log, ','), t.name end");
        const string frame = ",FixedUpdate,Update,LateUpdate,OnGUI";
        // a still runs its frame messages in the step that carries out the destroy, giving two
        // rounds before OnDisable and OnDestroy.
        Assert.Equal(new object[] { "Awake,OnEnable,Start" + frame + frame + ",OnDisable,OnDestroy", "Panel" }, log.call(t));
        Assert.Equal(new object[] { "Awake,OnEnable,Start" + frame + ",OnDisable,OnDestroy", "Panel" }, log.call(tb));
        Assert.Null(prefab.GetComponent<LuaBehaviour>().luaTable);
    }

    [Fact]
    public void BindingErrorsBecomeLuaErrorsThatPcallCatches()
    {
        using var env = StartLua();
        // Each binding failure is caught by pcall as false plus a message; the same bad call
        // without pcall reaches C# as an exception from doString.
        var r = (object[])Lua(@"
local ok1, e1 = pcall(GameFile.ReadText, {})
local ok2, e2 = pcall(LitJson.JsonMapper.ToJson)
local ok3, e3 = pcall(function() return SDKManager.sdk:Login('wx', 5) end)
return ok1, e1, ok2, e2, ok3, e3");
        Assert.Equal(false, r[0]);
        Assert.Contains("expect System.String at argument 1, got table", (string)r[1]);
        Assert.Equal(false, r[2]);
        Assert.Contains("No matched override function ToJson", (string)r[3]);
        Assert.Equal(false, r[4]);
        // Counting the Lua self as argument 1 and 'wx' as 2, the number 5 in the callback place is
        // argument 3.
        Assert.Contains("argument 3", (string)r[5]);
        Assert.Throws<System.Exception>(() => Lua("GameFile.ReadText({})"));
    }
}
