// The menu and the three small games (scenes 1 menu, 2 Jump, 3 Ladder, 5 FreeFall) and their prefabs under
// Prefabs/Jump, Prefabs/Ladder and Prefabs/FreeFall, built from only the objects, names, paths, tags, layers,
// components and colliders their scripts look up. Buttons carry a UIButton bound to the method the engine's
// button would call, so both "click <button path>" and "call <owner path> <Type.Method>" work.
// Ladder (2D, units of the cake layers): the player's pivot is at its feet, a cake's at its centre; cakes are
// 0.6 tall and stacked 0.624 apart, so a landed player (cake y + 0.3) stands on the cake's top, and a cake
// sliding in at the next layer meets a player who has not jumped. The canvas is scaled so that the camera's
// step (cakeHeight 55) and the goal line's step (560 for ten layers) match the layers.
// FreeFall (3D): a ring is 24 slots of 15 degrees, slot k at yaw -15k (as the chocolate is placed), radius 3..5,
// its top at the ring's height; the ball sits at z 4, so the slot under it is (ring yaw + tower yaw) / 15.
// The ball starts at FreeFallManager.Init's (0,-5,4), 2.5 above the first ring (-7.5), the camera 7.2 above it.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
    public static void Register()
    {
        EngineHost.RegisterScene(1, "Menu", BuildMenu);
        EngineHost.RegisterScene(2, "Jump", BuildJump);
        EngineHost.RegisterScene(3, "Ladder", BuildLadder);
        EngineHost.RegisterScene(5, "FreeFall", BuildFreeFall);
        for (int i = 2; i <= 4; i++)
        {
            EngineHost.RegisterPrefab("Prefabs/Jump/block" + i, () => Scenes.Box3(Scenes.Obj("block", null, typeof(MeshRenderer)), 0, 0, 0, 1.2f, 0.5f, 1.2f));
        }
        for (int i = 1; i <= 4; i++)
        {
            EngineHost.RegisterPrefab("Prefabs/Ladder/cake" + i, () => Box2(Sprite("cake", null), "Ground", 0, 0, 2.4f, 0.6f));
            int type = i;
            EngineHost.RegisterPrefab("Prefabs/FreeFall/circle_" + i, () => Ring(type));
        }
        EngineHost.RegisterPrefab("Prefabs/Ladder/rocket", () => Box2(Sprite("rocket", null), "Rocket", 0, 0, 1, 1));
        EngineHost.RegisterPrefab("Prefabs/FreeFall/chocolate", () => Chocolate("chocolate", 0.1f, 0.4f));
        EngineHost.RegisterPrefab("Prefabs/FreeFall/chocola_tall", () => Chocolate("chocola_tall", -0.6f, 1.5f));
        EngineHost.RegisterPrefab("Prefabs/FreeFall/upScoreText", () => Scenes.UI("upScoreText", null, 0, 0, typeof(Text)));
    }

    // A button under parent bound to the call its engine button makes.
    static GameObject Btn(string name, Transform parent, float x, float y, Action click)
    {
        GameObject go = Scenes.UI(name, parent, x, y, typeof(Image), typeof(UIButton));
        go.GetComponent<UIButton>().OnBindEventClick(g => click());
        return go;
    }

    static Text Label(string name, Transform parent, float x, float y, string text)
    {
        Text t = Scenes.UI(name, parent, x, y, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    static Transform Panel(string name, Transform parent, bool active)
    {
        GameObject go = Scenes.UI(name, parent, 0, 0);
        go.SetActive(active);
        return go.transform;
    }

    static GameObject Sprite(string name, Transform parent)
    {
        return Scenes.Obj(name, parent, typeof(SpriteRenderer));
    }

    static GameObject At(GameObject go, float x, float y, float z)
    {
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    // A 2D box collider (centre offset and size) and the object's tag.
    static GameObject Box2(GameObject go, string tag, float cx, float cy, float w, float h)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.offset = new Vector2(cx, cy);
        box.size = new Vector2(w, h);
        go.tag = tag;
        return go;
    }

    // Menu: ChangGame on the canvas; game buttons 1-4 start levels "1".."4" (scenes 2-5), continue reloads the menu.
    static void BuildMenu()
    {
        Transform canvas = Scenes.UI("Canvas", null, 0, 0, typeof(ChangGame)).transform;
        ChangGame menu = canvas.GetComponent<ChangGame>();
        menu.bgClick = Scenes.UI("bgClick", canvas, 0, 0, typeof(Image));
        Btn("GameButton1", canvas, 0, 300, menu.GameScene1);
        Btn("GameButton2", canvas, 0, 100, menu.GameScene2);
        Btn("GameButton3", canvas, 0, -100, menu.GameScene3);
        Btn("GameButton4", canvas, 0, -300, menu.GameScene4);
        Btn("ContinueButton", canvas, 0, -500, menu.ClickConButton);
    }

    static void BuildJump()
    {
        At(Scenes.Obj("Main Camera", null, typeof(Camera)), 0, 5, -20);
        Scenes.Obj("BlockFactory", null, typeof(BlockFactory));
    }

    static void BuildLadder()
    {
        Transform canvas = Scenes.UI("Canvas", null, 0, 0, typeof(Ladder_UI)).transform;
        canvas.localScale = Vector3.one * (0.624f / 55);
        Ladder_UI ui = canvas.GetComponent<Ladder_UI>();
        Transform cam = Scenes.UI("Main Camera", canvas, 0, -156, typeof(Camera)).transform;
        Camera camera = cam.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 6;
        Transform line = Scenes.UI("line", canvas, 0, 195).transform;
        Label("Text", line, 0, 0, "10");
        Scenes.UI("ESddl_effect2", canvas, 0, 195);

        Transform texts = Scenes.UI("TextPanel", cam, 0, 0).transform;
        Label("Score", texts, 0, 450, "0");
        Panel("ESddl_effect4", texts, false);
        Transform uiPanel = Scenes.UI("UIPanel", cam, 0, 0).transform;
        Transform start = Btn("StartButton", uiPanel, 0, -300, ui.StartButton).transform;
        Btn("ClothesButton", start, 250, -200, ui.clothesButton);
        Btn("PauseButton", uiPanel, 300, 550, ui.PauseButton).transform.localScale = Vector3.zero;
        Btn("BackButton", uiPanel, -300, 550, ui.cc);
        Label("myMaxScore", uiPanel, 0, 300, "0");
        Label("upScoreText", uiPanel, 0, 0, "").color = new Color(1, 1, 1, 0);
        foreach (string name in new[] { "AgainPanel", "PausePanel" })
        {
            Transform p = Panel(name, cam, false);
            if (name == "AgainPanel")
            {
                Label("MaxScore", p, 0, 200, "0");
                Label("MyScore", p, 0, 100, "0");
            }
            else Btn("ContinueButton", p, 0, 200, ui.ContinueButton);
            Btn("AgainButton", p, 0, 0, ui.AgainButton);
            Btn("MainButton", p, 0, -150, ui.showMainPanel);
            Btn("BackButton", p, 0, -300, ui.cc);
        }
        Transform cloth = Panel("ClothPanel", cam, false);
        Transform scroll = Scenes.UI("ScrollView", cloth, 0, 0, typeof(ScrollRectMe)).transform;
        Scenes.UI("LockButton", scroll, -200, 0, typeof(Image));
        Scenes.UI("UseButton", scroll, 200, 0, typeof(Image));
        Btn("CloseButton", cloth, 300, 500, ui.CloseClothesButton);

        // The player: child 0 its look (hidden on failing), child 1 the rocket effect.
        GameObject player = Box2(At(Sprite("Player", null), 0, -5, 80), "Untagged", 0, 0.5f, 0.6f, 1);
        player.AddComponent<Animator>();
        player.AddComponent<Rigidbody2D>().gravityScale = 5;
        Ladder_Player lp = player.AddComponent<Ladder_Player>();
        lp.p_idle = Resources.Load<Sprite>("Ladder/idle");
        lp.p_Jump = Resources.Load<Sprite>("Ladder/jump");
        lp.controoler = Resources.Load<RuntimeAnimatorController>("Ladder/Player");
        Sprite("Body", player.transform);
        Sprite("RocketEffect", player.transform).SetActive(false);
        Box2(At(Sprite("Table", null), 0, -5.5f, 0), "Table", 0, 0, 3, 1);
        Scenes.Obj("CakeParent", null);
        Transform bg = At(Scenes.Obj("BackGround", null), 0, -21.5f, 0).transform;
        for (int i = 1; i <= 5; i++) At(Sprite("bg" + i, bg), 0, 14.37f + 7.17f * (i - 1), 0);
        Transform combo = Scenes.Obj("comboArray", null).transform;
        for (int i = 0; i < 10; i++) Sprite("combo" + i, combo).SetActive(false);
        Scenes.Obj("comboEffest", null);
    }

    static void BuildFreeFall()
    {
        Transform canvas = Scenes.UI("UICanvas", null, 0, 0, typeof(FreeFallUI)).transform;
        FreeFallUI ui = canvas.GetComponent<FreeFallUI>();
        Btn("StartButton", Panel("MainPanel", canvas, true), 0, -300, ui.ClickStartButton);
        Transform result = Panel("ResultPanel", canvas, false);
        Label("Score", result, 0, 200, "0");
        Label("MaxScore", result, 0, 100, "0");
        Btn("RePlayButton", result, 0, -100, ui.ClickRePlayButton);
        Btn("MainButton", result, 0, -250, ui.MainPanel);
        Transform pause = Panel("PausePanel", canvas, false);
        Btn("ContinueButton", pause, 0, 150, ui.ClickContinueButton);
        Btn("AgainButton", pause, 0, 0, ui.ClickAgainButton);
        Btn("MainButton", pause, 0, -150, ui.ClickMainButton);
        Btn("PauseButton", canvas, 300, 580, ui.ClickPauseButton);
        Label("scoreText", Scenes.UI("ScorePanel", canvas, 0, 450).transform, 0, 0, "0");
        Scenes.UI("remind", canvas, 0, -400, typeof(Image));

        FreeFallManager manager = Scenes.Obj("FreeFallManager", null, typeof(FreeFallManager)).GetComponent<FreeFallManager>();
        manager.normal = Resources.Load<Material>("FreeFall/normal");
        manager.blue = Resources.Load<Material>("FreeFall/blue");

        GameObject ball = At(Scenes.Obj("Player", null, typeof(SphereCollider), typeof(Animator)), 0, -5, 4);
        ball.tag = "Player";
        ball.GetComponent<SphereCollider>().radius = 0.5f;
        Ball b = ball.AddComponent<Ball>();
        // Speeds are per frame: 0.45 up (Drop's jump check), a bounce about 4 high, at most 0.5 a frame down,
        // less than the probe box and ring together, so the ball never skips a ring.
        b.bounceSpeed = 0.45f;
        b.gravity = 1.5f;
        b.maxSpeed = 0.5f;
        Scenes.Obj("ball", ball.transform, typeof(MeshRenderer));
        GameObject cam = At(Scenes.Obj("Main Camera", null, typeof(Camera), typeof(BallCam)), 0, 2.222f, 21);
        cam.transform.localRotation = Quaternion.Euler(20, 180, 0);

        Scenes.Obj("CricleParent", null, typeof(InputLogic), typeof(CreatCircle));
        Scenes.Obj("DropParent", null);
        Scenes.Obj("pCylinder_02", null, typeof(MeshRenderer));
        Scenes.Obj("CrashEffect", null, typeof(ParticleSystem));
    }

    // A ring of type 1-4: one group per solid run of slots, named after the piece that flies off in
    // CreatCircle.drop; the slots outside the runs are the gaps. Chocolate goes only on the runs (cArr).
    static readonly int[][] s_Runs =
    {
        new[] { 8, 23, 16 },
        new[] { 5, 8, 7, 14, 23, 18 },
        new[] { 6, 11, 8, 18, 23, 20 },
        new[] { 5, 8, 6, 12, 15, 14, 21, 23, 22 },
    };

    static GameObject Ring(int type)
    {
        GameObject ring = Scenes.Obj("circle_" + type, null);
        int[] runs = s_Runs[type - 1];
        for (int r = 0; r < runs.Length; r += 3)
        {
            Transform group = Scenes.Obj("p" + runs[r + 2], ring.transform).transform;
            for (int k = runs[r]; k <= runs[r + 1]; k++) Slot(Scenes.Obj("s" + k, group, typeof(MeshRenderer)), k, -0.25f, 0.5f, "Ground");
        }
        return ring;
    }

    // Chocolate: placed at the ring's centre and turned to its slot by CreatCircle; its block sits on slot 0.
    static GameObject Chocolate(string name, float y, float h)
    {
        GameObject c = Scenes.Obj(name, null);
        c.layer = LayerMask.NameToLayer("Chocolate");
        Slot(Scenes.Obj("mesh", c.transform, typeof(MeshRenderer)), 0, y, h, "Chocolate");
        return c;
    }

    // One 15-degree slot k: a box at radius 3..5, centre height y, height h, on the given layer.
    static void Slot(GameObject go, int k, float y, float h, string layer)
    {
        Quaternion yaw = Quaternion.Euler(0, -15 * k, 0);
        go.transform.localRotation = yaw;
        go.transform.localPosition = yaw * new Vector3(0, y, 4);
        go.layer = LayerMask.NameToLayer(layer);
        Scenes.Box3(go, 0, 0, 0, 1.1f, h, 2);
    }
}
