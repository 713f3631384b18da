/*
 * Builds small object trees through the helpers at the bottom and checks positions, sibling
 * orders, colors and activity. RT makes RectTransforms, while Go and Child make plain objects. Add
 * sets serialized fields before Awake, as a prefab has them. Tests drive the components with
 * Host.Step, pointer events sent straight to an object through ExecuteEvents, or Lua chunks run on
 * the main state after StartLua has booted the program with the shipped scripts. Positions are
 * compared within 1e-3 by At and Near, and child order through Order, which concatenates child
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SLua;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Layout, input and behaviour components driven on the engine stand-in.</summary>
public class ComponentTests
{
    [Fact]
    public void GridLayoutGroup3DPlacesChildrenFromLua()
    {
        using var env = new TestEnv();
        StartLua(env);
        // The grid sits under Mid and Root; spacing (10, -5), m_RowCount 2 and m_RowStart (0,
        // -100) are set before Awake.
        var grid = Add<GridLayoutGroup3D>(RT("Grid", RT("Mid", RT("Root"))).gameObject,
            "m_Spacing", new Vector3(10, -5, 0), "m_RowCount", 2, "m_RowStart", new Vector3(0, -100, 0));
        // Items are 100x50 and start at (999, 999), so every asserted position comes from the
        // grid.
        var it = "abcdefgh".Select(n => RT(n + "", null, 100, 50, 999, 999)).ToArray();
        // Each item and the grid go into Lua globals under their names so the chunks below can
        // refer to them.
        foreach (var t in it) Global(t.name, t);
        Global("Grid", grid);
        // Right: 2 per line, lines 55 lower (height 50, spacing -5), the next block of 2 lines at rowStart * 2.
        Lua("Grid:AddMore({a, b, c, d, e})");
        // Along a line x steps by width 100 plus spacing 10, so 110.
        At(it[0], 0, 0); At(it[1], 110, 0); At(it[2], 0, -55); At(it[3], 110, -55); At(it[4], 0, -200);
        // Removing b closes the gap: c moves into b's slot at (110, 0) and e moves back to (110,
        // -55).
        Lua("Grid:Remove(b)"); At(it[2], 110, 0); At(it[4], 110, -55);
        // AddAt(f, 0) puts f in the first slot and first among the siblings, pushing a to the
        // second slot.
        Lua("Grid:AddAt(f, 0)"); At(it[5], 0, 0); At(it[0], 110, 0);
        Assert.Equal("fabcde", Order(grid.transform));
        // OnlyAddAt inserts g at index 1 without laying the others out again, so a stays at (110,
        // 0) until Sort puts g there and moves a to (0, -55).
        Lua("Grid:OnlyAddAt(g, 1)"); At(it[0], 110, 0);
        Lua("Grid:Sort()"); At(it[6], 110, 0); At(it[0], 0, -55);
        // ReMoveAll empties the grid's list without moving anything, so h takes the first slot
        // while a keeps (0, -55).
        Lua("Grid:ReMoveAll() Grid:Add(h)"); At(it[7], 0, 0); At(it[0], 0, -55);
        // Each group of 3 indices is reversed: 0..2 becomes 2, 1, 0, 3..5 becomes 5, 4, 3, and the
        // short last group 6, 7 becomes 7, 6.
        Assert.Equal(new[] { 2, 1, 0, 5, 4, 3, 7, 6 }, Lua("return Grid:GetSortHierarchy2(8, 3)"));
    }

    [Fact]
    public void GridForceLayoutAndSiblingOrders()
    {
        using var env = new TestEnv();
        // Left direction with isForce on, forceDis1 5 and forceDis2 20, all set before Awake.
        var grid = Add<GridLayoutGroup3D>(RT("Grid", RT("Mid", RT("Root"))).gameObject,
            "m_eDirection", GridLayoutGroup3D.Direction.Left, "isForce", true, "forceDis1", 5f, "forceDis2", 20f);
        grid.forceXuanran2 = true;
        var it = "abcde".Select(n => RT(n + "", null, 100, 50)).ToArray();
        grid.AddMore(it);
        // With items 100x50, b sits one width left and one height down of a; c is offset from a by
        // forceDis2 = 20 in x and forceDis1 = 5 in y, and d and e repeat that (20, 5) step from b
        // and c.
        At(it[1], -100, -50); At(it[2], 20, 5); At(it[3], -80, -45); At(it[4], 40, 10);
        Assert.Equal("badce", Order(grid.transform));
        // The two flags give different sibling orders: badce after AddMore with forceXuanran2,
        // ecdab after Sort with forceXuanran.
        grid.forceXuanran2 = false; grid.forceXuanran = true; grid.Sort();
        Assert.Equal("ecdab", Order(grid.transform));
        // Right mirrors Left: the next line moves by the height plus forceDis1 in y and by forceDis2 in x.
        var right = Add<GridLayoutGroup3D>(RT("Grid2", RT("Mid2", RT("Root2"))).gameObject,
            "m_eDirection", GridLayoutGroup3D.Direction.Right, "isForce", true, "forceDis1", 5f, "forceDis2", 20f);
        var r = "xyz".Select(n => RT(n + "", null, 100, 50)).ToArray();
        right.AddMore(r);
        At(r[1], -100, 50); At(r[2], 20, 105);
    }

    [Fact]
    public void InputLimitsFilterTypedText()
    {
        using var env = new TestEnv();
        // LettersOnly drops the 3, and the caret ends after the last kept char, at 3.
        var letters = Typed<InputLimit>(6, "ab3c", "m_blLettersOnly", true);
        Assert.Equal(("abc", 3), (letters.text, letters.caretPosition));
        // Limit 6 keeps 3 of the 4 Chinese chars, so each counts as 2 toward the limit: 3 x 2 = 6.
        Assert.Equal("中文中", Typed<InputLimit>(6, "中文中国").text);
        Assert.Equal("ab", Typed<InputLimit>(10, "a1中!b", "m_blRemoveNumber", true, "m_blRemoveChinese", true, "m_blRemoveSign", true).text);
        // OnlyCN keeps the Chinese char, the letter and the underscore but drops !.
        Assert.Equal("中a_", Typed<InputLimit>(10, "中a_!", "m_blOnlyCN", true).text);
        // No character limit: the filters still apply, only the length is not checked.
        Assert.Equal("a", Typed<InputLimit>(0, "a1", "m_blRemoveNumber", true).text);
        // A char typed in the middle of a full text is the one taken out again.
        var full = Typed<InputLimit>(6, "中文国");
        // Typing a at caret 2 makes 2 + 1 + 2 + 2 = 7, over 6, so the a before the caret is
        // removed and the caret steps back to 1.
        full.SetTextWithoutNotify("中a文国"); full.caretPosition = 2; full.onValueChanged.Invoke(full.text);
        Assert.Equal(("中文国", 1), (full.text, full.caretPosition));
        // Only digits are kept and leading zeros dropped: 007a5 becomes 75 with the caret at its
        // end, 2.
        var number = Typed<InputNumberLimit>(0, "007a5");
        Assert.Equal(("75", 2), (number.text, number.caretPosition));
    }

    [Fact]
    public void TabButtonsInToggleGroupPro()
    {
        using var env = new TestEnv();
        var group = Go("Tabs").AddComponent<ToggleGroupPro>();
        var tabs = new TabButton[3];
        for (int i = 0; i < 3; i++)
        {
            var go = Child<Image>(group.gameObject, "T" + i).gameObject;
            Child<Text>(go, "Label").color = Color.red;
            // Each tab is an Image with a red Text child, maxIndex 2 set before Awake.
            tabs[i] = Add<TabButton>(go, "maxIndex", 2);
        }
        var grey = new Color(0.6f, 0.6f, 0.6f, 1);
        Color Bg(int i) => tabs[i].GetComponent<Image>().color;
        float Alpha(int i) => tabs[i].GetComponentInChildren<Text>().color.a;
        // An unselected tab has a grey background and its label at alpha 0.6.
        Assert.Equal((grey, 0.6f), (Bg(0), Alpha(0)));
        // Selecting 1 whitens its background, gives its label full alpha and moves it to the last
        // sibling, which draws on top.
        group.SetToggleGroup(1);
        Assert.Equal((true, Color.white, 1f), (tabs[1].IsOn, Bg(1), Alpha(1)));
        Assert.Equal("T0T2T1", Order(group.transform));
        // Selecting 0 turns tab 1 off and grey, and tab 0 becomes the last sibling.
        tabs[0].IsOn = true; group.SetToggleGroup(0);
        Assert.Equal((false, grey), (tabs[1].IsOn, Bg(1)));
        Assert.Equal("T2T1T0", Order(group.transform));
    }

    [Fact]
    public void SwitchButtonDragAndRelease()
    {
        using var env = new TestEnv();
        // The track is 120 wide and the handle 40; drags are clamped, as the -100 drag below
        // shows.
        RectTransform track = RT("Switch", null, 120, 40), handle = RT("Handle", track, 40, 40);
        var go = track.gameObject;
        var anim = go.AddComponent<Animation>();
        // SwitchButton plays the 1 s clip registered under SwitchAnimation when released.
        anim.AddClip(Clip(), "SwitchAnimation");
        var st = anim["SwitchAnimation"];
        var sw = go.AddComponent<SwitchButton>();
        bool? openOnClick = null;
        sw.onClick.AddListener(() => openOnClick = sw.m_blOpen);
        // Release sends pointer up before the click, the order a tap delivers them.
        void Release() { Send(go, ExecuteEvents.pointerUpHandler); Click(go); }

        // Drag deltas accumulate: 15 + 5 puts the handle at 20.
        Send(go, ExecuteEvents.dragHandler, 15); Send(go, ExecuteEvents.dragHandler, 5);
        Assert.Equal(20f, handle.anchoredPosition.x);
        Release();
        // Released right of centre, the switch opens and plays forward from the handle's place on
        // the clip: (20 + 40) / 80 = 0.75.
        Assert.Equal((true, true, 1f, 0.75f), (openOnClick, st.enabled, st.speed, st.time));
        // From 20, a -100 drag would reach -80 but stops at -40.
        Send(go, ExecuteEvents.dragHandler, -100);
        Assert.Equal(-40f, handle.anchoredPosition.x);
        Release();
        Assert.Equal((false, -1f), (openOnClick, st.speed));
        // Released left of centre, the reverse play starts at the handle's place on the clip.
        Send(go, ExecuteEvents.dragHandler, 20);
        Release();
        // -40 + 20 = -20 gives (-20 + 40) / 80 = 0.25 on the clip, played in reverse.
        Assert.Equal((false, true, -1f, 0.25f), (openOnClick, st.enabled, st.speed, st.time));
    }

    [Fact]
    public void UIStateGreysAndUnhitsADisabledButton()
    {
        using var env = new TestEnv();
        var canvas = RT("Canvas").gameObject.AddComponent<MyGraphicRaycaster>();
        var es = Go("ES").AddComponent<EventSystem>();
        var btn = RT("Btn", canvas.transform).gameObject.AddComponent<UIButton>();
        Text label = Child<Text>(btn.gameObject, "Label"), shaded = Child<Text>(btn.gameObject, "Shaded");
        label.color = Color.red;
        var gradient = shaded.gameObject.AddComponent<Gradient>();
        var icon = Child<Image>(btn.gameObject, "Icon");
        icon.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        // No child graphic is a raycast target, so any hit has to be the button itself.
        label.raycastTarget = shaded.raycastTarget = icon.raycastTarget = false;
        var hits = new List<RaycastResult>();
        // Hit fills hits with what a pointer at the screen centre reaches.
        void Hit() => es.RaycastAll(new PointerEventData(es) { position = new Vector2(Screen.width / 2, Screen.height / 2) }, hits);

        // IsEnable false must take the button out of raycasts as well as dim its children; setting
        // it back restores the label's own red, not a fixed color.
        btn.IsEnable = false; Hit();
        Assert.Empty(hits);
        Assert.Equal((Color.gray, false, Color.black), (label.color, gradient.enabled, icon.color));
        Assert.Equal("Unlit/GrayColored", icon.material.shader.name);
        btn.IsEnable = true; Hit();
        Assert.Equal(btn.gameObject, Assert.Single(hits).gameObject);
        Assert.Equal((Color.red, true, Color.white), (label.color, gradient.enabled, icon.color));

        var img = RT("Img").gameObject.AddComponent<UIImage>();
        // With these arguments SetEnable blackens the image but keeps it a raycast target.
        img.sprite = icon.sprite; img.SetEnable(false, true);
        Assert.Equal((true, Color.black), (img.raycastTarget, img.color));
    }

    [Fact]
    public void UILongPressRepeatsWhileHeld()
    {
        using var env = new TestEnv();
        var go = Go("Hold"); int fired = 0;
        go.AddComponent<UILongPress>().OnPressing = () => fired++;
        Send(go, ExecuteEvents.pointerDownHandler);
        // Held for 0.6 s in 0.15 s steps, OnPressing fires twice.
        for (int i = 0; i < 4; i++) Host.Step(0.15f);
        Assert.Equal(2, fired);
        // Pointer exit ends the press, and a press released after 0.1 s fires nothing more, so the
        // count stays 2.
        Send(go, ExecuteEvents.pointerExitHandler); Host.Step(0.3f);
        Send(go, ExecuteEvents.pointerDownHandler); Host.Step(0.1f);
        Send(go, ExecuteEvents.pointerUpHandler); Host.Step(0.3f);
        Assert.Equal(2, fired);
    }

    [Fact]
    public void ScrollAxisLockAndItemIntoView()
    {
        using var env = new TestEnv();
        var scroll = RT("Scroll", null, 200, 200).gameObject.AddComponent<UIScrollRect>();
        var content = scroll.content = RT("Content", scroll.transform, 400, 400);
        // The first delta of a drag locks the axis the drag from (0, 0) then moves the content on.
        void Drag(float dx, float dy, float x, float y)
        { Send(scroll.gameObject, ExecuteEvents.beginDragHandler, dx, dy); Send(scroll.gameObject, ExecuteEvents.dragHandler, at: new Vector2(x, y)); }
        // A first delta of (0, 10) locks the vertical axis, so only y takes the drag position: the
        // content moves to (0, 40).
        Drag(0, 10, 30, 40);
        Assert.True(scroll.vertical && !scroll.horizontal); At(content, 0, 40);
        // A horizontal first delta flips the lock: x takes 25 while y keeps its 40.
        Drag(10, 0, 25, -15);
        Assert.True(scroll.horizontal && !scroll.vertical); At(content, 25, 40);

        RectTransform parent = RT("Parent", null, 1000, 1000), list = RT("List", parent, 400, 300);
        var set = list.gameObject.AddComponent<SetItemAtContentView>();
        set.view = RT("View", parent, 400, 300);
        // With centred pivots, the item's right edge 250 + 50 = 300 must come to the view's 200
        // and its bottom -250 up to -150, so the list moves by (-100, 100), on the next step
        // rather than during SetChildAtView.
        set.SetChildAtView(RT("Item", list, 100, 100, 250, -200));
        At(list, 0, 0); Host.Step(); At(list, -100, 100);
    }

    [Fact]
    public void ScrollIndexCallbackBindsAndUnbinds()
    {
        using var env = new TestEnv();
        var cell = Go("Cell"); var cb = cell.AddComponent<ScrollIndexCallback>();
        Button b7 = Child<Button>(cell, "B7"), b9 = Child<Button>(cell, "B9");
        var toggle = Child<Toggle>(cell, "T");
        // Each button carries its own index (7, 9) and the toggle 3; these are what the listeners
        // receive, not the cell index 4.
        foreach (var (b, i) in new[] { (b7, 7), (b9, 9) }) cb.buttonClicks.Add(new ScrollIndexCallback.ButtonClick { index = i, button = b });
        cb.toggleClicks.Add(new ScrollIndexCallback.ToggleClick { index = 3, toggle = toggle });
        var got = new List<string>();
        // A second registration while one is bound is ignored: the B9 click reports Cell9 and
        // never twice.
        cb.OnScrollButtonList((go, i) => got.Add(go.name + i));
        cb.OnScrollButtonList((go, i) => got.Add("twice"));
        cb.OnScrollToggleList((go, on, i) => got.Add(on + ":" + i));
        cb.InitOnDisable(go => got.Add("off"));
        cell.SendMessage("ScrollCellIndex", 4);
        Click(b9.gameObject); toggle.isOn = true;
        Assert.Equal(4, cb.index);
        // Disabling the cell calls the InitOnDisable callback and unbinds the listeners, so the
        // next B9 click adds nothing until OnScrollButtonList is called again.
        cell.SetActive(false); cell.SetActive(true);
        Click(b9.gameObject);
        cb.OnScrollButtonList((go, i) => got.Add("again" + i)); Click(b7.gameObject);
        Assert.Equal(new[] { "Cell9", "True:3", "off", "again7" }, got);
    }

    [Fact]
    public void EventPierceAndClickOtherCloseSelf()
    {
        using var env = new TestEnv();
        var panel = Go("Panel"); var got = new List<string>();
        GameUtils.AddEventTrigger(panel, EventTriggerType.PointerClick, d => got.Add("click"));
        GameUtils.AddEventTrigger(panel, EventTriggerType.BeginDrag, d => got.Add("drag"));
        EventPierce all = Child<EventPierce>(panel, "All"), clicks = Child<EventPierce>(panel, "Clicks");
        clicks.triggerTypes = new List<EventTriggerType> { EventTriggerType.PointerClick };
        Host.Step();
        // All passes every event type on to the panel's triggers, while Clicks, limited to
        // PointerClick, passes only the click, giving click, drag, click.
        foreach (var p in new[] { all, clicks })
        { Click(p.gameObject); Send(p.gameObject, ExecuteEvents.beginDragHandler); }
        Assert.Equal(new[] { "click", "drag", "click" }, got);

        var es = Go("ES").AddComponent<EventSystem>();
        GameObject popup = Go("Popup"), inner = Go("Inner", popup);
        popup.AddComponent<ClickOtherCloseSelf>();
        // With a touch down, selecting a child of the popup keeps it open and selecting anything
        // outside it closes it; touchCount is put back to 0 in finally.
        Input.touchCount = 1;
        try
        {
            es.SetSelectedGameObject(inner); Host.Step();
            Assert.True(popup.activeSelf);
            es.SetSelectedGameObject(panel); Host.Step();
            Assert.False(popup.activeSelf);
        }
        finally { Input.touchCount = 0; }
    }

    [Fact]
    public void ClosePanelBtnAndPlaySoundCallLua()
    {
        using var env = new TestEnv();
        StartLua(env);
        // The Lua tables record what the components call: ExitPanel appends each name to exited,
        // and PlaySoundEffectAudio plays the clip on MusicManager.source and stores its tag in
        // played.
        Lua(@"LuaBehaviourModel = { GetBehaviour = function() return { DeleteAllTimer = function() end } end }
            BagPanel = { CreateBehaviour = function() end }
            PanelManager = { GetCurMainPanel = function() return 'MainPanel' end }
            exited = ''
            UIRoot = { ExitPanel = function(name) exited = exited .. name .. ';' end }
            MusicManager = { Get_EffectsAudioSource = function() return MusicManager.source end }
            function MusicManager.PlaySoundEffectAudio(clip, tag) local s = MusicManager.source s.clip = clip s:Play() played = tag end");
        ClosePanelBtn close = Go("Close").AddComponent<ClosePanelBtn>(), closeMain = Go("CloseMain").AddComponent<ClosePanelBtn>();
        // A button with a panel exits that panel's behaviourName; one without exits PanelManager's
        // current main panel.
        close.panel = Add<LuaBehaviour>(Go("Bag"), "behaviourName", "BagPanel");
        Host.Step();
        Click(close.gameObject); Click(closeMain.gameObject);
        Assert.Equal("BagPanel;MainPanel;", Lua("return exited"));

        var source = Go("Audio").AddComponent<AudioSource>();
        LuaSvr.mainState.getTable("MusicManager")["source"] = source;
        var clip = AudioClip.Create("click", 44100, 1, 44100, false);
        // PlaySound plays its clip as soon as it is enabled.
        var sound = Add<PlaySound>(Go("Sound"), "tag", "ui", "_clip", clip).gameObject;
        Assert.Equal("ui", Lua("return played"));
        Assert.True(source.isPlaying && source.clip == clip);
        // Disabling it stops the source while the source still holds this clip.
        sound.SetActive(false);
        Assert.False(source.isPlaying);
        sound.SetActive(true);
        source.clip = AudioClip.Create("bgm", 44100, 1, 44100, false); source.Play();
        sound.SetActive(false);
        Assert.True(source.isPlaying); // another clip took the source: it keeps playing
    }

    [Fact]
    public void SizeAndScaleAdaptersFollowRectsAndScreen()
    {
        using var env = new TestEnv();
        RectTransform frame = RT("Frame", null, 300, 200), fill = RT("Fill", frame, 0, 0);
        fill.anchorMin = Vector2.zero; fill.anchorMax = Vector2.one;
        // Fill stretches over Frame, and Adaptive copies Fill's size to m_rectTarget on each step,
        // so the target follows Frame.
        var target = fill.gameObject.AddComponent<Adaptive>().m_rectTarget = RT("Target");
        Host.Step(); Near(new Vector2(300, 200), target.sizeDelta);
        frame.sizeDelta = new Vector2(500, 100);
        Host.Step(); Near(new Vector2(500, 100), target.sizeDelta);

        var bar = RT("Bar", RT("Root", null, 1000, 1000), 200, 100);
        RectTransform both = RT("Both", bar, 50, 50, 100, -60), onlyY = RT("OnlyY", bar, 50, 50, 100, -60);
        // Reflash keeps a child inside its parent's rect: in 200x100, a 50x50 child has x at most
        // 100 - 25 = 75 and y at least -50 + 25 = -25; with ignoreX only y is clamped.
        both.gameObject.AddComponent<AdaptSelfWithParent>().Reflash();
        var adapt = onlyY.gameObject.AddComponent<AdaptSelfWithParent>();
        adapt.ignoreX = true; adapt.Reflash();
        At(both, 75, -25); At(onlyY, 100, -25);

        int w = Screen.width, h = Screen.height;
        try
        {
            Screen.width = 1080; Screen.height = 2340;
            var scaler = RT("Canvas").gameObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(720, 1280);
            var bg = RT("Bg", scaler.transform);
            bg.gameObject.AddComponent<UIScreenMatch>();
            Transform effect = Go("E").AddComponent<UIEffectScale>().transform, noScale = Go("N").AddComponent<UIEffectNoScale>().transform;
            UIParticleScale particle = Go("P").AddComponent<UIParticleScale>(), limited = Go("L").AddComponent<UIParticleScale>();
            particle.zoomType = UIParticleScale.ZoomType.proportion;
            limited.designWidth = 720; limited.islimit = true; limited.Minlimit = 0.8f;
            Host.Step();
            // The background keeps its 1280 design height and is scaled to fill the 720x1560 canvas.
            Assert.Equal(1280f, bg.sizeDelta.y, 2);
            // The canvas matches width, 1080 / 720 = 1.5, so it is 2340 / 1.5 = 1560 tall, and the
            // background scales by 1560 / 1280 = 1.21875.
            Near(new Vector2(720, 1560), bg.sizeDelta * bg.localScale.x);
            // UIEffectScale gets 1280 / 1560 = 0.8205128 and UIEffectNoScale its inverse, 1.21875.
            Near(Vector3.one * 0.8205128f, effect.localScale); Near(Vector3.one * 1.21875f, noScale.localScale);
            // The proportion particle matches UIEffectScale, while the limited one ends at its
            // Minlimit, 0.8.
            Near(Vector3.one * 0.8205128f, particle.transform.localScale); Near(Vector3.one * 0.8f, limited.transform.localScale);

            // At the reference resolution the background returns to 720x1280 at scale 1.
            Screen.width = 720; Screen.height = 1280;
            Host.Step(); Host.Step();
            Near(new Vector2(720, 1280), bg.sizeDelta); Near(Vector3.one, bg.localScale);

            Screen.width = 2400; Screen.height = 1080;
            var cam = Go("Cam").AddComponent<Camera>(); cam.gameObject.AddComponent<CameraUIEffectScale>();
            // CameraUIEffectScale sets the field of view for a 2400x1080 screen as soon as it is
            // added.
            Assert.Equal(48.024f, cam.fieldOfView, 2);
        }
        finally { Screen.width = w; Screen.height = h; }
    }

    [Fact]
    public void SortingComponentsSetOrders()
    {
        using var env = new TestEnv();
        // UIDepth gives its object a Canvas with overrideSorting on and the given order.
        var ui = Add<UIDepth>(Go("Ui"), "order", 5).GetComponent<Canvas>();
        Assert.Equal((true, 5), (ui.overrideSorting, ui.sortingOrder));
        var fx = Go("Fx");
        MeshRenderer shown = Child<MeshRenderer>(fx, "R1"), hidden = Child<MeshRenderer>(fx, "R2", false);
        // With isUI false the order goes to active child renderers only; the inactive R2 keeps 0.
        Add<UIDepth>(fx, "isUI", false, "order", 7);
        Assert.Equal((7, 0), (shown.sortingOrder, hidden.sortingOrder));

        var root = Go("Root").AddComponent<Canvas>(); var layer = Child<LayerOffset>(root.gameObject, "Layer");
        root.sortingOrder = 10; layer.sortingOrder = 2;
        MeshRenderer inactive = Child<MeshRenderer>(layer.gameObject, "R", false); var nested = Child<Canvas>(layer.gameObject, "C");
        var set = Go("Set");
        MeshRenderer setShown = Child<MeshRenderer>(set, "A"), setHidden = Child<MeshRenderer>(set, "B", false);
        set.AddComponent<SetSortingOrder>().sortingOrder = 4;
        Host.Step();
        // LayerOffset adds its 2 to the root canvas's 10, giving 12 even for an inactive renderer,
        // while SetSortingOrder skips the inactive B; after a step, root 20 gives 22.
        Assert.Equal(new[] { 12, 12, 4, 0 }, new[] { inactive.sortingOrder, nested.sortingOrder, setShown.sortingOrder, setHidden.sortingOrder });
        root.sortingOrder = 20; Host.Step();
        Assert.Equal(22, nested.sortingOrder);

        var group = Go("Group").AddComponent<SortGroup>();
        foreach (var (n, x, y) in new[] { ("E", 0, 0), ("A", 0, 10), ("B", 5, 20), ("C", -5, 10), ("D", 3, 10) })
        {
            var t = Go(n, group.gameObject).transform;
            t.localPosition = new Vector3(x, y, 0);
            if (n != "E") group.AddChild(t);
        }
        // Added children sort by y, highest first, then by x, lowest first: B at y 20 leads, then
        // C, A, D at y 10 by x -5, 0, 3; E, never added, keeps its place.
        group.Sort(); Assert.Equal("EBCAD", Order(group.transform));
        var near = Go("Near").AddComponent<SortGroup>();
        foreach (var (n, x, y) in new[] { ("R", 0.6f, 0.2f), ("Q", 0f, 0.2f), ("P", 5f, 0.5f) })
        {
            var t = Go(n, near.gameObject).transform;
            t.localPosition = new Vector3(x, y, 0);
            near.AddChild(t);
        }
        // Small values sort the same way: P at y 0.5 first, then Q with x 0 before R with x 0.6,
        // both at y 0.2.
        near.Sort(); Assert.Equal("PQR", Order(near.transform));

        var stack = Go("Stack").AddComponent<SortingOrderGroup>();
        var cs = Enumerable.Range(0, 3).Select(i => Go("C" + i).AddComponent<Canvas>()).ToArray();
        foreach (var c in cs) stack.Add(c);
        // The destroyed canvas is skipped without leaving a gap: the survivors get 100 + 10 = 110
        // and 100 + 20 = 120.
        Object.DestroyImmediate(cs[1].gameObject); stack.Refresh(100, 10);
        Assert.Equal((110, 120), (cs[0].sortingOrder, cs[2].sortingOrder));
    }

    [Fact]
    public void TimedStatesShowObjectsInTurn()
    {
        using var env = new TestEnv();
        GameObject show = Go("Show"), a = Go("a", show), b = Go("b", show, false);
        var ps = Child<ParticleSystem>(b, "Fx"); ps.time = 5; // ActiveState rewinds it when b is shown
        b.AddComponent<Animation>().AddClip(Clip(), "Open");
        Add<EnablePlayAnimationClip>(b, "m_strClipName", "Open");
        Add<ActiveState>(show, "m_arrGameObjects", new List<GameObject> { a, b }, "m_showTime", 0.5f);
        GameObject seq = Go("Seq"), c0 = Go("c0", seq), c1 = Go("c1", seq, false), late = Go("Late");
        Add<DelayActiveState>(seq, "m_arrGameObjects", new List<GameObject> { c0, c1 },
            "m_arrShowTime", new List<float> { 0.5f, 0.5f }, "m_arrDelayHideTime", new List<float> { 0.5f, 0.25f });
        late.AddComponent<Delay>().delayTime = 0.5f;

        // Each On advances 0.25 s and reads a, b, c0, c1 and Late as 1 when active.
        string On() { Host.Step(0.25f); return string.Concat(new[] { a, b, c0, c1, late }.Select(g => g.activeSelf ? "1" : "0")); }
        Assert.Equal("10100", On());
        // ActiveState swaps a and b every 0.5 s and cycles back to a; Late is off from the first
        // step and on from 0.75 s, past its 0.5 s delay.
        Assert.Equal("01110", On());
        // Showing b rewinds its particle system and starts Open through EnablePlayAnimationClip.
        Assert.Equal((0f, true), (ps.time, b.GetComponent<Animation>().IsPlaying("Open")));
        Assert.Equal("01011", On());
        Assert.Equal("10101", On());
    }

    [Fact]
    public void SetTimeOutDestroyInRealTime()
    {
        using var env = new TestEnv();
        GameObject Timed(DestroyHide mode, GameObject parent = null) => Add<SetTimeOutDestroy>(Go("T", parent), "destroyHide", mode, "time", 1f).gameObject;
        GameObject gone = Timed(DestroyHide.Destroy), hidden = Timed(DestroyHide.Hide), pooled = Timed(DestroyHide.Destroy, Go("UIPoolManager"));
        // With timeScale 0 the 1 s timers still run out between 0.6 and 1.2 s of steps, so they
        // count unscaled time; the object under a parent named UIPoolManager is neither destroyed
        // nor hidden.
        Time.timeScale = 0;
        try
        {
            Host.Step(0.6f);
            Assert.True(gone != null && hidden.activeSelf);
            Host.Step(0.6f);
            Assert.True(gone == null && !hidden.activeSelf && pooled != null && pooled.activeSelf);
        }
        finally { Time.timeScale = 1; }
    }

    [Fact]
    public void RandomPositionFadesAndMoves()
    {
        using var env = new TestEnv();
        var go = Go("Fly"); var mesh = Child<MeshRenderer>(go, "Mesh");
        mesh.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
        mesh.sharedMaterial.SetColor("_TintColor", Color.white);
        Vector3 p0 = new Vector3(1, 2, 0), p1 = new Vector3(-3, 4, 0);
        // Equal min and max times fix the random interval at 1 s.
        Add<RandomPosition>(go, "m_arrVector3", new List<Vector3> { p0, p1 }, "m_fMinTime", 1f, "m_fMaxTime", 1f, "m_fAlphaSpeed", 2000f);
        (Vector3, float) After(int steps)
        {
            for (int i = 0; i < steps; i++) Host.Step(0.25f);
            return (go.transform.localPosition, mesh.material.GetColor("_TintColor").a);
        }
        Assert.Equal((p0, 0.5f), After(4));
        Assert.Equal((p1, 0.5f), After(1));
        Assert.Equal((p1, 1f), After(1));
        Assert.Equal(p0, After(4).Item1);
    }

    [Fact]
    public void ReferenceComponents()
    {
        using var env = new TestEnv();
        RectTransform orig = RT("Badge", RT("Lib"), 80, 40, 15, 25), holder = RT("Holder", null, 300, 300, 500, 0);
        orig.anchorMin = orig.anchorMax = new Vector2(0, 1); holder.localScale = Vector3.one * 0.5f;
        // The copy keeps the original's name, anchors, size and anchored position and is placed
        // under holder with local scale 1, despite holder's 0.5.
        var node = (RectTransform)Add<ReferenceNode>(holder.gameObject, "original", orig.gameObject).node.transform;
        Assert.Equal(("Badge", holder, Vector3.one), (node.name, node.parent, node.localScale));
        Assert.Equal((new Vector2(0, 1), new Vector2(80, 40)), (node.anchorMax, node.sizeDelta));
        At(node, 15, 25);

        var pool = Go("Pool");
        foreach (var name in new[] { "Bullet", "Free" })
        {
            var rc = Child<RecycleComponent>(pool, name);
            // Destroying a RecycleComponent still marked IsInPool logs its name and parent; one
            // outside the pool logs nothing.
            rc.IsInPool = name == "Bullet";
            Object.DestroyImmediate(rc.gameObject);
        }
        Assert.True(env.Logged("Bullet    parent:Pool"));
        Assert.False(env.Logged("Free"));

        var text = Go("T").AddComponent<Text>(); text.font = new Font("Title");
        var holdFont = text.gameObject.AddComponent<HoldReferenceFont>();
        holdFont.OnBeforeSerialize(); // as the engine does when it saves the object
        // The font used by the Text is recorded in ReferenceList.
        Assert.Equal(new Object[] { text.font }, Get(holdFont, "ReferenceList"));
        var hold = Go("H").AddComponent<HoldReferenceIndirect>(); var tex = new Texture2D(2, 2);
        hold.tags = new Object[] { Shader.Find("UI/Default"), tex, null }; hold.OnBeforeSerialize();
        // Only the texture is kept; the shader and the null entry are left out.
        Assert.Equal(new Object[] { tex }, Get(hold, "ReferenceList"));
    }

    /// <summary>
    /// Writes the settings, copies the shipped Lua scripts and starts the program, returning once
    /// the Lua preload is logged.
    /// </summary>
    static void StartLua(TestEnv env)
    {
        env.WriteSetting(); env.CopyShippedLua(env.Assets + "/LuaScript");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
    }

    /// <summary>
    /// Runs the chunk on the main Lua state and returns what it returns.
    /// </summary>
    static object Lua(string chunk) => LuaSvr.mainState.doString(chunk);
    static void Global(string name, object value) => LuaSvr.mainState.getTable("_G")[name] = value;

    /// <summary>
    /// The RectTransform keeps its default centred anchors and pivot; SetParent with false keeps
    /// local values, so the size and position apply relative to the parent.
    /// </summary>
    static RectTransform RT(string name, Transform parent = null, float w = 100, float h = 100, float x = 0, float y = 0)
    {
        var t = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        t.SetParent(parent, false);
        t.sizeDelta = new Vector2(w, h); t.anchoredPosition = new Vector2(x, y);
        return t;
    }

    /// <summary>
    /// A null parent leaves the object at the scene root.
    /// </summary>
    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Child<T>(GameObject parent, string name, bool active = true) where T : Component => Go(name, parent, active).AddComponent<T>();

    /// <summary>Adds T with its serialized fields set before Awake, as a loaded prefab has them.</summary>
    static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        bool active = go.activeSelf;
        // Deactivating holds back Awake and OnEnable until the fields are set; the original active
        // state is then restored, so an inactive object stays inactive.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        // fields holds name, value pairs in turn; the field is found on the component's runtime
        // type.
        for (int i = 0; i < fields.Length; i += 2) Field(c.GetType(), (string)fields[i]).SetValue(c, fields[i + 1]);
        go.SetActive(active);
        return c;
    }

    static object Get(object o, string name) => Field(o.GetType(), name).GetValue(o);
    /// <summary>
    /// Looks at fields declared on t, then recurses into base types, so a private field of a base
    /// class is found; a name found nowhere ends with a null type and throws.
    /// </summary>
    static FieldInfo Field(System.Type t, string name) =>
        t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) ?? Field(t.BaseType, name);

    /// <summary>Types text into a new field filtered by T: text set, caret at its end, then onValueChanged.</summary>
    static InputField Typed<T>(int limit, string text, params object[] fields) where T : Component
    {
        var field = Go("Input").AddComponent<InputField>();
        field.characterLimit = limit;
        Add<T>(field.gameObject, fields);
        field.SetTextWithoutNotify(text);
        field.caretPosition = text.Length;
        field.onValueChanged.Invoke(field.text);
        return field;
    }

    /// <summary>
    /// Sends a pointer event with the given delta and position only to go's own handler, without
    /// bubbling to parents.
    /// </summary>
    static void Send<T>(GameObject go, ExecuteEvents.EventFunction<T> f, float dx = 0, float dy = 0, Vector2 at = default) where T : IEventSystemHandler =>
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current) { delta = new Vector2(dx, dy), position = at }, f);

    static void Click(GameObject go) => Send(go, ExecuteEvents.pointerClickHandler);

    static AnimationClip Clip()
    {
        var clip = new AnimationClip(); // 1 s
        // The linear x curve from 0 to 1 gives the clip its 1 s length.
        clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0, 0, 1, 1));
        return clip;
    }

    static string Order(Transform t) => string.Concat(Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name));
    static void At(RectTransform t, float x, float y) => Near(new Vector2(x, y), t.anchoredPosition);
    /// <summary>
    /// Fails, showing both vectors, when they differ by 1e-3 or more; Vector2 arguments widen to
    /// Vector3.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True((want - got).magnitude < 1e-3f, "expected " + want + " got " + got);
}
