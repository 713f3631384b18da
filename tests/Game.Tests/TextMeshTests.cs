/*
 * Checks the custom UI mesh and image components by reading back the vertices, indices, colours,
 * sizes and child Images they produce after a canvas update or a frame step. The helpers at the
 * end build RectTransform objects, write PNG files, build small GIFs, serve files over a local
 * HttpListener, click at a local point and compare positions within 0.01. Text geometry relies on
 * the fixed metrics in the comment above the first test, 10-wide glyphs at size 20 with 20-high
 * lines. Tests that load through Lua or over the network first start the game through StartGame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TextMeshTests
{
    // Text 200x100, pivot in the middle, font size 20: ASCII glyphs 10 wide, line 0 spans y 50..30.
    [Fact]
    public void TextPicImageTagsBecomeFillersWithTheirSpritesPlacedOnThem()
    {
        using var env = new TestEnv();
        // UseAssetBundle false makes image sources load from the PNG files written under
        // Assets/Resources.
        GameInit.InitSetting = "{\"UseAssetBundle\":false}";
        Png(env.Assets + "/Resources/Icons/face.png", Tex(16, 8, Color.red));
        Png(env.Assets + "/Resources/Atlas/ui/star.png", Tex(4, 4, Color.blue));
        var pic = UI<TextPic>("pic", 200, 100, OnCanvas());
        pic.fontSize = 20;
        // The text property keeps the tags as set; only the rendered string is rewritten.
        pic.text = "Hi<image source=Icons/face width=30 height=20/>!<image source=Atlas/ui/star width=20 height=20/>ok";
        Canvas.ForceUpdateCanvases();

        var imgs = pic.GetComponentsInChildren<Image>();
        Assert.Equal(2, imgs.Length);
        // Ten glyphs at four vertices each.
        Assert.Equal(40, pic.vertices.Count); // "HiSSS!SSok": 3 and 2 fillers of the 10-wide "S"
        Assert.True(imgs[0].enabled && imgs[0].sprite.texture.width == 16 && imgs[1].sprite.name == "star");
        Assert.Equal(new Vector2(30, 20), imgs[0].rectTransform.sizeDelta);
        // An image's centre is its bottom-left plus half its size: (-80 + 15, 30 + 10) = (-65,
        // 40).
        Assert.Equal(new Vector2(-65, 40), imgs[0].rectTransform.anchoredPosition); // bottom-left on (-80,30)
        // The second image starts after "Hi", three fillers and "!", 60 wide, at x -40, so its
        // centre is -40 + 10 = -30.
        Assert.Equal(new Vector2(-30, 40), imgs[1].rectTransform.anchoredPosition);
        // The filler glyphs collapse onto one point; "ok" follows the second image's own two fillers.
        Assert.All(Enumerable.Range(8, 12), i => Eq(P(pic, i), -60, 30));
        // Glyphs 6 and 7, vertices 24 to 31, are the second image's fillers; vertex 32 is the
        // top-left of "o", eight glyphs in at x -20, y 50.
        Assert.All(Enumerable.Range(24, 8), i => Eq(P(pic, i), -30, 30));
        Eq(P(pic, 32), -20, 50);
        Assert.Equal("Hi<image source=Icons/face width=30 height=20/>!<image source=Atlas/ui/star width=20 height=20/>ok", pic.text);

        // A slot already showing its sprite stays shown after a text change; a missing sprite hides its slot.
        Png(env.Assets + "/Resources/smile.png", Tex(2, 2, Color.green));
        // Shows smile first so that slot's Image already has its sprite when the text changes.
        pic.text = "<image source=smile width=10 height=10/>";
        Host.Step();
        // smile reuses the shown slot, Icons/face loads again, and Icons/none has no file, so the
        // third Image is disabled.
        pic.text = "a<image source=smile width=10 height=10/><image source=Icons/face width=9 height=9/><image source=Icons/none width=10 height=10/>";
        Host.Step();
        imgs = pic.GetComponentsInChildren<Image>();
        Assert.True(imgs[0].enabled && imgs[0].sprite.name == "smile");
        Assert.False(imgs[2].enabled);

        // A percent size is that share of the font size: 100% of 20 wide gives two fillers.
        pic.text = "<image source=smile width=100% height=50%/>x";
        Host.Step();
        Assert.Equal(new Vector2(20, 10), pic.GetComponentsInChildren<Image>()[0].rectTransform.sizeDelta);
        // Two fillers for 100% of 20 plus the "x" glyph make 3 glyphs, 12 vertices.
        Assert.Equal(12, pic.vertices.Count);
    }

    [Fact]
    public void TextPicUnderlinesLinesAndClicksTheButtonUnderThePointer()
    {
        using var env = new TestEnv();
        var pic = UI<TextPic>("pic", 200, 100);
        pic.fontSize = 20;
        var clicks = new List<string>();
        TextPicHelper.SetTextPicClick(pic, clicks.Add);
        // Shown: "# # x x long underlined words go here", wrapped after "long " and after "go ".
        pic.text = "<button name=a>#</button> <button name=b>#</button> <line>x</line> <line>x</line> <line>long underlined words go here</line>";
        Canvas.ForceUpdateCanvases();

        Assert.Equal(37 * 4 + 5 * 4, pic.vertices.Count); // one underline quad per x, three for the wrapped range
        // The underline quads follow the 37 glyph quads; from each, the x of its first two
        // vertices and the y of its first are read.
        var quads = Enumerable.Range(37, 5).Select(q => (x0: P(pic, q * 4).x, x1: P(pic, q * 4 + 1).x, y: P(pic, q * 4).y)).ToList();
        Assert.Equal(new[] { (-60f, -50f), (-40f, -30f), (-20f, 30f), (-100f, 100f), (-100f, -60f) }, quads.Select(q => (q.x0, q.x1)));
        Assert.Equal(new[] { 25.2f, 25.2f, 25.2f, 5.2f, -14.8f }, quads.Select(q => (float)Math.Round(q.y, 2)));

        // x -95 and -75 hit the two "#" buttons; x 0 is inside the "long" underline, which is not
        // a button, so no click is recorded for it.
        foreach (var x in new[] { -95f, -75f, 0f }) Click(pic, new Vector2(x, 40));
        Assert.Equal(new[] { "a", "b" }, clicks);
    }

    [Fact]
    public void TextPicImagesThatCannotBeLoadedStayEmptyAndTheTextStaysLaidOut()
    {
        using var env = new TestEnv();
        StartGame(env);
        // The local server offers only pic.png; any other path answers 404.
        var (server, url) = Serve(new Dictionary<string, byte[]> { ["/pic.png"] = Tex(6, 6, Color.green).EncodeToPNG() });
        using (server)
        {
            var pic = UI<TextPic>("pic", 200, 100);
            pic.fontSize = 20;
            // One image from the server, one the server lacks and one missing from Resources.
            pic.text = $"<image source={url}pic.png width=20 height=20/>a<image source={url}gone.png width=20 height=20/>" +
                       "b<image source=Icons/none width=20 height=20/>";
            var imgs = pic.GetComponentsInChildren<Image>();
            // Loading is asynchronous, so frames run until the first sprite is set and the failed
            // URL has been logged.
            TestEnv.Run(() => imgs[0].sprite != null && env.Logged("gone.png"));
            Canvas.ForceUpdateCanvases();

            // Images that fail still keep their fillers: eight glyphs at four vertices.
            Assert.Equal(8 * 4, pic.vertices.Count);
            Assert.Equal(6, imgs[0].sprite.texture.width);
            Assert.True(imgs[0].enabled);
            Assert.True(imgs[1].sprite == null && !imgs[1].enabled && imgs[2].sprite == null);
            // The second image's fillers start after "SSa", at x -70, so its centre is -70 + 10 =
            // -60.
            Assert.Equal(new Vector2(-60, 40), imgs[1].rectTransform.anchoredPosition); // "SSaSSbSS"
        }
    }

    [Fact]
    public void TextPicHelperClipsTagsMeasuresAndFormats()
    {
        using var env = new TestEnv();
        var label = UI<Text>("t", 100, 30);
        label.fontSize = 20;
        // Image tags become filler characters, the button, line, colour and filled b tags are
        // dropped with their text kept, and the empty <b></b> stays.
        Assert.Equal("SSSHi go u rB<b></b>", TextPicHelper.GetClipString(
            "<image source=x width=10 height=10/>Hi <button name=n>go</button> <line>u</line> <color=#f00>r</color><b>B</b><b></b>"));
        // "Hi" is 20 wide and the CJK character counts as 20, giving 40.
        Assert.Equal(40, TextPicHelper.GetTextWidth(label, "Hi中"));
        Assert.Equal("3 of a", TextPicHelper.FormatString("{0} of {1}", 3, "a"));
    }

    [Fact]
    public void TextSpacingMovesEachLaterCharOfALineFurther()
    {
        using var env = new TestEnv();
        var label = UI<Text>("t", 200, 100);
        label.fontSize = 20;
        label.text = "ab\ncd";
        // Each later character of a line moves 3 further than the one before, restarting from zero
        // on each line.
        label.gameObject.AddComponent<TextSpacing>()._textSpacing = 3;
        Canvas.ForceUpdateCanvases();

        // "a" at -100, "b" at -90 + 3 = -87 with right edge -77, the newline glyph at -80 + 2*3 =
        // -74, then "c" restarts at -100 and "d" at -87.
        Assert.Equal(new[] { -100f, -87f, -77f, -87f, -74f, -100f, -87f }, new[] { 0, 4, 6, 7, 8, 12, 16 }.Select(i => P(label, i).x));
    }

    [Fact]
    public void GradientColoursVerticallyAndHorizontallyWithOffset()
    {
        using var env = new TestEnv();
        var img = UI<Image>("g", 100, 50);
        var g = img.gameObject.AddComponent<Gradient>();
        g.StartColor = Color.red;
        g.EndColor = Color.blue;
        Canvas.ForceUpdateCanvases();
        // The vertex order is bottom-left, top-left, top-right, bottom-right: the bottom takes the
        // end colour, the top the start colour.
        Assert.Equal(new Color32[] { Color.blue, Color.red, Color.red, Color.blue }, img.vertices.Select(v => v.color));

        g.GradientType = Gradient.Type.Horizontal;
        g.Offset = 0.5f;
        img.SetVerticesDirty();
        Canvas.ForceUpdateCanvases();
        Assert.Equal((Color32)Color.blue, img.vertices[1].color);
        // The 0.5 offset stops the blend halfway at the right edge, 128 each of red and blue,
        // while the left keeps blue.
        Assert.Equal(new Color32(128, 0, 128, 255), img.vertices[2].color); // halfway at the right edge
    }

    [Fact]
    public void RectangularDeformationMapsScaledRotatedVerticesThroughItsGroupQuad()
    {
        using var env = new TestEnv();
        var group = UI<RectangularDeformationGroup>("group", 200, 100);
        // Moves the group quad's right-top corner by (20, 10); the child's vertices are scaled by
        // 2 and turned 90 degrees before being mapped through that quad.
        group.rect.RightTop = new Vector2(20, 10);
        var go = new GameObject("child", typeof(RectTransform));
        // The child stays inactive until RectangularDeformation has its group and settings, then
        // is enabled.
        go.SetActive(false);
        go.transform.SetParent(group.transform, false);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(100, 50);
        rt.anchoredPosition = new Vector2(50, 25);
        var img = go.AddComponent<Image>();
        var rd = go.AddComponent<RectangularDeformation>();
        rd.group = group;
        rd.scale = 2;
        rd.rotate = 90;
        go.SetActive(true);
        Canvas.ForceUpdateCanvases();
        Eq(P(img, 0), 45, -102.5f);
        Eq(P(img, 2), -32.5f, 108.75f);

        // With an empty RectStuct and ReFlash the quad no longer bends the result, so vertex 2
        // lands at (-50, 100).
        group.rect = new RectStuct();
        group.ReFlash();
        Canvas.ForceUpdateCanvases();
        Eq(P(img, 2), -50, 100);
        UnityEngine.Object.Destroy(go);
        Host.Step();
        // Destroying the child takes it out of the group's list.
        Assert.Empty(group.list);
    }

    [Fact]
    public void TileImagesDrawTheirShapeOverTheSpritesPartOfTheTexture()
    {
        using var env = new TestEnv();
        // The sprite uses the 32x32 square at x 16 of a 64x64 texture, so its UVs run 0.25 to 0.75
        // across and 0 to 0.5 up.
        var sprite = Sprite.Create(Tex(64, 64, Color.white), new Rect(16, 0, 32, 32), new Vector2(0.5f, 0.5f));
        var tile = UI<TileImage>("tile", 100, 50);
        var frame = UI<TileFrameImage>("frame", 100, 50);
        tile.GetComponent<Image>().sprite = frame.GetComponent<Image>().sprite = sprite;
        Canvas.ForceUpdateCanvases();

        var img = tile.GetComponent<Image>();
        // TileImage draws a diamond through the midpoints of its 100x50 rect, top, left, bottom,
        // right, as two triangles, with UVs inside the sprite's part.
        Assert.Equal(new[] { new Vector3(0, 25), new Vector3(-50, 0), new Vector3(0, -25), new Vector3(50, 0) }, img.vertices.Select(v => v.position));
        Assert.Equal(new[] { new Vector2(0.5f, 0.5f), new Vector2(0.25f, 0.25f) }, img.vertices.Take(2).Select(v => v.uv0));
        Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, img.indices);
        var ring = frame.GetComponent<Image>();
        // TileFrameImage draws a ring: 8 vertices, 8 triangles, 24 indices.
        Assert.Equal(8, ring.vertices.Count);
        Assert.Equal(24, ring.indices.Count);
        Eq(P(ring, 2), 0, 17);
    }

    [Fact]
    public void VariantImageOffsetsEachVertexByItsOwnOffset()
    {
        using var env = new TestEnv();
        var v = UI<VariantImage>("v", 100, 50);
        // Only vertex 2, top-right, moves by its own offset, from (50, 25) to (60, 30).
        v.offset[2] = new Vector2(10, 5);
        Canvas.ForceUpdateCanvases();
        var img = v.GetComponent<Image>();
        Eq(P(img, 0), -50, -25);
        Eq(P(img, 2), 60, 30);
    }

    [Fact]
    public void TiledImageUnderACanvasRepeatsTheTextureOverItsRect()
    {
        using var env = new TestEnv();
        var canvas = new GameObject("canvas", typeof(RectTransform)).AddComponent<Canvas>();
        var tiled = UI<TiledImage>("tiled", 100, 100, canvas.transform);
        var loose = UI<TiledImage>("loose", 100, 100);
        // 256x64 over a 64x32 texture repeats it 4 times across and 2 times up, but only under a
        // Canvas; the loose image keeps the full 0..1 rect.
        tiled.texture = loose.texture = Tex(64, 32, Color.white);
        tiled.rectTransform.sizeDelta = loose.rectTransform.sizeDelta = new Vector2(256, 64);
        Canvas.ForceUpdateCanvases();

        Assert.Equal(new Rect(0, 0, 4, 2), tiled.uvRect);
        Assert.Equal(new Vector2(4, 2), tiled.vertices[2].uv0);
        Assert.Equal(new Rect(0, 0, 1, 1), loose.uvRect);
    }

    [Fact]
    public void PivotImageTakesTheSpritePivotAndGreysWhenRedIsZero()
    {
        using var env = new TestEnv();
        var pi = UI<PivotImage>("p", 10, 10);
        // Red 0 makes the material use the grey shader while the colour stays as set.
        pi.color = new Color(0, 1, 1, 1);
        // SetClick(false) turns raycastTarget off.
        pi.SetClick(false);
        pi.sprite = Sprite.Create(Tex(40, 20, Color.white), new Rect(0, 0, 40, 20), new Vector2(0.25f, 0.75f));

        // Assigning the sprite copies its pivot onto the RectTransform.
        Assert.Equal(new Vector2(0.25f, 0.75f), pi.rectTransform.pivot);
        Assert.Equal("Unlit/GrayColored", pi.material.shader.name);
        Assert.False(pi.raycastTarget);
        Assert.Equal(new Color(0, 1, 1, 1), pi.color);
    }

    [Fact]
    public void ArtisticTextPutsOneSpriteImagePerCharInARow()
    {
        using var env = new TestEnv();
        GameInit.InitSetting = "{\"UseAssetBundle\":false}";
        Png(env.Assets + "/Resources/Art/n1.png", Tex(20, 30, Color.white));
        Png(env.Assets + "/Resources/Art/n2.png", Tex(24, 30, Color.white));
        Png(env.Assets + "/Resources/Atlas/art/plus.png", Tex(10, 30, Color.white));
        var art = UI<ArtisticText>("art", 100, 40);
        // Each line maps one character to a sprite path; spaces, a tab and \r around the parts are
        // ignored.
        art.Asset = new TextAsset("1, Art/n1\r\n+,\tAtlas/art/plus\n2,Art/n2\n");
        art.spacing = 4;
        // Setting the _text field takes effect on the next frame.
        art._text = "1+2";
        Host.Step();

        var kids = art.GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "n1", "plus", "n2" }, kids.Select(k => k.sprite.name));
        Assert.Equal(new[] { 20f, 10f, 24f }, kids.Select(k => k.rectTransform.rect.width));
        // Each x adds the previous width plus spacing 4: 0, 20 + 4 = 24, 24 + 10 + 4 = 38.
        Assert.Equal(new[] { 0f, 24f, 38f }, kids.Select(k => k.rectTransform.anchoredPosition.x));

        art.spacing = 2;
        // Setting text rebuilds at once: "2" at 0, then 24 + 2 = 26 for "1".
        art.text = "21";
        kids = art.GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "n2", "n1" }, kids.Select(k => k.sprite.name));
        Assert.Equal(new[] { 0f, 26f }, kids.Select(k => k.rectTransform.anchoredPosition.x));
    }

    [Fact]
    public void AdaptiveTextSizeFollowsTheTextAfterHideAndShow()
    {
        using var env = new TestEnv();
        var label = UI<Text>("t", 300, 40, OnCanvas());
        label.fontSize = 20;
        label.text = "abc";
        var fit = label.gameObject.AddComponent<AdaptiveTextSize>();
        Host.Step();
        // "abc" fits in 30 by 20 plus 1 in each direction.
        Assert.Equal(new Vector2(31, 21), label.rectTransform.sizeDelta);

        label.text = "aaaa bbbb cccc dddd eeee ffff gggg hhhh"; // 390 wide: keeps 300 and wraps to 2 lines
        Assert.Equal(new Vector2(300, 41), label.rectTransform.sizeDelta);
        // Hiding and showing must not stop the component from following later text changes.
        label.gameObject.SetActive(false);
        label.gameObject.SetActive(true);
        label.text = "abcdefg";
        Assert.Equal(new Vector2(71, 21), label.rectTransform.sizeDelta);
    }

    [Fact]
    public void AdaptiveTextScaleShrinksFromLuaAfterHideAndShow()
    {
        using var env = new TestEnv();
        StartGame(env);
        var label = UI<Text>("t", 100, 30, OnCanvas());
        label.fontSize = 20;
        label.text = "twelve chars";
        var fit = label.gameObject.AddComponent<AdaptiveTextScale>();
        Host.Step();
        // Until SetTextScale runs, the label keeps scale 1.
        Assert.Equal(Vector3.one, label.transform.localScale);

        // maxWidth is set from Lua before SetTextScale, and GetTextSize measures "abcd" as 40 by
        // 20 at size 20.
        var f = (SLua.LuaFunction)SLua.LuaSvr.mainState.doString(
            "return function(s, t) s.maxWidth = 100; s:SetTextScale(); local v = AdaptiveTextSize.GetTextSize(t, 'abcd'); return v.x, v.y end");
        Assert.Equal(new object[] { 40.0, 20.0 }, (object[])f.call(fit, label));
        Assert.Equal(100f / 120, label.transform.localScale.x, 0.001f); // 120 wide, scaled to just fit 100
        label.text = "thirteen char";
        // Later text changes rescale at once: 13 chars give 100/130.
        Assert.Equal(100f / 130, label.transform.localScale.x, 0.001f);
        label.gameObject.SetActive(false);
        label.gameObject.SetActive(true);
        label.text = "fourteen chars";
        Assert.Equal(100f / 140, label.transform.localScale.x, 0.001f);
        label.text = "short";
        // Text narrower than maxWidth goes back to scale 1.
        Assert.Equal(Vector3.one, label.transform.localScale);
    }

    [Fact]
    public void UniGifImagePlaysTheDecodedFramesInTurnWithTheirDelays()
    {
        using var env = new TestEnv();
        var raw = UI<RawImage>("gif", 10, 10);
        var before = Tex(1, 1, Color.white);
        raw.texture = before;
        var gif = raw.gameObject.AddComponent<UniGifImage>();
        UniGifImage.GifImage img = null;
        // Two 2x2 frames: palette index 0 for 10 hundredths of a second, then index 1 for 20.
        gif.SetTextBytes(Gif(2, 2, (0, 10), (1, 20)), g => img = g, null);
        // Decoding finishes asynchronously, so frames run until the callback sets img.
        TestEnv.Run(() => img != null);
        var frames = img.gifTexList.Select(t => t.m_texture2d).ToArray();
        Assert.Equal(new[] { 0.1f, 0.2f }, img.gifTexList.Select(t => t.m_delaySec));
        Assert.Equal(new[] { Color.red, Color.blue }, frames.Select(t => t.GetPixel(1, 1)));

        gif.PlayGIF(img, false);
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 1, 1 }, Shown(raw, frames, 8)); // 0.1 s, 0.2 s, then it stays
        gif.PlayGIF(img, true);
        // Looping returns to frame 0 once frame 1's 0.2 s have passed.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 0, 0 }, Shown(raw, frames, 8));
        gif.Stop();
        // Stop shows frame 0 and holds it.
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, Shown(raw, frames, 6));

        // Playing another GIF destroys the frames of the one before and starts at its first frame.
        UniGifImage.GifImage next = null;
        gif.SetTextBytes(Gif(2, 2, (1, 10), (0, 10)), g => next = g, null);
        TestEnv.Run(() => next != null);
        gif.PlayGIF(next);
        Host.Step();
        // Destroyed textures compare equal to null through Unity's overloaded ==.
        Assert.True(frames.All(t => t == null));
        Assert.Same(next.gifTexList[0].m_texture2d, raw.texture);
        gif.Clear();
        Host.Step();
        // Clear puts back the texture the RawImage had before the first play.
        Assert.Same(before, raw.texture);
        Assert.True(frames.All(t => t == null));
    }

    [Fact]
    public void UniGifImagePlaysAGifFromAUrlAndIgnoresOneThatIsNotAGif()
    {
        using var env = new TestEnv();
        StartGame(env);
        var (server, url) = Serve(new Dictionary<string, byte[]> { ["/a.gif"] = Gif(2, 2, (1, 10), (0, 10)), ["/b.gif"] = new byte[] { 1, 2, 3 } });
        using (server)
        {
            var raw = UI<RawImage>("gif", 10, 10);
            var gif = raw.gameObject.AddComponent<UniGifImage>();
            // Bytes that are not a GIF fail decoding, log the failure and leave the texture unset.
            gif.SetUrlAndPlay(url + "b.gif");
            TestEnv.Run(() => env.Logged("gifImage fail!!!!"));
            Assert.Null(raw.texture);
            gif.SetUrlAndPlay(url + "a.gif");
            TestEnv.Run(() => raw.texture != null);
            // a.gif's first frame is filled with palette index 1.
            Assert.Equal(Color.blue, ((Texture2D)raw.texture).GetPixel(0, 0));
        }
    }

    [Fact]
    public void GameTextureMakesWhiteResamplesAndWritesAPng()
    {
        using var env = new TestEnv();
        // NewWhite fills a new 5x5 texture with white.
        var tag = GameTexture.NewWhite(new Vector2(5, 5));
        Assert.All(tag.GetPixels(), c => Assert.Equal(Color.white, c));

        var src = new Texture2D(4, 4);
        for (int x = 0; x < 4; x++) for (int y = 0; y < 4; y++) src.SetPixel(x, y, new Color(x * 0.25f, y * 0.25f, 0, 1));
        GameTexture.WriteinTexture(tag, src, new Rect(1, 1, 3, 3)); // 4 source pixels over 3: steps of 4/3
        // Red is sampled between source pixels at x 0, 4/3 and 8/3, giving 0, 1/3 and 2/3 of full
        // red (0, 85, 170); x 4 lies outside the rect and stays white.
        Assert.Equal(new Color32[] { new Color32(0, 0, 0, 255), new Color32(85, 0, 0, 255), new Color32(170, 0, 0, 255), Color.white },
            new[] { 1, 2, 3, 4 }.Select(x => (Color32)tag.GetPixel(x, 1)));
        // Pixel (3, 3) samples source (8/3, 8/3): 170 in both red and green.
        Assert.Equal(new Color32(170, 170, 0, 255), (Color32)tag.GetPixel(3, 3));

        var path = env.Persistent + "/shots/a.png";
        // The shots folder does not exist yet and the file appears over later frames, so the check
        // polls until it decodes.
        GameTexture.WriteTexture(tag, path);
        var back = new Texture2D(2, 2);
        TestEnv.Run(() => File.Exists(path) && back.LoadImage(File.ReadAllBytes(path)));
        Assert.Equal(tag.GetPixels32(), back.GetPixels32());
    }

    /// <summary>
    /// Advances 0.06 s per step and records which decoded frame the RawImage shows, -1 for none.
    /// </summary>
    static int[] Shown(RawImage raw, Texture2D[] frames, int steps) =>
        Enumerable.Range(0, steps).Select(_ => { Host.Step(0.06f); return Array.IndexOf(frames, raw.texture as Texture2D); }).ToArray();

    // A w x h GIF89a with the palette red, blue; each frame is filled with one palette index and shown delay/100 s.
    static byte[] Gif(int w, int h, params (int index, int delay)[] frames)
    {
        var b = new List<byte>(System.Text.Encoding.ASCII.GetBytes("GIF89a"));
        b.AddRange(new byte[] { (byte)w, 0, (byte)h, 0, 0x80, 0, 0, 255, 0, 0, 0, 0, 255 });
        foreach (var (index, delay) in frames)
        {
            b.AddRange(new byte[] { 0x21, 0xF9, 4, 0, (byte)delay, 0, 0, 0, 0x2C, 0, 0, 0, 0, (byte)w, 0, (byte)h, 0, 0, 2 });
            // LZW with a clear code (4) before every pixel keeps every code 3 bits wide; 5 ends the data.
            var codes = Enumerable.Range(0, w * h).SelectMany(_ => new[] { 4, index }).Append(5).ToList();
            // Each code takes 3 bits, rounded up to whole bytes: a 2x2 frame has 4 clear-and-index
            // pairs plus the end code, 9 codes, 27 bits, 4 bytes.
            var data = new byte[(codes.Count * 3 + 7) / 8];
            // Bit i of the stream is bit i % 3 of code i / 3, packed into bytes from the least
            // significant bit up.
            for (int i = 0; i < codes.Count * 3; i++) if ((codes[i / 3] >> (i % 3) & 1) != 0) data[i / 8] |= (byte)(1 << (i % 8));
            // The image data goes out as one sub-block: its length byte, the bytes, then an empty
            // block to end it.
            b.Add((byte)data.Length);
            b.AddRange(data);
            b.Add(0);
        }
        b.Add(0x3B);
        return b.ToArray();
    }

    static void Click(Graphic g, Vector2 local) =>
        ExecuteEvents.Execute(g.gameObject, new PointerEventData(null) { position = g.transform.TransformPoint(local) }, ExecuteEvents.pointerClickHandler);

    static void StartGame(TestEnv env)
    {
        env.WriteSetting();
        env.CopyShippedLua(env.Assets + "/LuaScript");
        env.Start(() => env.Logged("Lua PreLoad Complete!!!"));
    }

    static (HttpListener, string) Serve(Dictionary<string, byte[]> files)
    {
        // Binding port 0 lets the system pick a free port, which is then released for HttpListener
        // to take.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        // Serves on a background task while the listener runs; paths not in files get 404.
        Task.Run(async () =>
        {
            while (http.IsListening)
            {
                var c = await http.GetContextAsync();
                if (files.TryGetValue(c.Request.Url.AbsolutePath, out var b)) c.Response.OutputStream.Write(b);
                else c.Response.StatusCode = 404;
                c.Response.Close();
            }
        });
        return (http, url);
    }

    static T UI<T>(string name, float w, float h, Transform parent = null) where T : Component
    {
        // Built with a RectTransform so sizeDelta can be set before the component is added.
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go.AddComponent<T>();
    }

    static Transform OnCanvas() => new GameObject("canvas", typeof(RectTransform), typeof(Canvas)).transform;

    static Texture2D Tex(int w, int h, Color c)
    {
        var t = new Texture2D(w, h);
        t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
        return t;
    }

    static void Png(string path, Texture2D t)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, t.EncodeToPNG());
    }

    static Vector3 P(Graphic g, int i) => g.vertices[i].position;

    /// <summary>
    /// Compares only x and y, each within 0.01; z is ignored.
    /// </summary>
    static void Eq(Vector3 p, float x, float y)
    {
        Assert.Equal(x, p.x, 0.01f);
        Assert.Equal(y, p.y, 0.01f);
    }
}
