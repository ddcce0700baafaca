// The colouring app (jobs J2-J10 of JOBS.md and the save and refill rules), driven through the host program from
// the menu: each test fails when its job breaks.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

/// <summary>
/// Each test starts the harness from scratch through Boot, drives the colouring screen with
/// scripted pointer, key and click commands, then checks layer pixels, texts, active flags and the
/// save read back through Saved().
/// </summary>
public class ColouringTests
{
    /// <summary>
    /// Gallery items are children named by picture id, and Open clicks the "Image" child of one.
    /// Item 10 pairs with the textures and save name "11", as Picture's paths and the J10 save
    /// check show.
    /// </summary>
    const string Gallery = "Canvas/MainPanel/PageParent/View1/Viewport/Content/";
    /// <summary>
    /// Swatches in the strip are named "#n", starting at "#2" for the first colour. The two
    /// power-up buttons sit under "PropParent" in the same content.
    /// </summary>
    const string Strip = "Canvas/ColorPanel/DragView/Viewport/Content/";
    const string Works = "Canvas/MainPanel/PageParent/View2/Viewport/Content/";
    /// <summary>
    /// The bottom picture layer. The other layers share this path plus a suffix ("Tint", "Select",
    /// "Num", "FillComplete"), which is how the tests address them.
    /// </summary>
    const string Base = "Canvas/CreateParent/PixelImage";
    static readonly Color Red = new Color(1, 0, 0), Blue = new Color(0, 0, 1), Green = new Color(0, 1, 0);
    /// <summary>
    /// Grey marks cells still to paint in every numbered start built here. Clear has zero alpha.
    /// </summary>
    static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f), Clear = new Color(0, 0, 0, 0);

    // Fresh folders; `setup` may add art or a save; then the menu's third game opens the gallery.
    static void Boot(Action setup = null, string language = "0", string ad = "")
    {
        // Starts at scene 1, the menu, with the chosen language and ad string.
        Harness.Start(1, language, ad);
        // Runs before the colouring scene opens, so its art and save are in place when the gallery
        // first reads them.
        setup?.Invoke();
        Harness.Run("call Canvas ChangGame.GameScene3");
        // Five frames let the scene build the gallery before the first assertion.
        Harness.Run("frames 5");
    }

    // A save written before the app starts (a fresh load, so defaults apply to the rest).
    static void Save(Action<PlayerData> change)
    {
        // Loading first and saving after keeps every field that `change` leaves alone at the value
        // a fresh load gives it.
        PlayerData d = Saved();
        change(d);
        d.Save();
    }

    /// <summary>
    /// Returns n strings of n cells. String r holds y = n - 1 - r, so the first string is the
    /// highest row and y counts upward. For n = 2, the strings are cell(0,1)cell(1,1) and then
    /// cell(0,0)cell(1,0).
    /// </summary>
    static string[] Rows(int n, Func<int, int, char> cell)
    {
        return Enumerable.Range(0, n).Select(r => new string(Enumerable.Range(0, n).Select(x => cell(x, n - 1 - r)).ToArray())).ToArray();
    }

    // Picture 10, n x n: left half red, right half blue; the numbered start shows the cells still to paint in grey.
    static void Picture(int n, Func<int, int, bool> todo)
    {
        var p = new Dictionary<char, Color> { { 'R', Red }, { 'B', Blue }, { 'G', Grey }, { 'T', Clear } };
        Harness.Art("2D/Textures/11", Rows(n, (x, y) => x < n / 2 ? 'R' : 'B'), p);
        Harness.Art("2D/Textures/12", Rows(n, (x, y) => todo(x, y) ? 'G' : x < n / 2 ? 'R' : 'B'), p);
        // The third image is fully clear, so whatever layer shows it adds nothing to the checks.
        Harness.Art("2D/Textures2/13", Rows(n, (x, y) => 'T'), p);
    }

    // Picture 10, 10 x 10, all grey to start, in `colours` colours: cell (x, y) has colour (10x + y) mod colours,
    // so colour m is met m-th in the app's column scan and gets set number m + 1.
    static Color Colour(int m) { return new Color(m * 5 / 255f, 0.4f, 0.8f); }

    /// <summary>
    /// The letter keys run from 'a' upward, so even 45 colours never clash with the 'G' and 'K'
    /// entries.
    /// </summary>
    static void Colourful(int colours)
    {
        // Colour m differs only in red, m * 5 / 255, so up to 45 colours stay distinct. For
        // example, m = 2 gives 10/255.
        var p = Enumerable.Range(0, colours).ToDictionary(m => (char)('a' + m), Colour);
        p['G'] = Grey;
        p['K'] = Green;
        // With 45 colours, cells (0,0), (4,5) and (9,0) give 0, 45 and 90. Each is 0 mod 45, so
        // all three belong to colour 0, the first set.
        Harness.Art("2D/Textures/11", Rows(10, (x, y) => (char)('a' + (10 * x + y) % colours)), p);
        Harness.Art("2D/Textures/12", Rows(10, (x, y) => 'G'), p);
        // J5 expects this green on the number layer.
        Harness.Art("2D/Textures2/13", Rows(10, (x, y) => 'K'), p);
    }

    // Screen point of cell (x, y) of the n-wide picture at zoom s, not panned.
    static string At(int n, int x, int y, float s = 1)
    {
        // The picture spans 720 screen units at zoom 1, centred on (360, 640). Zoom s scales the
        // offset from that centre. For n = 20, x = 8, y = 10 and s = 2, x gives 360 + 2 * (306 -
        // 360) = 252 and y gives 640 + 2 * (378 - 360) = 676.
        return (int)(360 + s * ((x + 0.5f) * 720 / n - 360)) + " " + (int)(640 + s * ((y + 0.5f) * 720 / n - 360));
    }

    static void Tap(int n, int x, int y, float s = 1)
    {
        Harness.Run("down 0 " + At(n, x, y, s));
        Harness.Run("up 0");
        // Two frames let the app handle the release before the caller reads pixels.
        Harness.Run("frames 2");
    }

    static Color Px(string layer, int x, int y)
    {
        // Reads the texture currently on the RawImage at that path, so pixel coordinates are cells
        // of the picture.
        return ((Texture2D)Harness.Get<RawImage>(layer).texture).GetPixel(x, y);
    }

    static bool Near(Color a, Color b)
    {
        // Sums the absolute differences of all four channels, alpha included. A faint wrong paint
        // such as blue at 0.3 alpha is therefore not Near solid blue.
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a) < 0.02f;
    }

    static void Same(Color want, Color got) { Assert.True(Near(want, got), "expected " + want + ", got " + got); }

    static void Open(int id) { Harness.Run("click " + Gallery + id + "/Image"); }

    [Fact]
    public void J2_BootRefillsPowerUpsInitialisesPanelsAndShowsTheGalleryAfterTheEnglishSplash()
    {
        // The one-pixel English tab image is checked below as the first tab's picture, together
        // with language "1".
        Boot(() => Harness.Art("2D/MainPanel/tuku_1_us", new[] { "K" }, new Dictionary<char, Color> { { 'K', Green } }), "1");
        Assert.True(Active("Canvas/LoadingPanel/Image"));
        // The gallery must still be hidden after 80 frames and shown by 95.
        Harness.Run("frames 80");
        Assert.False(Active("Canvas/MainPanel"));
        Harness.Run("frames 15");
        Assert.True(Active("Canvas/MainPanel"));
        Assert.False(Active("Canvas/LoadingPanel"));
        foreach (string panel in new[] { "ColorPanel", "SelectPanel", "StrainerPanel", "SharePanel", "BigTexturePanel", "PayPanel" })
            Assert.False(Active("Canvas/" + panel), panel);
        // Each panel was initialised: the power-up counts; the choices and tab images in English, no tab back.
        Assert.Equal("5", Text(Strip + "PropParent/FillingColorBut/Text"));
        Assert.Equal("5", Text(Strip + "PropParent/BombColorBut/Text"));
        Assert.Equal("Continue", Text("Canvas/SelectPanel/SelectBG/Btn1/Text"));
        Same(Green, Px("Canvas/MainPanel/PropParent/Button1/1", 0, 0));
        // The fourth tab, which returns to the menu, is hidden for this boot's empty ad string.
        Assert.False(Harness.Find("Canvas/MainPanel/PropParent/Button4").activeSelf);
        Assert.NotEmpty(JsonLoad.Instance.pDicBigTexData);
        Assert.NotEmpty(JsonLoad.Instance.pDicModel3DData);
        // A first start has no save: the refill gives 5 and 5 and saves the time.
        PlayerData d = Saved();
        Assert.Equal(5, d.pRangeChangeFinishCount);
        Assert.Equal(5, d.pRangeBombFinishCount);
        // A first start stores the current time, within a minute of the check.
        Assert.InRange(PlayerData.GetTimeStamp(true) - d.pTimestamp, 0, 60);
        Harness.NoErrors();
    }

    [Fact]
    public void J3_GalleryShowsFramesFinishedMarksDiamondsBordersAndSavedColours()
    {
        Boot(() =>
        {
            var p = new Dictionary<char, Color> { { 'a', Red }, { 'b', Blue }, { 'c', Green }, { 'd', Grey } };
            // Images 01 to 04 are one pixel each: red, blue, green and grey in that order.
            for (int i = 1; i <= 4; i++) Harness.Art("2D/MainPanel/0" + i, new[] { "abcd".Substring(i - 1, 1) }, p);
            Harness.Art("2D/Textures3/26", new[] { "c" }, p);
            Save(d =>
            {
                d.SaveFinishName("10");
                // Marks picture 20 with filter value 2. The flower check below expects the green
                // of Textures3/26 on item 20.
                d.SaveFilterData("20", 2);
                SaveImageData saved = new SaveImageData { name = "11", width = 10, height = 10 };
                // Index 0 is blue and the rest red, so thumbnail pixel (0,0) reads blue and (1,0)
                // red.
                saved.SetLstColor(Enumerable.Range(0, 100).Select(i => i == 0 ? Blue : Red).ToList());
                d.SetSaveImageData(saved);
            });
        });
        Assert.Equal(27, Harness.Find(Gallery).transform.childCount);
        // Items 10 and 20 sit in the left and right column.
        Assert.Equal(18, Harness.Get<RectTransform>(Gallery + "10").anchoredPosition.x);
        Assert.Equal(364, Harness.Get<RectTransform>(Gallery + "20").anchoredPosition.x);
        // 10 (left) is finished, 20 (right) is not.
        Same(Green, Px(Gallery + "10", 0, 0));
        Same(Blue, Px(Gallery + "20", 0, 0));
        Assert.True(Active(Gallery + "10/ImageFinish"));
        Assert.False(Active(Gallery + "20/ImageFinish"));
        Assert.True(Active(Gallery + "130/ImageDiamond"));
        Assert.False(Active(Gallery + "10/ImageDiamond"));
        Assert.True(Active(Gallery + "20/Image/ImageFlower"));
        Same(Green, Px(Gallery + "20/Image/ImageFlower", 0, 0));
        Assert.False(Active(Gallery + "10/Image/ImageFlower"));
        // Item 10 shows the saved colours of picture 11, not the grey start.
        Same(Blue, Px(Gallery + "10/Image", 0, 0));
        Same(Red, Px(Gallery + "10/Image", 1, 0));
        Harness.NoErrors();
    }

    [Fact]
    public void J4_TabsSlideBetweenPagesAndTheFourthGoesBackToTheMenuWithAnAdOnlyWhenTheFourthCharacterIs1()
    {
        // The fourth character is '0', so leaving to the menu must not log "ad 1".
        Boot(ad: "1110");
        foreach (int b in new[] { 2, 3, 1 })
        {
            Harness.Run("click Canvas/MainPanel/PropParent/Button" + b);
            Harness.Run("frames 60");
            // Tab b slides the pages to x = -(b - 1) * 720: tab 2 to -720, tab 3 to -1440, tab 1
            // back to 0.
            Assert.Equal(b == 1 ? 0 : (b - 1) * -720, Harness.Get<RectTransform>("Canvas/MainPanel/PageParent").anchoredPosition.x, 0);
            Assert.True(Active("Canvas/MainPanel/PropParent/Button" + b + "/1"));
        }
        Harness.Run("click Canvas/MainPanel/PropParent/Button4");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, Lines("FinishLevel 3"));
        Assert.Equal(0, Lines("ad 1"));
        // Switches the ad setting mid-run to one whose fourth character is '1'.
        Environment.SetEnvironmentVariable("GAME_AD_CONTROL", "0001");
        // Reopens the colouring game from the menu without a new start, so the log counts below
        // are cumulative.
        Harness.Run("call Canvas ChangGame.GameScene3");
        Harness.Run("frames 5");
        Harness.Run("click Canvas/MainPanel/PropParent/Button4");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, Lines("ad 1"));
        Assert.Equal(2, Lines("FinishLevel 3"));
        Harness.NoErrors();
    }

    [Fact]
    public void J5_ANewPictureOpensWithItsLayersAndAtMost40SwatchesTenAPageTheFirstChosen()
    {
        // 45 colours exceed the 40-swatch limit checked below.
        Boot(() => Colourful(45));
        Open(10);
        Assert.False(Active("Canvas/MainPanel"));
        Assert.True(Active("Canvas/ColorPanel"));
        Assert.True(Active("Canvas/ColorPanelBG"));
        string[] layers = { "PixelImage", "PixelImageTint", "PixelImageSelect", "PixelImageNum", "PixelImageFillComplete" };
        Transform parent = Harness.Find("Canvas/CreateParent").transform;
        Assert.Equal(layers, Enumerable.Range(0, 5).Select(i => parent.GetChild(i).name));
        Same(Grey, Px(Base, 3, 3));
        Same(Green, Px(Base + "Num", 3, 3));
        Assert.Equal(0, Px(Base + "FillComplete", 3, 3).a);
        // Swatch n is child n + 1 of the strip (after the template and the power-ups).
        Assert.Equal(42, Harness.Find(Strip).transform.childCount);
        Same(Colour(0), Harness.Get<Image>(Strip + "#2").color);
        Assert.Equal("1", Text(Strip + "#2/Text"));
        Assert.True(Active(Strip + "#2/frame"));
        Assert.False(Active(Strip + "#3/frame"));
        // Swatch #12 is the eleventh colour and sits one 720-wide page to the right of #2.
        Assert.Equal(720, Harness.Find(Strip + "#12").transform.localPosition.x - Harness.Find(Strip + "#2").transform.localPosition.x, 1);
        // Swatch #7, the sixth colour, starts a second row 144 below, so rows hold five.
        Assert.Equal(-144, Harness.Find(Strip + "#7").transform.localPosition.y - Harness.Find(Strip + "#2").transform.localPosition.y, 1);
        // Set 1 (cells 0-0, 4-5 and 9-0) is lit on the selection layer, the rest not.
        Same(new Color(0.75f, 0.75f, 0.75f, 1), Px(Base + "Select", 4, 5));
        Assert.Equal(0, Px(Base + "Select", 0, 1).a);
        Harness.NoErrors();
    }

    [Fact]
    public void J6_SwatchesChooseTapsAndHoldsPaintTicksFinishAndZoomOutVibratingOnlyAsSet()
    {
        // A 20-wide picture (top zoom 2) with four cells to paint in the middle: red 8-10, 9-10, blue 10-10, 11-10;
        // fill vibration off, error vibration on.
        Boot(() =>
        {
            // Cells with x < 10 are red and the rest blue. Red is met first in the column scan, so
            // it is swatch #2 and blue is #3.
            Picture(20, (x, y) => y == 10 && x >= 8 && x <= 11);
            Save(d => d.pFillingVibrate = 0);
        });
        Open(10);
        // Holding P zooms in; 30 frames reach the top zoom of 2 for a 20-wide picture.
        Harness.Run("key P 30");
        Transform parent = Harness.Find("Canvas/CreateParent").transform;
        Assert.Equal(2, parent.localScale.x, 3);
        Harness.Run("click " + Strip + "#3");
        Assert.True(Active(Strip + "#3/frame"));
        Assert.False(Active(Strip + "#2/frame"));
        Same(new Color(0.75f, 0.75f, 0.75f, 1), Px(Base + "Select", 10, 10));
        Assert.Equal(0, Px(Base + "Select", 8, 10).a);
        // Blue tapped on a red cell shows as blue at 0.3 alpha. That wrong paint is the only event
        // that logs a vibration here.
        Tap(20, 8, 10, 2);
        Same(new Color(0, 0, 1, 0.3f), Px(Base, 8, 10));
        Assert.Equal(1, Lines("vibrate"));
        Tap(20, 10, 10, 2);
        Same(Blue, Px(Base, 10, 10));
        Same(Blue, Px(Base + "FillComplete", 10, 10));
        Same(Blue, GameObject.Find("clickEffest/particle").GetComponent<MeshRenderer>().sharedMaterial.color);
        Assert.False(Active(Strip + "#3/Finish"));
        // The second blue cell completes the blue set, so its swatch shows the Finish mark.
        Tap(20, 11, 10, 2);
        Assert.True(Active(Strip + "#3/Finish"));
        // Red, held 0.2 s on 8-10 and moved on to 9-10: the last cell finishes the picture.
        Harness.Run("click " + Strip + "#2");
        // Held in place without release, the press paints the cell under it.
        Harness.Run("down 0 " + At(20, 8, 10, 2));
        Harness.Run("frames 15");
        Same(Red, Px(Base, 8, 10));
        Assert.False(Active("Canvas/ColorPanel/FinishIma"));
        // Moving while still down paints each cell the finger crosses. Cell 9-10 was the last grey
        // cell.
        Harness.Run("move 0 " + At(20, 9, 10, 2) + " 5");
        Harness.Run("up 0");
        Harness.Run("frames 1");
        Same(Red, Px(Base, 9, 10));
        Assert.True(Active("Canvas/ColorPanel/FinishIma"));
        Assert.Contains("10", Saved().lstFinishName);
        // After finishing, 40 frames ease the zoom back to 1.
        Harness.Run("frames 40");
        Assert.Equal(1, parent.localScale.x, 3);
        // Correct fills add no vibration because the fill setting is off.
        Assert.Equal(1, Lines("vibrate"));
        Harness.NoErrors();
    }

    [Fact]
    public void J7_PinchAndKeysZoomWithinLimitsFadingInNumbersDraggingPansWithinBoundsTheLoupeFollows()
    {
        Boot(() => Picture(20, (x, y) => true));
        Open(10);
        Transform parent = Harness.Find("Canvas/CreateParent").transform;
        Assert.Equal(0, Harness.Get<RawImage>(Base + "Num").color.a);
        // Two fingers 120 apart; moving the second 40 further out zooms in by a little.
        Harness.Run("down 0 300 640");
        Harness.Run("down 1 420 640");
        Harness.Run("move 1 460 640 10");
        Harness.Run("up 1");
        Harness.Run("up 0");
        float s = parent.localScale.x;
        Assert.InRange(s, 1.02f, 1.3f);
        // Numbers and tint fade in over the first part of the zoom range (1 to 2 for 20 cells).
        Assert.Equal((s - 1) * 2.8f, Harness.Get<RawImage>(Base + "Num").color.a, 3);
        Assert.Equal((s - 1) * 2.8f, Harness.Get<RawImage>(Base + "Tint").color.a, 3);
        Harness.Run("key P 60");
        Assert.Equal(2, parent.localScale.x, 3);
        // At zoom 2, (s - 1) * 2.8 would be 2.8, but the alpha stays at 1.
        Assert.Equal(1, Harness.Get<RawImage>(Base + "Num").color.a, 3);
        // Held on the centre, the loupe shows 150 above the finger and follows it.
        Harness.Run("down 0 360 640");
        Harness.Run("frames 15");
        Assert.True(Active("Canvas/ColorPanel/ZoomImage"));
        Harness.Run("move 0 500 640 5");
        Harness.Run("frames 1");
        Vector3 loupe = Harness.Find("Canvas/ColorPanel/ZoomImage").transform.localPosition;
        // The loupe sits at the finger's offset from the centre: 500 - 360 = 140.
        Assert.Equal(140, loupe.x, 1);
        Assert.Equal(150, loupe.y, 1);
        // It shows a copy of the picture at the zoom times a tenth of the width.
        Assert.Equal(4, Harness.Find("Canvas/ColorPanel/ZoomImage/Mask/Parent/#0").transform.localScale.x, 3);
        Harness.Run("up 0");
        Harness.Run("frames 1");
        Assert.False(Active("Canvas/ColorPanel/ZoomImage"));
        // A drag left pans the picture with the finger, until its right edge reaches the screen's (360 at zoom 2).
        Harness.Run("down 0 360 640");
        Harness.Run("move 0 60 640 30");
        Assert.InRange(parent.localPosition.x, -300, -240);
        // At zoom 2 the picture is 1440 wide, so its right edge meets the screen's at an offset of
        // 720 - 360 = 360. The drag to -240 stops there.
        Harness.Run("move 0 -240 640 30");
        Harness.Run("up 0");
        Assert.Equal(-360, parent.localPosition.x, 1);
        Assert.Equal(0, parent.localPosition.y, 1);
        Harness.Run("key O 60");
        Assert.Equal(1, parent.localScale.x, 3);
        // Zooming out also recentres the picture.
        Assert.Equal(0, parent.localPosition.x, 1);
        Assert.Equal(0, Harness.Get<RawImage>(Base + "Num").color.a);
        Harness.NoErrors();
    }

    [Fact]
    public void J8_BombFills19StepsRangeFillsTheRegionEachCostsAChargeNoneLeftNothing()
    {
        Boot(() =>
        {
            Picture(10, (x, y) => true);
            Save(d =>
            {
                // A current timestamp keeps the start from refilling the single charges.
                d.pTimestamp = PlayerData.GetTimeStamp(true);
                d.pRangeChangeFinishCount = 1;
                d.pRangeBombFinishCount = 1;
            });
        });
        Open(10);
        string props = Strip + "PropParent/";
        Assert.Equal("1", Text(props + "BombColorBut/Text"));
        // Counts the 100 cells that are no longer grey, with cell i at (i % 10, i / 10).
        Func<int> painted = () => Enumerable.Range(0, 100).Count(i => !Near(Grey, Px(Base, i % 10, i / 10)));
        // The bomb at 5-5 spreads over both colours for 19 steps: the cell and the 34 neighbours they reach.
        Harness.Run("click " + props + "BombColorBut");
        Tap(10, 5, 5);
        Assert.Equal(35, painted());
        Same(Red, Px(Base, 4, 5));
        Same(Blue, Px(Base, 6, 5));
        Same(Grey, Px(Base, 9, 9));
        Assert.Equal("0", Text(props + "BombColorBut/Text"));
        // The range fill at 0-0 paints every red cell, no blue one.
        Harness.Run("click " + props + "FillingColorBut");
        Tap(10, 0, 0);
        // Indices 0 to 49 cover x 0-4 and y 0-9, the whole red half.
        Assert.All(Enumerable.Range(0, 50), i => Same(Red, Px(Base, i % 5, i / 5)));
        // The bomb painted 35 cells: 16 red, now inside the 50, and 19 blue that still count.
        Assert.Equal(50 + 19, painted());
        Assert.Equal("0", Text(props + "FillingColorBut/Text"));
        // No charges left: the power-up then a tap does nothing.
        Harness.Run("click " + props + "FillingColorBut");
        // With no charge, the tap paints neither 9-9 nor its neighbour 9-8.
        Tap(10, 9, 9);
        Same(Grey, Px(Base, 9, 9));
        Same(Grey, Px(Base, 9, 8));
        Assert.Equal(0, Saved().pRangeChangeFinishCount);
        Assert.Equal(0, Saved().pRangeBombFinishCount);
        Harness.NoErrors();
    }

    static void Swipe(int dx)
    {
        // Drags the strip at screen height 150 by dx over 10 moves, then waits 60 frames for it to
        // settle on a page.
        Harness.Run("down 0 360 150");
        Harness.Run("move 0 " + (360 + dx) + " 150 10");
        Harness.Run("up 0");
        Harness.Run("frames 60");
    }

    [Fact]
    public void J9_DraggingTheSwatchStripMovesBetweenPagesClampedToTheFirstAndLast()
    {
        // 25 colours: the power-ups' page 0 and swatch pages 1-3 (page p at x -720p).
        Boot(() => Colourful(25));
        Open(10);
        RectTransform content = Harness.Get<RectTransform>(Strip);
        Assert.Equal(-720, content.anchoredPosition.x);
        // Swipes left reach page 3 and a third swipe stays there.
        foreach (float page in new float[] { 2, 3, 3 })
        {
            Swipe(-500);
            Assert.Equal(-720 * page, content.anchoredPosition.x, 1);
        }
        foreach (float page in new float[] { 2, 1, 0, 0 })
        {
            Swipe(500);
            Assert.Equal(-720 * page, content.anchoredPosition.x, 1);
        }
        Harness.NoErrors();
    }

    [Fact]
    public void J10_ReturnSavesTheColoursAndReloadsTheGalleryWithThemAsThumbnailAndUnderMyWorks()
    {
        // Cells (0,0) and (1,0) are red to paint; (8,9) and (9,9) are blue and left grey.
        Boot(() => Picture(10, (x, y) => (x < 2 && y == 0) || (x > 7 && y == 9)), ad: "0001");
        Open(10);
        Tap(10, 0, 0);
        Harness.Run("click " + Strip + "#3");
        // Blue on red cell 1-0 is a wrong paint, saved as blue at 0.3 alpha.
        Tap(10, 1, 0);
        Harness.Run("click Canvas/ColorPanel/ReturnBtn");
        Harness.Run("frames 5");
        // With ad string "0001", returning logs "ad 2" once.
        Assert.Equal(1, Lines("ad 2"));
        Assert.True(Active("Canvas/MainPanel"));
        Assert.False(Active("Canvas/ColorPanel"));
        foreach (string thumbnail in new[] { Gallery + "10/Image", Works + "ImageBG/Image" })
        {
            Same(Red, Px(thumbnail, 0, 0));
            Same(new Color(0, 0, 1, 0.3f), Px(thumbnail, 1, 0));
            Same(Grey, Px(thumbnail, 9, 9));
        }
        Assert.Equal(10, Harness.Get<CollectImageItem>(Works + "ImageBG/Image").pNum);
        PlayerData saved = Saved();
        Assert.Contains("11", saved.lstUseImageName);
        // One colour per cell of the 10 x 10 picture.
        Assert.Equal(100, saved.GetSaveImageData("11").lstData.Count);
        Harness.NoErrors();
    }

    [Fact]
    public void SaveRoundTrip_ColoursFinishedMarksPowerUpsAndSettingsComeBackAtTheNextStart()
    {
        Boot(() => Picture(10, (x, y) => x == 0 && y == 0));
        // The settings buttons are on the third page.
        string settings = "Canvas/MainPanel/PageParent/View3/Viewport/Content/BtnParent/";
        Harness.Run("click Canvas/MainPanel/PropParent/Button3");
        // Switches the second setting; the next start must show its fill at 0.
        Harness.Run("click " + settings + "Btn2");
        Harness.Run("click Canvas/MainPanel/PropParent/Button1");
        Open(10);
        // The range fill paints the only grey cell, finishing the picture and using one of the
        // five charges.
        Harness.Run("click " + Strip + "PropParent/FillingColorBut");
        Tap(10, 0, 0);
        Assert.True(Active("Canvas/ColorPanel/FinishIma"));
        Harness.Run("click Canvas/ColorPanel/ReturnBtn");
        Harness.NoErrors();
        // A new start on a copy of the persistent folder, with the save in memory forgotten first.
        string old = Path.Combine(Harness.Dir, "persistent");
        Harness.Start();
        PlayerData.Instance.Load();
        foreach (string f in Directory.GetFiles(old)) File.Copy(f, Path.Combine(Harness.Dir, "persistent", Path.GetFileName(f)));
        // Art is added again because the new start has its own folders.
        Picture(10, (x, y) => x == 0 && y == 0);
        // Loads scene 4 directly, the level the menu's third game opens (J1 checks that game n
        // loads level n + 1).
        Harness.Run("load 4");
        Harness.Run("frames 6");
        Assert.True(Active(Gallery + "10/ImageFinish"));
        Same(Red, Px(Gallery + "10/Image", 0, 0));
        Assert.Equal(10, Harness.Get<CollectImageItem>(Works + "ImageBG/Image").pNum);
        Assert.Equal(0, Harness.Get<Image>(settings + "Btn2/BG/FillGreen").fillAmount);
        Assert.Equal(1, Harness.Get<Image>(settings + "Btn1/BG/FillGreen").fillAmount);
        // The range fill is 4 after its one use; the bomb is untouched at 5.
        Assert.Equal("4", Text(Strip + "PropParent/FillingColorBut/Text"));
        Assert.Equal("5", Text(Strip + "PropParent/BombColorBut/Text"));
        Harness.NoErrors();
    }

    [Fact]
    public void PowerUpsRefillTo5After24HoursAndNotBefore()
    {
        foreach (bool dayOld in new[] { true, false })
        {
            // dayOld sets the stamp 24 hours and a minute back; otherwise it is one hour back.
            long then = PlayerData.GetTimeStamp(true) - (dayOld ? 24 * 3600 + 60 : 3600);
            Boot(() => Save(d =>
            {
                d.pTimestamp = then;
                d.pRangeChangeFinishCount = 1;
                d.pRangeBombFinishCount = 2;
            }));
            Assert.Equal(dayOld ? "5" : "1", Text(Strip + "PropParent/FillingColorBut/Text"));
            Assert.Equal(dayOld ? "5" : "2", Text(Strip + "PropParent/BombColorBut/Text"));
            PlayerData saved = Saved();
            Assert.Equal(dayOld ? 5 : 1, saved.pRangeChangeFinishCount);
            Assert.Equal(dayOld ? 5 : 2, saved.pRangeBombFinishCount);
            // After a refill the stamp moves to about now. For example, a stamp 86460 s back lands
            // inside 86400 to 86520 ahead of it. Without a refill it is unchanged.
            Assert.InRange(saved.pTimestamp - then, dayOld ? 24 * 3600 : 0, dayOld ? 24 * 3600 + 120 : 0);
            Harness.NoErrors();
        }
    }

    [Fact]
    public void AfterLeavingToTheMenuAndComingBackTheNewScenesPanelsAreFoundAndTheGalleryWorks()
    {
        Boot(() => Picture(10, (x, y) => (x == 0 && y == 0) || (x == 9 && y == 9)));
        // Back to the menu, then reopening; the gallery, panels and painting must work in the
        // newly loaded scene.
        Harness.Run("click Canvas/MainPanel/PropParent/Button4");
        Harness.Run("call Canvas ChangGame.GameScene3");
        Harness.Run("frames 5");
        Assert.True(Active("Canvas/MainPanel"));
        Open(10);
        Assert.False(Active("Canvas/MainPanel"));
        Assert.True(Active("Canvas/ColorPanel"));
        Tap(10, 0, 0);
        Same(Red, Px(Base, 0, 0));
        Harness.NoErrors();
    }
}
