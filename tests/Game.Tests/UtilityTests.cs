/*
 * Unit tests that drive the game's shared helpers against a test host: GameUtils scene, UI,
 * format, texture and tween helpers, version and clock maths, the event registry, Lua bit and
 * string helpers, RankSort, SerializableDictionary and the thread pool. Tests that touch Lua first
 * start the shipped scripts through StartLua. Frames are advanced by hand with Host.Step, so tween
 * and callback timing is exact. Static state such as GameTime offsets and EventManager listeners
 * is reset by the tests that change it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using SLua;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UtilityTests
{
    /// <summary>Starts with LuaJit on, so LuaInfo.txt puts the start modules under PreLoad and LuaManager.bInit holds.</summary>
    static void StartLua(TestEnv env)
    {
        // The LuaInfo.txt written next overwrites the shipped one, so only Global and InitLua
        // load. Start then returns once the preload-complete line has been logged.
        env.WriteSetting(("UseLuaJit", true));
        env.CopyShippedLua(env.Persistent + "/LuaScript");
        File.WriteAllText(env.Persistent + "/LuaScript/LuaInfo.txt", "[{\"tag\":\"PreLoad\",\"name\":\"Global\",\"path\":\"Global.lua\"}," +
            "{\"tag\":\"PreLoad\",\"name\":\"InitLua\",\"path\":\"InitLua.lua\"}]");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
    }

    /// <summary>
    /// Multiple Lua return values come back as an object[], and Lua numbers come back as double,
    /// which is why later asserts compare against 2.0 or 100.0.
    /// </summary>
    static object Lua(string chunk) => LuaSvr.mainState.doString(chunk);
    /// <summary>
    /// The body is wrapped in a vararg function so callbacks can read their arguments with "...",
    /// as in "value = ...".
    /// </summary>
    static LuaFunction Fn(string body) => (LuaFunction)Lua("return function(...) " + body + " end");
    /// <summary>
    /// Each step advances 0.25 s, so Steps(2) is half of a 1-second tween and Steps(4) is a full
    /// one.
    /// </summary>
    static void Steps(int n) { for (int i = 0; i < n; i++) Host.Step(0.25f); }
    static void Near(float expected, object actual) => Assert.InRange(Convert.ToSingle(actual), expected - 0.01f, expected + 0.01f);

    static GameObject UI(string name, GameObject parent = null)
    {
        // Creating the object with a RectTransform lets callers cast transform to RectTransform
        // without adding the component first.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform);
        return go;
    }

    [Fact]
    public void HierarchyAndComponentHelpersArrangeObjectsAndFindLuaBehaviours()
    {
        using var env = new TestEnv();
        StartLua(env);
        var root = UI("root"); var a = UI("a", root); var b = UI("b", root); var deep = UI("deep", b);
        // "deep" is a grandchild, so FindChild searches below direct children too.
        Assert.Same(deep, GameUtils.FindChild(root, "deep"));
        Assert.Null(GameUtils.FindChild(root, "none"));
        var img = GameUtils.GetComponentEnsured<Image>(a);
        // A second call with the Type overload returns the Image already added rather than a new
        // one.
        Assert.Same(img, GameUtils.GetComponentEnsured(a, typeof(Image)));
        GameUtils.SetBehaviourEnabled<Image>(a, false);
        Assert.False(img.enabled);
        GameUtils.SetLastSibling((RectTransform)a.transform);
        // After SetLastSibling, a moves behind b, so the child order reads b, a.
        Assert.Equal(new[] { b.transform, a.transform }, GameUtils.GetChildrenTrans(root.transform));
        GameUtils.SetFirstSibling((RectTransform)a.transform);
        Assert.Equal(0, a.transform.GetSiblingIndex());
        GameUtils.SetChildrenColor(root.transform, Color.red);
        GameUtils.SetChildrenLayer(root.transform, 5);
        Assert.Equal(Color.red, img.color);
        // deep is two levels down, so SetChildrenLayer reaches grandchildren as well as direct
        // children.
        Assert.Equal(5, deep.layer);

        var rt = (RectTransform)UI("moved").transform;
        rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one;
        rt.offsetMin = new Vector2(3, 4); rt.offsetMax = new Vector2(-5, -6); rt.localScale = new Vector3(2, 2, 2);
        // The offsets (3,4)/(-5,-6) and scale 2 set just above are chosen to show that SetParent2D
        // zeroes both offsets and restores unit scale after reparenting.
        GameUtils.SetParent2D(rt, b.transform);
        Assert.Same(b.transform, rt.parent);
        Assert.Equal(Vector2.zero, rt.offsetMin); Assert.Equal(Vector2.zero, rt.offsetMax); Assert.Equal(Vector3.one, rt.localScale);
        rt.offsetMin = new Vector2(3, 4);
        GameUtils.ResetRectTransform(rt.gameObject);
        Assert.Equal(Vector2.zero, rt.offsetMin);
        var plain = new GameObject("plain").transform;
        plain.localPosition = new Vector3(1, 2, 3); plain.localRotation = Quaternion.Euler(0, 0, 30);
        // SetParent resets local position and rotation, so the (1,2,3) position and 30° roll are
        // dropped.
        GameUtils.SetParent(plain, (RectTransform)a.transform);
        Assert.Equal(Vector3.zero, plain.localPosition); Assert.Equal(Quaternion.identity, plain.localRotation);
        // The per-axis setters each overwrite one component of the earlier (1,2,3), giving
        // (7,8,9).
        GameUtils.SetLocalPosition(plain, 1, 2, 3); GameUtils.SetLocalX(plain, 7); GameUtils.SetLocalY(plain, 8); GameUtils.SetLocalZ(plain, 9);
        GameUtils.SetLocalScale(plain, 2, 3, 4); GameUtils.SetLocalRotation(plain, 0, 90, 0);
        Assert.Equal(new Vector3(7, 8, 9), plain.localPosition); Assert.Equal(new Vector3(2, 3, 4), plain.localScale);
        Near(90, plain.localEulerAngles.y);
        Assert.Equal(typeof(GameObject), GameUtils.GetClass("UnityEngine.GameObject"));
        // GetClass resolves both an engine type by full name and a game type by its bare name.
        Assert.Equal(typeof(GameUtils), GameUtils.GetClass("GameUtils"));

        // Stub Lua tables: GetBehaviour returns a table tagged with the behaviour name, and
        // Panel.CreateBehaviour marks its table so the test can see it ran.
        Lua("LuaBehaviourModel = { GetBehaviour = function(mb, name) return { name = name, DeleteAllTimer = function() end } end }\n" +
            "Panel = { CreateBehaviour = function(t) t.made = true end }");
        var holder = new GameObject("holder");
        holder.SetActive(false);
        // The first LuaBehaviour has an empty name and the second is "Panel". With no name,
        // GetLuaBehaviour returns the first, GetLuaBehaviours lists both in order, and an unknown
        // name gives null.
        holder.AddComponent<LuaBehaviour>().behaviourName = "";
        holder.AddComponent<LuaBehaviour>().behaviourName = "Panel";
        Assert.Equal(true, GameUtils.GetLuaBehaviour(holder, "Panel")["made"]);
        Assert.Equal("", GameUtils.GetLuaBehaviour(holder)["name"]);
        Assert.Equal("Panel", GameUtils.GetLuaBehaviours(holder)[1]["name"]);
        Assert.Null(GameUtils.GetLuaBehaviour(holder, "Other"));
    }

    [Fact]
    public void ListenerHelpersWireClicksTriggersTogglesInputsScrollsAndOptions()
    {
        using var env = new TestEnv();
        StartLua(env);
        var log = new List<string>();
        var go = UI("btn");
        var click = new PointerEventData(null) { button = PointerEventData.InputButton.Left };
        // A left-button click is sent straight through the EventSystems handler, so no input
        // module or raycast is needed.
        Action send = () => ExecuteEvents.Execute(go, click, ExecuteEvents.pointerClickHandler);
        GameUtils.AddOnClickListener(go, () => log.Add("add"));
        GameUtils.AddOnPointClickListener(go, d => log.Add("point:" + (d == click)));
        GameUtils.AddOnClickTrigger(go, () => log.Add("trigger"));
        send();
        // The three Add helpers stack: one click runs all of them in this order, and the point
        // listener receives the same event data object.
        Assert.Equal(new[] { "add", "point:True", "trigger" }, log);
        log.Clear();
        GameUtils.SetOnClickListener(go, () => log.Add("set"));
        GameUtils.SetOnClickTrigger(go, () => log.Add("settrigger"));
        send();
        // The Set helpers replace what the Add helpers registered, so only their two entries
        // appear.
        Assert.Equal(new[] { "set", "settrigger" }, log);
        log.Clear();
        GameUtils.SetPointerTrigger(go, () => log.Add("down"), EventTriggerType.PointerDown);
        GameUtils.SetClickListener(go, Fn("clicks = (clicks or 0) + 1"));
        send(); send();
        ExecuteEvents.Execute(go, click, ExecuteEvents.pointerDownHandler);
        // SetPointerTrigger for PointerDown drops the earlier click trigger, and SetClickListener
        // replaces the click listener with the Lua function. The two clicks therefore only count
        // in Lua, and the pointer-down event logs "down".
        Assert.Equal(new[] { "down" }, log);
        Assert.Equal(2.0, Lua("return clicks"));

        var tg = UI("toggle");
        // The object has no Toggle yet; the GetComponent<Toggle> calls below rely on the helper
        // having added one.
        GameUtils.AddOnValueChanged(tg, v => log.Add("on:" + v));
        tg.GetComponent<Toggle>().isOn = true;
        // SetOnValueChanged replaces the "on:" listener, so turning the toggle off logs only
        // "set:False".
        GameUtils.SetOnValueChanged(tg, v => log.Add("set:" + v));
        tg.GetComponent<Toggle>().isOn = false;
        var inputGo = UI("input");
        GameUtils.AddOnInPutValueChanged(inputGo, s => log.Add("value:" + s));
        GameUtils.AddOnInPutEndChanged(inputGo, s => log.Add("end:" + s));
        var input = inputGo.GetComponent<InputField>();
        input.ActivateInputField(); input.text = "hi"; input.DeactivateInputField();
        // "down" is still at the head because log was not cleared after the pointer test.
        Assert.Equal(new[] { "down", "on:True", "set:False", "value:hi", "end:hi" }, log);

        var view = UI("view"); ((RectTransform)view.transform).sizeDelta = new Vector2(100, 100);
        // Content is 300 high inside a 100-high view, so it has room to scroll.
        var content = (RectTransform)UI("content", view).transform; content.sizeDelta = new Vector2(100, 300);
        var moves = new List<Vector2>();
        GameUtils.AddScrollOnValueChanged(view, v => moves.Add(v));
        var scroll = view.GetComponent<ScrollRect>();
        scroll.content = content;
        // The first step lets the ScrollRect settle with its new content before the move.
        Host.Step();
        content.anchoredPosition = new Vector2(0, 50);
        Host.Step();
        // Moving the content by 50 is reported exactly once, carrying the rect's current
        // normalized position.
        Assert.Equal(new[] { scroll.normalizedPosition }, moves);

        var drop = UI("drop"); drop.AddComponent<Dropdown>();
        GameUtils.AddOptions(drop, new[] { "a", "b" });
        Assert.Equal(new[] { "a", "b" }, drop.GetComponent<Dropdown>().options.Select(o => o.text));
    }

    [Fact]
    public void FormattingStringsHashesCodingPotAndSerializeGiveTheirResults()
    {
        using var env = new TestEnv();
        var c = GameUtils.HexToColor("33CC00");
        // Each pair of hex digits is divided by 255: 0x33 = 51 gives 0.2, 0xCC = 204 gives 0.8,
        // and alpha defaults to 1 when only six digits are given.
        Assert.Equal(new Color(0.2f, 0.8f, 0f, 1f), c);
        Assert.Equal("<color=#33CC00>hi</color>", GameUtils.ToColorText("hi", c));
        Near(128 / 255f, GameUtils.HexToColor("FFFFFF80").a);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), GameUtils.GetFloatColor(51, 102, 153));

        // 90060 s is one day, one hour and one minute past the epoch, so the result is 1970-01-02
        // 01:01.
        Assert.Equal("1970-01-02 01:01", GameUtils.FormatTime(90060, "yyyy-MM-dd HH:mm"));
        // A negative time still formats, giving this fixed text in the default pattern.
        Assert.Equal("01 / 01 00: 00", GameUtils.FormatTime(-5));
        // 1709251200 is midnight starting 2024-03-01.
        Assert.Equal("2024-03-01", GameUtils.FormatDate(1709251200, "yyyy-MM-dd"));
        // 90061 s is 1 day 01:01:01, and the day count is printed without padding.
        Assert.Equal("1 01:01:01", GameUtils.FormatTimeDay(90061, "dd HH:mm:ss"));
        // Values below 10000 stay whole. Larger ones drop to thousands without rounding (12999
        // gives 12K), and the sign is kept. 1536 bytes at one decimal gives 1.5KB, 5<<30 bytes
        // gives 5GB, and SetNumberFormatting groups digits with commas.
        Assert.Equal(new[] { "9999", "12K", "-12K", "12K", "1.5KB", "5GB", "1,234,567" }, new[] {
            GameUtils.FormatNumber(9999), GameUtils.FormatNumber(12999), GameUtils.FormatNumber(-12345), GameUtils.FormatNumberForExp(12345, 4),
            GameUtils.FormatSize(1536, 1), GameUtils.FormatSize(5L << 30), GameUtils.SetNumberFormatting(1234567f) });

        // Only one leading copy of the prefix is removed; likewise TrimEnd strips one suffix and
        // returns the text unchanged when it does not end with it.
        Assert.Equal("abc", GameUtils.TrimStart("abcabc", "abc"));
        Assert.Equal("file.txt", GameUtils.TrimEnd("file.txt.txt", ".txt"));
        Assert.Equal("ab", GameUtils.TrimEnd("ab", "xyz"));
        Assert.Equal("a/b", GameUtils.TrimExtension("a/b.png"));
        Assert.Equal("a/b", GameUtils.NormPath("a\\b"));
        // A trailing separator yields a final empty entry.
        Assert.Equal(new[] { "a", "b", "" }, GameUtils.Split("a||b||", "||"));
        // Keys and values are trimmed and split at the first separator only, so "2=3" stays whole.
        // A line without a separator ("bad") is skipped.
        Assert.Equal(new Dictionary<string, string> { ["a"] = "1", ["b"] = "2=3" }, GameUtils.ParseKeyAndValue("a = 1\nb=2=3\nbad", "="));
        Assert.Equal("[1, 2, 3]", GameUtils.ToString(new[] { 1, 2, 3 }));
        Assert.Equal("[]", GameUtils.ToString(new object[0]));
        // Parentheses are stripped, parts are separated by '|', and spaces around the numbers are
        // allowed.
        Assert.Equal(new Vector3(1, 2.5f, 3), GameUtils.ParseVector3("(1 | 2.5|3)"));
        Assert.Equal(new Vector2(4, 5), GameUtils.ParseVector2("(4|5)"));
        Assert.Equal("ZY8D", GameUtils.Confusion("Ab1"));
        // The first argument is the low byte: 0x12 << 8 | 0x34 = 0x1234 = 4660.
        Assert.Equal(4660, GameUtils.MakeShort(0x34, 0x12));
        // 1100 & 1010 = 1000, which is 8.
        Assert.Equal(8, GameUtils.BitAnd(12, 10));
        // The extension check ignores case, and gif is not treated as a texture.
        Assert.True(GameUtils.IsTexture("x/y.PNG")); Assert.False(GameUtils.IsTexture("y.gif"));

        var abc = Encoding.UTF8.GetBytes("abc");
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", GameUtils.ComputeMD5(abc));
        // A null buffer gives an empty string rather than a hash.
        Assert.Equal("", GameUtils.ComputeMD5(null));
        var data = Enumerable.Range(0, 50).Select(i => (byte)i).ToArray();
        var coded = GameUtils.Coding((byte[])data.Clone(), 1);
        // With key 1, bytes 0 and 2 come out unchanged and byte 1 changes; running Coding again
        // with the same key restores the input.
        Assert.Equal(data[0], coded[0]); Assert.NotEqual(data[1], coded[1]); Assert.Equal(data[2], coded[2]);
        Assert.Equal(data, GameUtils.Coding(coded, 1));
        Assert.Equal("a\u00ffb", GameUtils.BytesToString(GameUtils.StringToBytes("a\u00ffb")));
        var map = new Dictionary<string, int[]> { ["x"] = new[] { 1, 2 } };
        var back = (Dictionary<string, int[]>)GameUtils.Deserialize(GameUtils.Serialize(map));
        Assert.Equal(map["x"], back["x"]);

        // IsPOT(n, b) tests whether n is a power of base b: 64 = 2^6 passes and 48 does not.
        Assert.True(GameUtils.IsPOT(64, 2)); Assert.False(GameUtils.IsPOT(48, 2));
        // 48 lies between 32 and 64. For 40, 32 is nearer (8 against 24); 48 is 16 from both and
        // resolves to 64. In base 3, 30 rounds up past 27 to 81.
        Assert.Equal(new[] { 64, 32, 32, 64, 81 }, new[] { GameUtils.ToLargerPOT(48, 2), GameUtils.ToSmallerPot(48, 2),
            GameUtils.ToNearestPOT(40, 2), GameUtils.ToNearestPOT(48, 2), GameUtils.ToLargerPOT(30, 3) });

        Directory.CreateDirectory(GamePath.cachePath + "sub");
        File.WriteAllText(GamePath.cachePath + "sub/f.txt", "x");
        // CleanCachePath removes the whole cache directory, including nested folders and files.
        GamePath.CleanCachePath();
        Assert.False(Directory.Exists(GamePath.cachePath));
    }

    [Fact]
    public void VersionHelpersCountAllThreeParts()
    {
        Assert.Equal(new[] { 1, 2, 3 }, GameUtils.SplitVersion("1.2.3"));
        // A missing third part is filled with 0.
        Assert.Equal(new[] { 4, 5, 0 }, GameUtils.SplitVersion("4.5"));
        // SubVersion returns the difference of each part in turn, first minus second.
        Assert.Equal(new[] { 0, 0, -1 }, GameUtils.SubVersion("1.2.3", "1.2.4"));
        Assert.False(GameUtils.VersionEqules("1.2.3", "1.2.4"));
        Assert.True(GameUtils.VersionEqules("1.2.3", "1.2.3"));
        // Parts compare as numbers, so 10 beats 9, unlike a string comparison.
        Assert.True(GameUtils.CompareVersion("1.10.0", "1.9.9") > 0);
        // "1.2" is read as 1.2.0, which is below 1.2.1.
        Assert.True(GameUtils.CompareVersion("1.2", "1.2.1") < 0);
        // The package version keeps the first two parts.
        Assert.Equal("1.2", GameUtils.GetPkgVersion("1.2.3"));
    }

    [Fact]
    public void TextureHelpersEncodeLoadTypeAndMakeSprites()
    {
        using var env = new TestEnv();
        var tex = new Texture2D(3, 2);
        tex.SetPixels(Enumerable.Range(0, 6).Select(i => new Color(i / 5f, 1 - i / 5f, 0.2f, 1)).ToArray());
        tex.Apply();
        var png = GameUtils.EncodeToPNG(tex);
        var loaded = new Texture2D(1, 1);
        Assert.True(GameUtils.LoadImage(loaded, png));
        Assert.Equal((3, 2), (loaded.width, loaded.height));
        // PNG is lossless, so the reloaded pixels match exactly; the JPG below is lossy, so only
        // its size is checked.
        Assert.Equal(tex.GetPixels32(), loaded.GetPixels32());
        var jpg = GameUtils.EncodeToJPG(tex, 90);
        Assert.True(GameUtils.LoadImage(loaded, jpg, false));
        Assert.Equal(3, loaded.width);
        // The type is read from the header bytes; eight zero bytes match no known header and give
        // an empty string.
        Assert.Equal(new[] { "png", "jpg", "gif", "bmp", "" }, new[] { png, jpg, Encoding.ASCII.GetBytes("GIF89a.."),
            Encoding.ASCII.GetBytes("BM......"), new byte[8] }.Select(GameUtils.GetImageType));
        // The TGA header holds width and height at byte 12 onward as 16-bit little-endian values;
        // the even-index bytes from there are their low bytes, 3 and 2.
        Assert.Equal(new[] { 3, 2 }, GameUtils.EncodeToTGA(tex).Skip(12).Where((b, i) => i % 2 == 0).Take(2).Select(b => (int)b));
        var sprite = GameUtils.ToSprite(tex);
        Assert.Same(tex, sprite.texture);
        Assert.Equal(new Rect(0, 0, 3, 2), sprite.rect);
        // The sprite covers the whole 3×2 texture with the pivot at its centre in pixels, (1.5,
        // 1).
        Assert.Equal(new Vector2(1.5f, 1f), sprite.pivot);
        Assert.Null(GameUtils.ToSprite(null));
    }

    [Fact]
    public void TweenHelpersReachTheirTargetsOverFramesAndCallLua()
    {
        using var env = new TestEnv();
        StartLua(env);
        var a = new GameObject("a").transform;
        var ui = UI("ui"); var rt = (RectTransform)ui.transform; var img = ui.AddComponent<Image>();
        rt.sizeDelta = new Vector2(100, 100);
        // Each 1-second tween below takes a Lua callback. The checks at 0.5 s show none has run
        // yet, and after the full time they have all set their globals.
        GameUtils.DoLocalMoveSetEase(a, new Vector3(10, 0, 0), 1, Ease.OutQuad, Fn("moved = true"));
        GameUtils.DoAnchorPosSetEase(rt, new Vector2(0, 20), 1, Ease.Linear, Fn("anchored = true"));
        GameUtils.DoSizeDelta(rt, new Vector2(200, 50), 1, Ease.Linear, Fn("sized = true"));
        GameUtils.DoColor_Alpha(img, 0, 1, 1, Ease.Linear, Fn("faded = true"));
        // The first function is handed each interpolated value; the second runs once at the end.
        GameUtils.DoGetValue(0, 100, 1, Ease.Linear, Fn("value = ..."), Fn("counted = true"));
        var b = new GameObject("b").transform;
        var seq = GameUtils.NEWSequence();
        // The sequence runs a 0.5 s move and then a 0.5 s interval, and the final global "done"
        // comes from the interval's callback.
        GameUtils.SequenceAppend(seq, b.DOLocalMove(new Vector3(0, 4, 0), 0.5f).SetEase(Ease.Linear), Fn("seq = 'moved'"));
        GameUtils.SequenceAppend(seq, 0.5f, Fn("seq = 'done'"));
        var spin = new GameObject("spin").transform;
        // Both rotations loop with a 0.5 s cycle. After 1.25 s each is a quarter second into a
        // cycle, so at half its angle: 45 and 180.
        GameUtils.DoLoopRotate(spin, 0, 0, 90, 0.5f);
        var turn = new GameObject("turn").transform;
        GameUtils.DoLoopRotate(turn, 0, 0, 360, 0.5f);
        var big = new GameObject("big").transform;
        GameUtils.DoLocalScale(big, 3, 3, 3, 10);

        Steps(2);
        // At 0.5 s, OutQuad gives 1 - (1 - 0.5)^2 = 0.75 of 10, which is 7.5. The linear tweens
        // are halfway: y 10, size (150, 75), alpha 0.5, value 50.
        Near(7.5f, a.localPosition.x); Near(10, rt.anchoredPosition.y); Near(150, rt.sizeDelta.x); Near(75, rt.sizeDelta.y);
        Near(0.5f, img.color.a); Near(50, Lua("return value")); Near(4, b.localPosition.y);
        Assert.Null(Lua("return moved or anchored or sized or faded or counted or seq"));
        // The 10-second scale is forced straight to its end value.
        GameUtils.DoComplete(big, true);
        Assert.Equal(new Vector3(3, 3, 3), big.localScale);

        Steps(3);
        Assert.Equal(new Vector3(10, 0, 0), a.localPosition);
        Assert.Equal(new Vector2(0, 20), rt.anchoredPosition);
        Assert.Equal(new Vector2(200, 50), rt.sizeDelta);
        Assert.Equal(1f, img.color.a);
        Assert.Equal(new object[] { true, true, true, true, true, 100.0, "done" }, Lua("return moved, anchored, sized, faded, counted, value, seq"));
        Near(45, spin.localEulerAngles.z);
        Near(180, turn.localEulerAngles.z);
        // The looping spin tween is still alive after 1.25 s, and Kill reports it as the one tween
        // killed on that target.
        Assert.Equal(1, DOTween.Kill(spin));
    }

    [Fact]
    public void TweenKilledBeforeItsEndStaysWhereItIsUnlessCompleted()
    {
        using var env = new TestEnv();
        StartLua(env);
        Transform a = new GameObject("a").transform, b = new GameObject("b").transform, c = new GameObject("c").transform;
        GameUtils.DoMoveSetEase(a, new Vector3(8, 0, 0), 1, Ease.Linear, Fn("aDone = true"));
        GameUtils.DoLocalMoveSetEase(b, new Vector3(0, 8, 0), 1, Ease.Linear, Fn("bDone = true"));
        var tc = GameUtils.DoLocalMoveSetEase(c, new Vector3(0, 0, 8), 1, Ease.Linear, Fn("cDone = true"));
        Steps(2);
        // Killing a without completion leaves it at the 0.5 s point (x = 4) and its callback never
        // runs. Killing b with completion jumps it to 8 and runs its callback.
        GameUtils.DoKill(a, false);
        GameUtils.DoKill(b, true);
        // Killing through the returned tweener stops c at 4 as well, with no callback.
        GameUtils.Kill_Tweener(tc);
        Steps(4);
        Near(4, a.position.x); Near(8, b.localPosition.y); Near(4, c.localPosition.z);
        Assert.Equal(new object[] { false, true, false }, Lua("return aDone == true, bDone == true, cDone == true"));
    }

    [Fact]
    public void SpineHelpersPlayTracksAndWireTrackEventsFromLua()
    {
        using var env = new TestEnv();
        StartLua(env);
        var go = UI("spine"); go.AddComponent<SkeletonGraphic>();
        // An object without a SkeletonGraphic gives null instead of a track entry.
        Assert.Null(GameUtils.PlaySpain(UI("none").transform, 0, "x"));
        Fn(@"local t = ...
            log = {}
            local function on(name) return function(e) log[#log + 1] = name .. ':' .. tostring(e) end end
            local ending = on('end')
            local entry = GameUtils.PlaySpain(t, 0, 'attack', false)
            GameUtils.AddTrackEntryEvent(entry, 'Complete', on('complete'))
            GameUtils.AddTrackEntryEvent(entry, 'End', ending)
            GameUtils.SubTrackEntryEvent(entry, 'End', ending)
            local loop = GameUtils.PlaySpainBySke(GameUtils.GetSkeletonGraphic(t), 1, 'idle', true)
            GameUtils.AddTrackEntryEvent(loop, 'Complete', on('loop'))").call(go.transform);
        Host.Step(); Host.Step();
        // Only the non-looping attack on track 0 completes within two steps, and tostring of the
        // entry gives the animation name.
        Assert.Equal("complete:attack", Lua("return table.concat(log, ',')"));
        Assert.Equal("idle", go.GetComponent<SkeletonGraphic>().AnimationState.GetCurrent(1).ToString());
    }

    [Fact]
    public void GameTimeClocksApplyMistimingAndTimezoneAndFormat()
    {
        using var env = new TestEnv();
        // The machine's own UTC offset, kept to restore the static offset afterwards.
        long zone = (long)(DateTime.Now - DateTime.UtcNow).TotalMilliseconds;
        try
        {
            GameTime.Mistiming = 5000;
            GameTime.TimezoneOffset = 3600000;
            // Local time is machine-local milliseconds, within a second of UTC now plus the zone.
            long local = GameTime.GetLocalMilliseconds();
            Assert.InRange(local - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - zone, -1000, 1000);
            // Mistiming (5000 ms) is added on top of local time to get GetMilliseconds.
            Assert.InRange(GameTime.GetMilliseconds() - local, 5000, 5999);
            // TimezoneOffset (3600000 ms) is added again to give server time.
            Assert.InRange(GameTime.GetServerMilliseconds() - GameTime.GetMilliseconds(), 3600000, 3600999);
            Assert.InRange(GameTime.GetServerSeconds() - GameTime.GetSeconds(), 3599, 3601);
            // Seconds convert with the offset divided by 1000: 1000 + 3600 = 4600; milliseconds
            // add it whole: 1500 + 3600000.
            Assert.Equal(4600, GameTime.ToServerSeconds(1000));
            Assert.Equal(3601500, GameTime.ToServerMilliseconds(1500));
            // 1709296205 is 45005 s after midnight starting 2024-03-01, so the output shows
            // 12:30:05 on that date.
            Assert.Equal("2024-03-01 12:30:05", GameTime.FormatTime(1709296205, "yyyy-MM-dd HH:mm:ss"));
        }
        finally
        {
            // Both values are static and shared by every test, so they are put back even when an
            // assert fails.
            GameTime.Mistiming = 0;
            GameTime.TimezoneOffset = zone;
        }
    }

    [Fact]
    public void EventManagerBroadcastsByArityAndLuaBroadcastReachesCToLuaEvent()
    {
        using var env = new TestEnv();
        StartLua(env);
        GameDebug.isEditor = true;
        // Listeners are static and outlive each test, so the registry is emptied before and after
        // use.
        EventManager.ClearAll();
        var log = new List<string>();
        Action zero = () => log.Add("0");
        EventManager.AddListener("e0", zero);
        // Adding the same delegate twice still runs it only once per broadcast.
        EventManager.AddListener("e0", zero);
        EventManager.AddListener<int>("e1", x => log.Add("1:" + x));
        EventManager.AddListener<int, string>("e2", (x, y) => log.Add("2:" + x + y));
        EventManager.AddListener<int, string, bool>("e3", (x, y, z) => log.Add("3:" + x + y + z));
        EventManager.Broadcast("e0"); EventManager.Broadcast("e1", 5); EventManager.Broadcast("e2", 6, "a");
        // Broadcasting "e1" with a string argument reaches no listener, because the key is
        // registered for int.
        EventManager.Broadcast("e3", 7, "b", true); EventManager.Broadcast("e1", "other type");
        Assert.Equal(new[] { "0", "1:5", "2:6a", "3:7bTrue" }, log);
        // Registering a key again with a different argument type throws.
        Assert.Throws<Exception>(() => EventManager.AddListener<string>("e1", s => { }));
        EventManager.RemveListener("e0", zero);
        EventManager.Broadcast("e0");
        Assert.Equal(4, log.Count);
        // Removing the last listener drops the key, so the next broadcast logs that the key is
        // missing.
        Assert.True(env.Logged("Broadcast has not evt key:e0"));
        EventManager.ClearAll();

        // The Lua receiver gets the event name and the arguments as a C# array, read through
        // Length and 0-based indexing.
        Lua("CToLuaEvent = { Brocast = function(name, args) got = name .. ':' .. args.Length .. ':' .. args[0] .. ':' .. args[1] end }");
        EventManager.LuaBroadcast("hit", 3, "x");
        Assert.Equal("hit:2:3:x", Lua("return got"));
    }

    [Fact]
    public void LuaBitAndLuaProxyOperateFromLua()
    {
        using var env = new TestEnv();
        StartLua(env);
        var r = (object[])Lua(@"
            local a, b = '\x0F\xF0\x33', '\xFF\x0F'
            local function hex(x) return (x:gsub('.', function(c) return string.format('%02X', c:byte()) end)) end
            return hex(LuaBit.bAndBytes(a, b)) .. ' ' .. hex(LuaBit.bOrBytes(a, b)) .. ' ' .. hex(LuaBit.bXorBytes(a, b)) .. ' ' .. hex(LuaBit.bNotBytes(b)),
                LuaBit.bAnd(6, 3), LuaBit.bAndInt(12, 10), LuaBit.bOrLong(12, 3), LuaBit.bXorInt(6, 3), LuaBit.bNotInt(0), LuaBit.bNotLong(-1),
                LuaBit.bAndString('ab', 'c') .. LuaBit.bOrString('@', 'a!') .. LuaBit.bXorString('aB', 'B'),
                LuaProxy.GetStrLength('ab中文'), LuaProxy.Substring('ab中文', 0, 5), LuaProxy.Substring('ab中文', 1, 3), LuaProxy.Substring1('abcdef', 1, 3),
                LuaProxy.Length('abc') .. #LuaProxy.CreateBytes(2), table.concat({ LuaProxy.GetStrChar('x中')[0], LuaProxy.GetStrChar('x中')[1] }),
                LuaProxy.IsMatchString('a12', '^a\\d+$'), tostring(LuaProxy.ToIntJson(-2.9)), LuaProxy.ToInt(7)");
        // AND on bytes or strings keeps the shorter length (0F00, "a"), while OR and XOR keep the
        // longer operand's extra bytes ("FFFF33", "#B"). GetStrLength counts each CJK character as
        // 2, so 'ab中文' is 6. Substring takes that width: 5 from 0 fits "ab中", 3 from 1 fits "b中".
        // ToIntJson truncates -2.9 toward zero.
        Assert.Equal(new object[] { "0F00 FFFF33 F0FF33 00F0", 2.0, 8.0, 15.0, 5.0, -1.0, 0.0, "aa!#B", 6.0, "ab中", "b中", "bcd", "32", "x中", true, "-2", 7.0 }, r);
    }

    [Fact]
    public void RankSortReturnsTheTopItemsInRankOrder()
    {
        // A fixed seed keeps the generated arrays the same on every run.
        var rnd = new System.Random(8);
        foreach (var (len, num) in new[] { (10, 3), (7, 4), (12, 5), (9, 2), (5, 1) })
        {
            var arr = Enumerable.Range(0, len).Select(_ => rnd.Next(100)).ToArray();
            var want = arr.OrderByDescending(x => x).Take(num).ToArray();
            // The comparer defines rank: x >= y keeps the largest values in descending order, and
            // x <= y below keeps the smallest in ascending order.
            Assert.Equal(want, new RankSort<int>().Sort(arr, num, (x, y) => x >= y));
        }
        Assert.Equal(new[] { 1, 2 }, new RankSort<int>().Sort(new[] { 5, 1, 4, 2, 3 }, 2, (x, y) => x <= y));
    }

    [Fact]
    public void RankSortKeepsARunThatOutranksLaterGroups()
    {
        // The top items already lead the input in order, and they must come back unchanged ahead
        // of the smaller values that follow.
        Assert.Equal(new[] { 10, 9 }, new RankSort<int>().Sort(new[] { 10, 9, 1, 2 }, 2, (x, y) => x >= y));
        Assert.Equal(new[] { 9, 8, 7 }, new RankSort<int>().Sort(new[] { 9, 8, 7, 1, 2, 3 }, 3, (x, y) => x >= y));
    }

    [Fact]
    public void SerializableDictionaryRoundTripsThroughItsCallbacks()
    {
        var d = new SerializableDictionary<string, int> { ["a"] = 1, ["b"] = 2 };
        var copy = new SerializableDictionary<string, int> { ["stale"] = 0 };
        var fields = new[] { "_keys", "_values" }.Select(n => typeof(SerializableDictionary<string, int>).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance)).ToArray();
        // OnBeforeSerialize fills the private key and value arrays, which are then copied by
        // reflection as a serializer would.
        d.OnBeforeSerialize();
        foreach (var f in fields) f.SetValue(copy, f.GetValue(d));
        // Rebuilding from the arrays replaces the existing contents, so the "stale" entry is gone.
        copy.OnAfterDeserialize();
        Assert.Equal(d.OrderBy(p => p.Key), copy.OrderBy(p => p.Key));
        fields[0].SetValue(copy, new[] { "x", "x" });
        // Duplicate keys in the arrays make the rebuild throw.
        Assert.Throws<ArgumentException>(() => copy.OnAfterDeserialize());
    }

    [Fact]
    public void ThreadPoolCallbackRunsInAFrameOnTheMainThread()
    {
        using var env = new TestEnv();
        env.StartShipped();
        var gate = new System.Threading.ManualResetEventSlim();
        int worker = 0, callback = 0, failed = 0;
        // The worker blocks on the gate, so the first frame must not run the callback.
        global::ThreadPool.Start(() => { gate.Wait(); worker = Environment.CurrentManagedThreadId; }, () => callback = Environment.CurrentManagedThreadId);
        global::ThreadPool.Start(() => throw new InvalidOperationException("boom"), () => failed = 1);
        Host.Step();
        Assert.Equal(0, callback);
        gate.Set();
        // Waits until the callback has run and the failing job's exception message has been
        // logged.
        TestEnv.Run(() => callback != 0 && env.Logged("boom"));
        Assert.Equal(Environment.CurrentManagedThreadId, callback);
        // The callback runs on the test's own thread, which is a different thread from the one
        // that ran the work.
        Assert.NotEqual(worker, callback);
        // The job that threw never gets its callback.
        Assert.Equal(0, failed);
        HandlerQueue.main.Add(() => throw new InvalidOperationException("handler"));
        HandlerQueue.main.Add(() => failed = 2);
        // A handler that throws does not stop the next queued handler from running in the same
        // frame.
        Host.Step();
        Assert.Equal(2, failed);
    }
}
