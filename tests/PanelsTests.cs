// Jobs J11-J17 (borders, started pictures, my works, pay, settings, multi-part pictures, 3D models) and the
// rules under them, driven through the host program's commands as a player would.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class PanelsTests
{
    const string Gallery = "Canvas/MainPanel/PageParent/View1/Viewport/Content/";
    const string Swatch = "Canvas/ColorPanel/DragView/Viewport/Content/#";
    const string Props = "Canvas/ColorPanel/DragView/Viewport/Content/PropParent/";
    const string Select = "Canvas/SelectPanel/SelectBG/";
    const string Big = "Canvas/BigTexturePanel/View/Viewport/Content/";
    const string Switches = "Canvas/MainPanel/PageParent/View3/Viewport/Content/BtnParent/";

    // The billing stand-in answering paid, for the paid branch only.
    class PaidCaller : SystemCaller
    {
        public override bool Purchase() { return true; }
    }

    static string Run(string command) { return Harness.Run(command); }
    static bool On(string path) { return Harness.Find(path).activeSelf; }
    static Texture2D Tex(string path) { return (Texture2D)Harness.Get<RawImage>(path).texture; }
    static Texture2D Base { get { return Tex("Canvas/CreateParent/PixelImage"); } }
    static float PageX { get { return Harness.Find("Canvas/MainPanel/PageParent").transform.localPosition.x; } }

    // 10x10 art for each picture id: left half red, right half blue; the numbered start has the red cells
    // (0,0), (0,1), (1,1) and the blue cells (8,9), (9,9) grey; no number overlay.
    static void Art(params int[] ids)
    {
        var palette = new Dictionary<char, Color> { { 'r', Color.red }, { 'b', Color.blue }, { 'g', Color.gray }, { 't', Color.clear } };
        string[] final = Enumerable.Repeat("rrrrrbbbbb", 10).ToArray();
        string[] start = (string[])final.Clone();
        start[0] = "rrrrrbbbgg";
        start[8] = "ggrrrbbbbb";
        start[9] = "grrrrbbbbb";
        foreach (int id in ids)
        {
            Harness.Art("2D/Textures/" + (id + 1), final, palette);
            Harness.Art("2D/Textures/" + (id + 2), start, palette);
            Harness.Art("2D/Textures2/" + (id + 3), Enumerable.Repeat("tttttttttt", 10).ToArray(), palette);
        }
    }

    // A plain image of the given width (one row), e.g. a border or a multi-part picture's assembled view.
    static void Plain(string path, int width)
    {
        Harness.Art(path, new[] { new string('r', width) }, new Dictionary<char, Color> { { 'r', Color.red } });
    }

    // Menu -> colouring app -> gallery, with art for the given pictures.
    static void Boot(params int[] pictures)
    {
        Harness.Start(1);
        Art(pictures);
        Run("call Canvas ChangGame.GameScene3");
        Run("frames 5");
    }

    static void Open(int id) { Run("click " + Gallery + id + "/Image"); }

    static void Return()
    {
        Run("click Canvas/ColorPanel/ReturnBtn");
        Run("frames 5");
    }

    // A tap on cell (x, y) of a 10-wide picture at zoom 1; it is painted in the frame after the finger lifts.
    static void Cell(int x, int y) { Tap(36 + 72 * x, 316 + 72 * y); }

    static void Tap(int x, int y)
    {
        Run("down 0 " + x + " " + y);
        Run("up 0");
        Run("frames 1");
    }

    // Paints every grey cell its right colour: red (swatch 1, chosen at the start), then blue (swatch 2).
    static void Paint()
    {
        Cell(0, 0); Cell(0, 1); Cell(1, 1);
        Run("click " + Swatch + "3");
        Cell(8, 9); Cell(9, 9);
    }

    // The multi-part picture 10020 (parts 600 and 610) opened in its panel, as the gallery would.
    static void OpenMultiPart(List<int> payList)
    {
        BigTexturePanel panel = (BigTexturePanel)UIManage.Instance.GetPanel("BigTexturePanel");
        panel.SetAryItem(JsonLoad.Instance.pDicBigTexData["10020"], payList);
        panel.Show();
        Run("frames 1");
    }

    // A tap on a cube of the 3D model where the 3D camera shows its centre.
    static void TapCube(string name)
    {
        Camera camera = GameObject.Find("3DCamera").GetComponent<Camera>();
        Vector3 p = camera.WorldToScreenPoint(Harness.Find("5010/" + name).transform.position);
        Tap(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y));
    }

    // J11 (2D): the finish button offers Yes, which opens the border screen.
    [Fact]
    public void J11_FinishedPictureGetsABorderSavedAndShownOnItsThumbnail()
    {
        Harness.Start(1);
        Plain("2D/Textures3/17", 10);
        Art(10);
        Run("call Canvas ChangGame.GameScene3");
        Run("frames 5");
        Open(10);
        Paint();
        Assert.True(On("Canvas/ColorPanel/FinishIma"));
        Assert.False(On("Canvas/ColorPanel/YesBtn"));
        Run("click Canvas/ColorPanel/FinishIma/finishBtn");
        Assert.True(On("Canvas/ColorPanel/YesBtn"));
        Run("click Canvas/ColorPanel/YesBtn");
        Assert.False(On("Canvas/ColorPanel"));
        Assert.True(On("Canvas/StrainerPanel"));
        Assert.Equal(10, Tex("Canvas/StrainerPanel/Viewport/ImageParent/Image").width);

        // Border 3 from the strip (its item is child 4: child 0 is the template, then borders 0-6).
        Run("click Canvas/StrainerPanel/DragView/DragView/Viewport/Content/#4");
        Run("frames 1");
        Assert.True(On("Canvas/StrainerPanel/Viewport/ImageParent/ImageFlower"));
        Assert.Equal(10, Tex("Canvas/StrainerPanel/Viewport/ImageParent/ImageFlower").width);
        Assert.Equal(3, Saved().GetFilterData("10"));

        Transform framed = Harness.Find("Canvas/StrainerPanel/Viewport/ImageParent").transform;
        Run("key P 10");
        Assert.Equal(1.5f, framed.localScale.x, 2);
        Run("down 0 360 640");
        Run("move 0 510 640 30");
        Assert.InRange(framed.localPosition.x, 75, 110);
        Run("move 0 810 640 30");
        Run("up 0");
        Assert.Equal(265f * 0.5f, framed.localPosition.x, 1);

        Run("click Canvas/StrainerPanel/ShareBtn");
        Assert.Equal(1, Lines("分享"));
        Run("click Canvas/StrainerPanel/BackBtn");
        Assert.False(On("Canvas/StrainerPanel"));
        Assert.True(On("Canvas/ColorPanel"));

        Return();
        Assert.True(On(Gallery + "10/Image/ImageFlower"));
        Assert.Equal(10, Tex(Gallery + "10/Image/ImageFlower").width);
        Harness.NoErrors();
    }

    // J12 (2D): Restart clears the finished mark the picture was recorded under.
    [Fact]
    public void J12_StartedPictureOffersContinueRestartOrCancel()
    {
        Boot(10);
        Open(10);
        Paint();
        Return();
        Assert.True(On(Gallery + "10/ImageFinish"));

        Open(10);
        Assert.True(On("Canvas/SelectPanel"));
        Assert.Equal("重新开始", Harness.Get<Text>(Select + "Btn2/Text").text);
        Run("click " + Select + "Btn3");
        Assert.False(On("Canvas/SelectPanel"));
        Assert.False(On("Canvas/ColorPanel"));

        Open(10);
        Run("click " + Select + "Btn1");
        Assert.True(On("Canvas/ColorPanel"));
        Assert.Equal(Color.red, Base.GetPixel(0, 0));
        Return();

        Open(10);
        Run("click " + Select + "Btn2");
        Assert.True(On("Canvas/ColorPanel"));
        Assert.Equal(Color.gray.r, Base.GetPixel(0, 0).r, 2);
        Assert.DoesNotContain("10", Saved().lstFinishName);
        Return();
        Assert.False(On(Gallery + "10/ImageFinish"));
        Harness.NoErrors();
    }

    [Fact]
    public void J13_MyWorksListsTheStartedPictureAndGoesOnWithIt()
    {
        Boot(10);
        Open(10);
        Cell(9, 9);
        Return();
        Run("click Canvas/MainPanel/PropParent/Button2");
        Run("frames 30");
        Assert.Equal(-720f, PageX, 0);

        Run("click Canvas/MainPanel/PageParent/View2/Viewport/Content/ImageBG/Image");
        Assert.True(On("Canvas/SelectPanel"));
        Run("click " + Select + "Btn1");
        Assert.True(On("Canvas/ColorPanel"));
        Color wrong = Base.GetPixel(9, 9);
        Assert.Equal(1f, wrong.r, 2);
        Assert.Equal(0.3f, wrong.a, 2);
        Harness.NoErrors();
    }

    // J14: unpaid keeps every lock; paid unlocks the gallery and the multi-part parts and saves.
    [Fact]
    public void J14_PayAsksTheBillingAndOnlyAPaidAnswerUnlocks()
    {
        Boot();
        Assert.True(On(Gallery + "130/ImageDiamond"));
        Assert.False(On(Gallery + "10/ImageDiamond"));
        Open(130);
        Assert.True(On("Canvas/PayPanel"));
        Run("click Canvas/PayPanel/SureBtn");
        Assert.Equal(1, Lines("Purchase: unpaid"));
        Assert.True(On("Canvas/PayPanel"));
        Assert.True(On(Gallery + "130/ImageDiamond"));
        Assert.Equal(0, Saved().pPayFinish);
        Run("click Canvas/PayPanel/BackBtn");
        Assert.False(On("Canvas/PayPanel"));

        OpenMultiPart(new List<int> { 600 });
        Assert.True(On(Big + "600/ImageDiamond"));
        Assert.False(On(Big + "610/ImageDiamond"));
        Run("click " + Big + "600");
        Assert.True(On("Canvas/PayPanel"));
        Assert.False(On("Canvas/ColorPanel"));

        SystemCaller.Instance = new PaidCaller();
        Run("click Canvas/PayPanel/SureBtn");
        Assert.False(On("Canvas/PayPanel"));
        Assert.False(On(Gallery + "130/ImageDiamond"));
        Assert.False(On(Big + "600/ImageDiamond"));
        Assert.Equal(1, Saved().pPayFinish);
        Run("click " + Big + "600");
        Assert.False(On("Canvas/PayPanel"));
        Assert.True(On("Canvas/ColorPanel"));
        Harness.NoErrors();
    }

    [Fact]
    public void J15_SettingsFlipSlideSaveShowAtNextStartAndSoundOffSilences()
    {
        Boot();
        Run("click Canvas/MainPanel/PropParent/Button3");
        Run("frames 30");
        Assert.Equal(-1440f, PageX, 0);
        string[] names = { "Btn", "Btn1", "Btn2", "Btn3", "Btn4" };
        foreach (string name in names) Run("click " + Switches + name);
        Run("click " + Switches + "Btn");
        Run("frames 60");
        Assert.Equal(30f, Harness.Find(Switches + "Btn/BG/Btn").transform.localPosition.x, 0);
        Assert.Equal(-30f, Harness.Find(Switches + "Btn2/BG/Btn").transform.localPosition.x, 0);
        PlayerData saved = Saved();
        Assert.Equal(new[] { 1, 0, 0, 0, 0 }, new[] { saved.pFillingVibrate, saved.pErrorVibrate, saved.pSound, saved.pHighlight, saved.pZoom });

        // The next start shows the saved state at once.
        Run("load EmptyScene");
        Run("frames 5");
        foreach (string name in names)
            Assert.Equal(name == "Btn" ? 30f : -30f, Harness.Find(Switches + name + "/BG/Btn").transform.localPosition.x);

        Run("click Canvas/MainPanel/PropParent/Button4");
        Run("call Canvas ChangGame.GameScene4");
        Run("frames 1");
        Run("click UICanvas/MainPanel/StartButton");
        Assert.False(On("UICanvas/MainPanel"));
        Assert.DoesNotContain("sound:", Harness.Output);
        Harness.NoErrors();
    }

    // J16: Return goes back to the multi-part panel, which shows the part's progress; with every part
    // finished the assembled picture turns finished; opened again after Back it shows one assembled copy.
    [Fact]
    public void J16_MultiPartPictureOpensPartsShowsTheirProgressAndFinishes()
    {
        Harness.Start(6);
        Art(600, 610);
        Plain("2D/TexturesBig/10021", 6);
        Plain("2D/TexturesBig/10022", 5);
        // The gallery lists the multi-part picture (its list names none of the shipped ones).
        typeof(MainPanel).GetField("m_iAryItem2D", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(Harness.Get<MainPanel>("Canvas/MainPanel"), new[] { 10020 });
        Run("frames 5");
        Assert.Equal(5, Tex(Gallery + "10020/Image").width);
        Run("click " + Gallery + "10020/Image");
        Run("frames 1");
        Vector3 left = Harness.Find(Big + "600").transform.localPosition, right = Harness.Find(Big + "610").transform.localPosition;
        Assert.True(left.x < right.x && left.y == right.y);
        Assert.False(On(Big + "600/ImageFinish"));
        Assert.False(On(Big + "600/ImageDiamond"));
        Assert.Equal(5, Tex("Canvas/BigTexturePanel/ImageBGParent/10020").width);

        Run("click " + Big + "600");
        Assert.True(On("Canvas/ColorPanel"));
        Assert.False(On("Canvas/BigTexturePanel"));
        Paint();
        Run("click Canvas/ColorPanel/ReturnBtn");
        Assert.True(On("Canvas/BigTexturePanel"));
        Assert.False(On("Canvas/ColorPanel"));
        Assert.True(On(Big + "600/ImageFinish"));
        Assert.Equal(Color.red, Tex(Big + "600/Image").GetPixel(0, 0));
        Assert.Equal(5, Tex("Canvas/BigTexturePanel/ImageBGParent/10020").width);

        Run("click " + Big + "610");
        Paint();
        Run("click Canvas/ColorPanel/ReturnBtn");
        Assert.True(On(Big + "610/ImageFinish"));
        Assert.Equal(6, Tex("Canvas/BigTexturePanel/ImageBGParent/10020").width);
        Run("click Canvas/BigTexturePanel/BackBtn");
        Assert.True(On(Gallery + "10020/ImageFinish"));
        Assert.Equal(6, Tex(Gallery + "10020/Image").width);
        Transform works = Harness.Find("Canvas/MainPanel/PageParent/View2/Viewport/Content").transform;
        Assert.Equal(2, Enumerable.Range(0, works.childCount).Count(i => works.GetChild(i).name == "ImageBG"));
        // Opened again, the assembled view holds the picture and its two parts once.
        Run("click " + Gallery + "10020/Image");
        Run("frames 1");
        Assert.Equal(3, Harness.Find("Canvas/BigTexturePanel/ImageBGParent").transform.childCount);
        Harness.NoErrors();
    }

    // J17 (3D): the finish button offers Yes, which opens the share panel; a new press on the block last
    // pressed paints it.
    [Fact]
    public void J17_ModelColoursRotatesZoomsFloodsSavesAndShares()
    {
        Boot();
        ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Hide();
        PixelManage.Instance.Create3D(5010, true);
        Run("frames 1");
        Assert.True(On("5010/2/Num"));
        // A tap in the preselected red leaves the blue cube as it is; the next press in blue paints it.
        TapCube("2");
        Assert.True(On("5010/2/Num"));
        Run("click " + Swatch + "3");
        TapCube("2");
        Assert.False(On("5010/2/Num"));
        Return();
        Assert.Equal("0|0|1|1", Saved().GetSave3DData("5010").lstModel3DDataItem[2].nowColor);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "3D/Textures3D/5010.jpg")));
        Assert.Equal(512, Tex("Canvas/MainPanel/PageParent/View2/Viewport/Content/ImageBG/Image").width);

        ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Hide();
        PixelManage.Instance.Create3D(5010, false);
        Run("frames 1");
        Assert.False(On("5010/2/Num"));
        Transform model = Harness.Find("5010").transform;
        Quaternion start = Quaternion.Euler(340, 45, 340);
        Run("down 0 360 900");
        Run("move 0 460 900 10");
        Run("up 0");
        Assert.True(model.rotation != start);
        Run("key H 1");
        Run("frames 120");
        Assert.True(model.rotation == start);
        Run("key P 10");
        Assert.Equal(1.5f, model.localScale.x, 2);
        Run("key O 20");
        Assert.Equal(1f, model.localScale.x, 2);

        Run("click " + Props + "FillingColorBut");
        TapCube("1");
        Assert.False(On("5010/0/Num"));
        Assert.False(On("5010/1/Num"));
        Assert.False(On("Canvas/ColorPanel/FinishIma"));
        Run("click " + Swatch + "4");
        TapCube("3");
        Assert.True(On("Canvas/ColorPanel/FinishIma"));
        Run("click Canvas/ColorPanel/FinishIma/finishBtn");
        Run("click Canvas/ColorPanel/YesBtn");
        Assert.False(On("Canvas/ColorPanel"));
        Assert.True(On("Canvas/SharePanel"));
        Harness.NoErrors();
    }

    // A model without its optional snapshot size loads, and on a locale that writes
    // decimals with a comma its colour 0.5 is painted, saved as "0.5" and restored finished.
    [Fact]
    public void J17_ModelWithoutSnapshotSizeLoadsAndKeepsDecimalColoursOnACommaLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Harness.Start(1);
            string json = Path.Combine(ResourcesDir, "Json/Model3DColorData.json");
            File.WriteAllText(json, File.ReadAllText(json).Replace("\"orthographicSize\":\"3\",", "").Replace("0|0|1|1", "0|0|0.5|1"));
            Run("call Canvas ChangGame.GameScene3");
            Run("frames 5");
            ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Hide();
            PixelManage.Instance.Create3D(5010, true);
            Run("frames 1");
            Run("click " + Swatch + "3");
            TapCube("2");
            Return();
            Assert.Equal("0|0|0.5|1", Saved().GetSave3DData("5010").lstModel3DDataItem[2].nowColor);
            ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Hide();
            PixelManage.Instance.Create3D(5010, false);
            Run("frames 1");
            Assert.False(On("5010/2/Num"));
            Harness.NoErrors();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    // The range power-up reaches column 0 and row 0 (from (1,1) left to (0,1), then down to (0,0)).
    [Fact]
    public void RangeFillReachesTheLeftColumnAndBottomRow()
    {
        Boot(10);
        Open(10);
        Assert.NotEqual(Color.red, Base.GetPixel(0, 0));
        Run("click " + Props + "FillingColorBut");
        Cell(1, 1);
        Assert.Equal(Color.red, Base.GetPixel(0, 1));
        Assert.Equal(Color.red, Base.GetPixel(0, 0));
        Harness.NoErrors();
    }

    // A bomb whose fill runs out after colouring the last cells finishes the picture.
    [Fact]
    public void BombColouringTheLastCellsFinishesThePicture()
    {
        Boot(10);
        Open(10);
        Run("click " + Swatch + "3");
        Cell(8, 9); Cell(9, 9);
        Run("click " + Props + "BombColorBut");
        Cell(1, 1);
        Assert.Equal(Color.red, Base.GetPixel(0, 0));
        Assert.True(On("Canvas/ColorPanel/FinishIma"));
        Assert.Contains("10", Saved().lstFinishName);
        Harness.NoErrors();
    }

    // A wrong colour vibrates while error vibration is on, and not once it is switched off.
    [Fact]
    public void WrongColourVibratesOnlyWithErrorVibrationOn()
    {
        Boot(10);
        Open(10);
        Cell(9, 9);
        Assert.Equal(1, Lines("vibrate"));
        Return();
        Run("click Canvas/MainPanel/PropParent/Button3");
        Run("click " + Switches + "Btn1");
        Run("click Canvas/MainPanel/PropParent/Button1");
        Open(10);
        Run("click " + Select + "Btn1");
        Cell(8, 9);
        Assert.Equal(1, Lines("vibrate"));
        Assert.Equal(1f, Base.GetPixel(8, 9).r, 2);
        Harness.NoErrors();
    }
}
