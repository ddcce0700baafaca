// The colouring app's scenes ("EmptyScene" 4, "MainScene2" 6) and prefabs, built from only the objects,
// names, paths, tags, components, cameras and colliders its scripts look up.
// Layout: the orthographic UICamera (size 3.2) shows the 720x1280 screen; the Canvas, scaled 0.005 as a
// camera-space canvas is, keeps one canvas unit to a pixel, canvas (0,0) at the screen centre (360,640).
// The picture (Canvas/CreateParent, 720x720) fills screen x 0..720, y 280..1000: at zoom 1, cell (x,y) of
// an N-cell-wide picture (row 0 at the bottom) is at screen point ((x+0.5)*720/N, 280+(y+0.5)*720/N).
// Swatches: two rows at screen y 210 and 66 (one row at 66 for five colours or fewer), the k-th of a row at
// x 72+144k; the strip's collider (tag "ColorDrag") spans screen y -6..282. Swatch n (from 1) is child n+1
// of Canvas/ColorPanel/DragView/Viewport/Content.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class ColouringScenes
{
    static readonly Type RI = typeof(RawImage), TX = typeof(Text), BT = typeof(UIButton);

    public static void Register()
    {
        EngineHost.RegisterScene(4, "EmptyScene", () => Scenes.Obj("EmptyScene", null, typeof(EmptyScene)));
        EngineHost.RegisterScene(6, "MainScene2", BuildMain);
        EngineHost.RegisterPrefab("InputFingerEvent", () => Scenes.Obj("InputFingerEvent", null,
            typeof(FingerDownDetector), typeof(FingerUpDetector), typeof(DragRecognizer), typeof(InputFingerEvent)));
        // A picture layer: PixelFillingColor adds its RawImage, and the base layer's collider.
        EngineHost.RegisterPrefab("2D/PixelImage", () => Tag(Scenes.UI("PixelImage", null, 0, 0), "Pixel"));
        EngineHost.RegisterPrefab("3D/Grid", () =>
        {
            GameObject g = Tag(Scenes.Obj("Grid", null, typeof(MeshRenderer), typeof(BoxCollider)), "Pixel");
            Scenes.Obj("Num", g.transform, typeof(MeshRenderer));
            Scenes.Obj("Frame", g.transform, typeof(MeshRenderer));
            return g;
        });
        EngineHost.RegisterPrefab("3D/3DCamera", () => Scenes.Obj("3DCamera", null, typeof(Camera)));
        EngineHost.RegisterPrefab("3D/PhotographCamera", () => Scenes.Obj("PhotographCamera", null, typeof(Camera)));
    }

    static GameObject Tag(GameObject go, string tag)
    {
        go.tag = tag;
        return go;
    }

    // A flat box collider (centre and size in the object's units) and its tag.
    static GameObject Box(GameObject go, string tag, float cx, float cy, float w, float h)
    {
        return Tag(Scenes.Box3(go, cx, cy, 0, w, h, 0), tag);
    }

    static Transform UI(string name, Transform parent, float x, float y, params Type[] comps)
    {
        return Scenes.UI(name, parent, x, y, comps).transform;
    }

    // A scroll view: view/Viewport/Content; returns Content.
    static Transform View(string name, Transform parent, float x, Type comp = null)
    {
        return UI("Content", UI("Viewport", UI(name, parent, x, 0, comp), 0, 0), 0, 0);
    }

    // A gallery or part entry template: frame with finished mark, diamond and the picture.
    static void Entry(Transform content, bool flower)
    {
        Transform item = UI("Image", content, 0, 0, RI);
        UI("ImageFinish", item, 0, 0, RI);
        UI("ImageDiamond", item, 0, 0, RI);
        if (flower) UI("ImageFlower", item, 0, 0, RI);
        UI("Image", item, 0, 0, RI);
    }

    static void BuildMain()
    {
        GameObject cam = Scenes.Obj("UICamera", null, typeof(Camera));
        cam.transform.position = new Vector3(0, 0, -100);
        Camera camera = cam.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 3.2f;
        Transform canvas = UI("Canvas", cam.transform, 0, 0);
        canvas.localPosition = new Vector3(0, 0, 100);
        canvas.localScale = new Vector3(0.005f, 0.005f, 0.005f);
        UI("BG", canvas, 0, 0, RI);
        UI("CreateParent", canvas, 0, 0);
        UI("ColorPanelBG", canvas, 0, 0, RI);
        UI("Image", UI("LoadingPanel", canvas, 0, 0, typeof(LoadingPanel), RI), 0, 0, RI);

        Transform main = UI("MainPanel", canvas, 0, 0, typeof(MainPanel));
        Transform pages = UI("PageParent", main, 0, 0);
        Entry(View("View1", pages, 0), true);
        View("View2", pages, 720);
        Transform setting = UI("BtnParent", View("View3", pages, 1440, typeof(SettingPanel)), 0, 0);
        for (int i = 0; i < 6; i++)
        {
            Transform b = UI(i == 0 ? "Btn" : "Btn" + i, setting, 0, 400 - 120 * i, BT, i < 5 ? typeof(SettingBtn) : null);
            if (i == 5) continue;
            Transform bg = UI("BG", b, 0, 0, typeof(Image));
            UI("FillGreen", bg, 0, 0, typeof(Image));
            UI("Btn", bg, 0, 0, typeof(Image));
        }
        Transform tabs = UI("PropParent", main, 0, -640);
        for (int i = 1; i <= 4; i++)
        {
            Transform b = UI("Button" + i, tabs, 0, 80);
            UI("1", b, 0, 0, RI);
            UI("2", b, 0, 0, RI);
        }

        Transform cp = UI("ColorPanel", canvas, 0, 0, typeof(ColorPanel));
        Transform drag = UI("DragView", cp, 0, -430, typeof(ColorDrag));
        Transform strip = UI("Content", UI("Viewport", drag, 72, 0), -720, 0);
        Box(strip.gameObject, "ColorDrag", 1800, -72, 4800, 288);
        Transform swatch = UI("ColorItem", strip, 0, 0, typeof(Image), typeof(ColorItem));
        UI("Text", swatch, 0, 0, TX);
        UI("frame", swatch, 0, 0, RI).gameObject.SetActive(false);
        UI("Finish", swatch, 0, 0, RI);
        Transform props = UI("PropParent", strip, -72, -72);
        UI("Text", UI("FillingColorBut", props, -144, 0, RI), 0, 0, TX);
        UI("Text", UI("BombColorBut", props, 144, 0, RI), 0, 0, TX);
        UI("DragViewBG", drag, 0, -72, RI).GetComponent<RectTransform>().sizeDelta = new Vector2(720, 316);
        UI("ReturnBtn", cp, -300, 580, RI);
        UI("YesBtn", cp, 300, 580, RI);
        Transform zoom = UI("ZoomImage", cp, 0, 0, RI);
        UI("Parent", UI("Mask", zoom, 0, 0, RI), 0, 0);
        zoom.gameObject.SetActive(false);
        Transform finish = UI("FinishIma", cp, 0, 0, RI);
        UI("Image3", finish, 0, 200, RI);
        UI("Image4", finish, 0, 0, RI);
        UI("finishBtn", finish, 0, -200, RI);
        finish.gameObject.SetActive(false);

        Transform select = UI("SelectPanel", canvas, 0, 0, typeof(SelectPanel));
        Transform choices = UI("SelectBG", select, 0, -300);
        for (int i = 1; i <= 3; i++) UI("Text", UI("Btn" + i, choices, 0, 120 - 120 * i, RI), 0, 0, TX);
        UI("Image", UI("ImageBG", select, 0, 200, RI), 0, 0, RI);

        Transform strainer = UI("StrainerPanel", canvas, 0, 0, typeof(StrainerPanel));
        UI("ShareBtn", strainer, 300, 580, BT, RI);
        UI("BackBtn", strainer, -300, 580, BT, RI);
        Transform framed = UI("ImageParent", UI("Viewport", strainer, 0, 0), 0, 0);
        Box(UI("Image", framed, 0, 0, RI).gameObject, "Pixel", 0, 0, 530, 530);
        UI("ImageFlower", framed, 0, 0, RI);
        Transform borders = UI("DragView", UI("DragView", strainer, 0, -500), 0, 0, typeof(ColorDrag));
        borders.GetComponent<ColorDrag>().m_fWidth = 120;
        Transform borderStrip = UI("Content", UI("Viewport", borders, 0, 0), 0, 0);
        Box(borderStrip.gameObject, "ColorDrag", 360, 0, 2400, 150);
        UI("Item", borderStrip, 0, 0, RI, typeof(StrainerDragItem));

        UI("SharePanel", canvas, 0, 0, typeof(SharePanel));

        Transform big = UI("BigTexturePanel", canvas, 0, 0, typeof(BigTexturePanel));
        UI("BackBtn", big, -300, 580, RI);
        Entry(View("View", big, 0), false);
        UI("ImageBGParent", big, 0, 200, BT);

        Transform pay = UI("PayPanel", canvas, 0, 0, typeof(PayPanel));
        UI("SureBtn", pay, 0, 0, RI);
        UI("BackBtn", pay, 0, -200, RI);

        // Panels wait hidden until the loading panel has initialised them (their Update needs Init).
        foreach (Transform p in new[] { main, cp, select, strainer, canvas.Find("SharePanel"), big, pay }) p.gameObject.SetActive(false);

        Transform effect = Scenes.Obj("clickEffest", null).transform;
        Scenes.Obj("particle", effect, typeof(MeshRenderer));
    }
}
