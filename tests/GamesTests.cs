// The menu, FreeFall, Ladder, Jump and the two helpers (jobs J1, J18-J22) played through the host program,
// and the rules those games rest on: Ladder's and FreeFall's scoring, chocolate, best scores, the clothes list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class GamesTests
{
    // .NET reads the proxy setting once, at the first web request of the process: point it at a loopback
    // port before anything can make one (J21 serves that port; nothing reaches the network).
    static readonly int s_ProxyPort;
    static GamesTests()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        s_ProxyPort = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + s_ProxyPort);
    }

    // A new run of the program on the same persistent folder (saved best scores stay, nothing else).
    static void Restart(int scene)
    {
        EngineHost.Reset();
        ObjectPool.GetInstance().Init();
        Scenes.RegisterAll();
        EngineHost.LoadScene(scene);
    }

    [Fact]
    public void J1_MenuStartsEachGameAndContinueReloadsIt()
    {
        Harness.Start(1);
        for (int n = 1; n <= 4; n++)
        {
            Harness.Run("load 1");
            Harness.Run("click Canvas/GameButton" + n);
            Assert.Equal(n + 1, Application.loadedLevel);
            Assert.Equal(1, Lines("StartLevel " + n));
        }
        Harness.Run("load 1");
        GameObject menu = Harness.Find("Canvas");
        Harness.Run("click Canvas/ContinueButton");
        Assert.True(menu == null, "the menu is loaded afresh");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Active("Canvas/GameButton1"));
        Harness.NoErrors();
    }

    // ---- FreeFall (scene 5). A drag turns the tower half a degree a pixel, the other way: this one brings
    // the given world yaw under the ball.
    static void Turn(float yaw)
    {
        Harness.Run("down 0 360 600");
        Harness.Run("move 0 " + (360 + Mathf.RoundToInt(2 * (Mathf.Repeat(yaw + 180, 360) - 180))) + " 600 1");
        Harness.Run("up 0");
    }

    static float Yaw(Vector3 p) { return Mathf.Atan2(p.x, p.z) * Mathf.Rad2Deg; }

    static float SlotYaw(GameObject ring, int slot) { return Yaw(ring.transform.TransformPoint(Quaternion.Euler(0, -15 * slot, 0) * new Vector3(0, 0, 4))); }

    static List<GameObject> Rings()
    {
        CreatCircle c = GameObject.Find("CricleParent").GetComponent<CreatCircle>();
        return (List<GameObject>)typeof(CreatCircle).GetField("circleArr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
    }

    static Transform Chocolate(GameObject ring)
    {
        return ring.transform.Cast<Transform>().FirstOrDefault(t => t.name == "chocolate" && t.gameObject.activeSelf);
    }

    static Ball FBall { get { return GameObject.Find("Player").GetComponent<Ball>(); } }

    // Turns slot 2 of the ring under the ball (a gap in every ring type) and lets the ball fall past it.
    static void Pass()
    {
        Turn(SlotYaw(Rings()[0], 2));
        int score = FreeFallManager.Instance.m_score;
        for (int i = 0; i < 60 && FreeFallManager.Instance.m_score == score; i++) EngineHost.Step();
        Assert.NotEqual(score, FreeFallManager.Instance.m_score);
    }

    // Turns the given yaw under the ball and runs until it bounces (combo back to 0) or dies.
    static void Land(float yaw)
    {
        Turn(yaw);
        for (int i = 0; i < 60 && FBall.combo_Num > 0 && !FreeFallManager.Instance.isDie; i++) EngineHost.Step();
    }

    // Lands on plain ground: slot 8 or 22 (solid in every ring type), whichever is farther from chocolate.
    static void LandOnGround()
    {
        GameObject ring = Rings()[0];
        Transform c = Chocolate(ring);
        float choc = c == null ? 0 : Yaw(c.GetChild(0).position);
        float a = SlotYaw(ring, 8), b = SlotYaw(ring, 22);
        Land(Mathf.Abs(Mathf.Repeat(a - choc, 360) - 180) < Mathf.Abs(Mathf.Repeat(b - choc, 360) - 180) ? a : b);
    }

    [Fact]
    public void J18_FreeFallStartsTurnsScoresPausesAndGoesBackToTheMenu()
    {
        Harness.Start(5, ad: "0001");
        Transform ball = Harness.Find("Player").transform;
        float low = 0;
        for (int i = 0; i < 60; i++)
        {
            EngineHost.Step();
            low = Mathf.Min(low, ball.position.y);
        }
        Assert.InRange(low, -7.5f, -6f);
        Harness.Run("click UICanvas/MainPanel/StartButton");
        Assert.False(Active("UICanvas/MainPanel"));

        GameObject first = Rings()[0];
        Assert.False(Mathf.Abs(SlotYaw(first, 2)) < 1);
        Turn(SlotYaw(first, 2));
        Assert.InRange(SlotYaw(first, 2), -1, 1);
        for (int i = 0; i < 40 && FreeFallManager.Instance.m_score == 0; i++) EngineHost.Step();
        Assert.Equal(1, FreeFallManager.Instance.m_score);
        Assert.Equal("1", Text("UICanvas/ScorePanel/scoreText"));
        Assert.Equal("+1", Text("UICanvas/ScorePanel/upScoreText"));
        Assert.Equal("DropParent", first.transform.parent.name);

        Harness.Run("click UICanvas/PauseButton");
        Assert.True(Active("UICanvas/PausePanel"));
        float y = ball.position.y;
        Harness.Run("frames 10");
        Assert.Equal(y, ball.position.y);
        Harness.Run("click UICanvas/PausePanel/ContinueButton");
        Harness.Run("frames 5");
        Assert.NotEqual(y, ball.position.y);
        Harness.Run("click UICanvas/PauseButton");
        Harness.Run("click UICanvas/PausePanel/AgainButton");
        Harness.Run("frames 30");
        Assert.Equal(0, FreeFallManager.Instance.m_score);
        Assert.Equal(10, Rings().Count);
        Assert.False(Active("UICanvas/PausePanel"));

        Harness.Run("click UICanvas/PauseButton");
        Harness.Run("click UICanvas/PausePanel/MainButton");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(3, Lines("ad 2"));
        Assert.Equal(1, Lines("ad 1"));
        Assert.Equal(1, Lines("FinishLevel 4"));
        Harness.NoErrors();
    }

    // Rings fallen past in a row score 1, 2, 3...; landing on chocolate with a combo of 3 breaks the ring,
    // below 3 it kills: the result panel shows score and best, which a replay and a restart keep.
    [Theory]
    [InlineData(3)]
    [InlineData(2)]
    public void FreeFall_ComboScoresAndBreaksChocolateFromThree(int combo)
    {
        Harness.Start(5);
        Harness.Run("frames 3");
        Harness.Run("click UICanvas/MainPanel/StartButton");
        for (int i = 0; i < 40 && Chocolate(Rings()[combo]) == null; i++)
        {
            Pass();
            LandOnGround();
            Assert.Equal(0, FBall.combo_Num);
        }
        GameObject target = Rings()[combo];
        int before = FreeFallManager.Instance.m_score;
        for (int i = 1; i <= combo; i++)
        {
            Pass();
            Assert.Equal(before + i * (i + 1) / 2, FreeFallManager.Instance.m_score);
        }
        Land(Yaw(Chocolate(target).GetChild(0).position));
        int score = FreeFallManager.Instance.m_score;
        Assert.Equal(combo < 3, FreeFallManager.Instance.isDie);
        Assert.Equal(combo < 3 ? "CricleParent" : "DropParent", target.transform.parent.name);
        Harness.NoErrors();
        if (combo >= 3) return;
        Harness.Run("frames 90");
        Assert.True(Active("UICanvas/ResultPanel"));
        Assert.Equal(score.ToString(), Text("UICanvas/ResultPanel/Score"));
        Assert.Equal(score.ToString(), Text("UICanvas/ResultPanel/MaxScore"));
        Assert.Equal(score, PlayerPrefs.GetInt("Fall_Max_score"));

        Harness.Run("click UICanvas/ResultPanel/RePlayButton");
        Harness.Run("frames 30");
        Assert.False(FreeFallManager.Instance.isDie);
        Assert.Equal(0, FreeFallManager.Instance.m_score);
        Assert.Equal(10, Rings().Count);
        Assert.Equal(score, FreeFallManager.Instance.max_score);
        Harness.NoErrors();

        Restart(5);
        Harness.Run("frames 3");
        Assert.Equal(score, FreeFallManager.Instance.max_score);
        Harness.NoErrors();
    }

    // ---- Ladder (scene 3). A tap jumps once the sliding cake is within reach.
    static CreatCake Sliding()
    {
        return GameObject.Find("CakeParent").GetComponentsInChildren<CreatCake>().FirstOrDefault(c => c.can_move);
    }

    // Taps when the sliding cake is within reach of the centre and returns the points the landing gives.
    static int Tap(float reach)
    {
        GameManager gm = GameManager.instance;
        CreatCake c;
        for (int i = 0; i < 300 && ((c = Sliding()) == null || Mathf.Abs(c.transform.localPosition.x) > reach); i++) EngineHost.Step();
        int score = gm.my_Score;
        Harness.Run("down 0 360 300");
        Harness.Run("up 0");
        for (int i = 0; i < 60 && gm.my_Score == score; i++) EngineHost.Step();
        return gm.my_Score - score;
    }

    static void StartLadder(string ad)
    {
        Harness.Start(3, ad: ad);
        Harness.Run("frames 3");
        Harness.Run("click Canvas/Main Camera/UIPanel/StartButton");
        Harness.Run("frames 65");
        Assert.Equal(GameManager.Status.Playing, GameManager.instance.status);
    }

    static void FailLadder()
    {
        for (int i = 0; i < 400 && GameManager.instance.status == GameManager.Status.Playing; i++) EngineHost.Step();
        Assert.Equal(GameManager.Status.Fail, GameManager.instance.status);
        Harness.Run("frames 125");
        Assert.True(Active("Canvas/Main Camera/AgainPanel"));
    }

    [Fact]
    public void J19_LadderStartsJumpsFailsRetriesAndGoesBackToTheMenu()
    {
        StartLadder("0000");
        Assert.Equal(8, Harness.Get<Camera>("Canvas/Main Camera").orthographicSize, 2);
        Assert.False(Active("Canvas/Main Camera/UIPanel/StartButton"));
        Assert.Equal(1, Tap(2));
        Assert.Equal("1", Text("Canvas/Main Camera/TextPanel/Score"));

        Harness.Run("click Canvas/Main Camera/UIPanel/PauseButton");
        Assert.True(Active("Canvas/Main Camera/PausePanel"));
        float x = Sliding().transform.localPosition.x;
        Harness.Run("frames 10");
        Assert.Equal(x, Sliding().transform.localPosition.x);
        Harness.Run("click Canvas/Main Camera/PausePanel/ContinueButton");
        Assert.Equal(GameManager.Status.Playing, GameManager.instance.status);

        FailLadder();
        Assert.Equal("1", Text("Canvas/Main Camera/AgainPanel/MyScore"));
        Assert.Equal("1", Text("Canvas/Main Camera/AgainPanel/MaxScore"));
        Harness.Run("click Canvas/Main Camera/AgainPanel/AgainButton");
        Harness.Run("frames 65");
        Assert.Equal(GameManager.Status.Playing, GameManager.instance.status);
        Assert.Equal(0, GameManager.instance.my_Score);
        FailLadder();
        Assert.Equal("0", Text("Canvas/Main Camera/AgainPanel/MyScore"));
        Assert.Equal("1", Text("Canvas/Main Camera/AgainPanel/MaxScore"));
        Harness.Run("click Canvas/Main Camera/AgainPanel/MainButton");
        Assert.True(Active("Canvas/Main Camera/UIPanel/StartButton"));
        Assert.Equal("1", Text("Canvas/Main Camera/UIPanel/myMaxScore"));
        Harness.NoErrors();

        Restart(3);
        Harness.Run("frames 3");
        Assert.Equal("1", Text("Canvas/Main Camera/UIPanel/myMaxScore"));
        // Back to the main screen before any fail in this run: still the saved best.
        Harness.Run("click Canvas/Main Camera/UIPanel/StartButton");
        Harness.Run("frames 65");
        Harness.Run("click Canvas/Main Camera/UIPanel/PauseButton");
        Harness.Run("click Canvas/Main Camera/PausePanel/MainButton");
        Assert.Equal("1", Text("Canvas/Main Camera/UIPanel/myMaxScore"));
        Harness.Run("click Canvas/Main Camera/UIPanel/BackButton");
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, Lines("FinishLevel 2"));
        Assert.Equal(0, Lines("ad 1") + Lines("ad 2"));
        Harness.NoErrors();
    }

    // Landings score 1, then twice the cakes stacked in a row, at most 8; a landing on a moving cake scores 1
    // and starts the row again; every tenth layer adds 10 and moves the goal line up; the rocket's ten
    // layers score 1 each.
    [Fact]
    public void Ladder_ScoresComboTenthLayersAndRocket()
    {
        StartLadder("");
        Transform line = Harness.Find("Canvas/line").transform;
        Assert.Equal(new[] { 1, 2, 4, 6, 8, 8, 8, 8, 8, 18 }, Enumerable.Range(0, 10).Select(i => Tap(2)).ToArray());
        Assert.Equal(195 + 560, line.localPosition.y, 1);
        Assert.Equal("20", Text("Canvas/line/Text"));
        Assert.Equal(1, Tap(3.2f));
        Assert.Equal(2, Tap(2));

        GameObject rocket = Harness.Find("Player").transform.GetChild(1).gameObject;
        int score = 0;
        for (int i = 0; i < 40 && !rocket.activeSelf; i++)
        {
            score = GameManager.instance.my_Score;
            Tap(2);
        }
        Assert.True(rocket.activeSelf, "the player reaches the rocket");
        int layer = GameManager.instance.layer_Num;
        float goal = line.localPosition.y;
        Harness.Run("frames 130");
        Assert.Equal(10, GameManager.instance.layer_Num - layer + 1);
        Assert.Equal(score + 10 + 10, GameManager.instance.my_Score);
        Assert.Equal(goal + 560, line.localPosition.y, 1);
        Harness.NoErrors();
    }

    // Again after a run that rode the rocket and scrolled the backgrounds: the five backgrounds are stacked
    // about 7.2 apart again, and the used rocket is pooled once, so two takers get two rockets.
    [Fact]
    public void Ladder_AgainAfterTheRocketRestacksBackgroundsAndPoolsTheRocketOnce()
    {
        StartLadder("");
        GameObject rocket = Harness.Find("Player").transform.GetChild(1).gameObject;
        for (int i = 0; i < 40 && !rocket.activeSelf; i++) Tap(2);
        Assert.True(rocket.activeSelf, "the player reaches the rocket");
        Harness.Run("frames 130");
        FailLadder();
        Harness.Run("click Canvas/Main Camera/AgainPanel/AgainButton");
        float[] ys = Harness.Find("BackGround").transform.Cast<Transform>().Select(t => t.localPosition.y).OrderBy(y => y).ToArray();
        for (int i = 1; i < ys.Length; i++) Assert.InRange(ys[i] - ys[i - 1], 7.1f, 7.3f);
        Assert.NotSame(ObjectPool.GetInstance().GetObj("rocket", "Ladder"), ObjectPool.GetInstance().GetObj("rocket", "Ladder"));
        Harness.NoErrors();
    }

    // The clothes list eases to 0, 0.45 or 0.9 after a drag, whichever band it was let go in.
    [Fact]
    public void Ladder_ClothesListSnapsAfterADrag()
    {
        Harness.Start(3);
        Harness.Run("frames 3");
        Harness.Run("click Canvas/Main Camera/UIPanel/StartButton/ClothesButton");
        Assert.True(Active("Canvas/Main Camera/ClothPanel"));
        ScrollRectMe list = Harness.Get<ScrollRectMe>("Canvas/Main Camera/ClothPanel/ScrollView");
        foreach (var (delta, stop) in new[] { (-150f, 0f), (-400f, 0.45f), (-300f, 0.9f) })
        {
            Harness.Run("drag Canvas/Main Camera/ClothPanel/ScrollView " + delta);
            Assert.NotEqual(stop, list.horizontalNormalizedPosition, 2);
            Harness.Run("frames 24");
            Assert.Equal(stop, list.horizontalNormalizedPosition, 3);
        }
        Harness.Run("click Canvas/Main Camera/ClothPanel/CloseButton");
        Assert.False(Active("Canvas/Main Camera/ClothPanel"));
        Harness.NoErrors();
    }

    // ---- Jump (scene 2): ten platforms from the start block, each 2 to 4 sideways (left beyond 3, else
    // right) and 0.56 up for each unit sideways.
    [Fact]
    public void J20_JumpLaysTenRisingPlatforms()
    {
        Harness.Start(2);
        Harness.Run("frames 1");
        BlockFactory factory = Harness.Get<BlockFactory>("BlockFactory");
        Assert.Equal(11, factory.transform.childCount);
        var blocks = (List<GameObject>)typeof(BlockFactory).GetField("blockArray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(factory);
        Assert.Equal(11, blocks.Count);
        Assert.Equal(new Vector3(-1.4f, 0, 0), blocks[0].transform.position);
        var dxs = new List<float>();
        for (int i = 1; i < blocks.Count; i++)
        {
            Vector3 d = blocks[i].transform.position - blocks[i - 1].transform.position;
            dxs.Add(d.x);
            Assert.InRange(Mathf.Abs(d.x), 2f, 4f);
            Assert.Equal(0.56f * Mathf.Abs(d.x), d.y, 3);
            Assert.Equal(Mathf.Abs(d.x) > 3, d.x < 0);
        }
        Assert.Contains(dxs, dx => dx < 0);
        Assert.Contains(dxs, dx => dx > 0);
        Harness.NoErrors();
    }

    // ---- DownloadTest: its URL fetched through the proxy setting from a loopback server that answers once.
    [Fact]
    public async Task J21_DownloadTestSavesTheFileAndLogsProgress()
    {
        Harness.Start();
        byte[] body = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("pixel art update ", 200)));
        string request = null;
        TcpListener proxy = new TcpListener(IPAddress.Loopback, s_ProxyPort);
        proxy.Start();
        Task server = Task.Run(async () =>
        {
            try
            {
                using CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(20));
                using TcpClient client = await proxy.AcceptTcpClientAsync(cts.Token);
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[4096];
                string head = "";
                while (!head.Contains("\r\n\r\n"))
                {
                    int n = await stream.ReadAsync(buffer, cts.Token);
                    if (n <= 0) break;
                    head += Encoding.ASCII.GetString(buffer, 0, n);
                }
                request = head.Split("\r\n")[0];
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(answer.Concat(body).ToArray(), cts.Token);
            }
            finally { proxy.Stop(); }
        });
        new GameObject("Download").AddComponent<DownloadTest>();
        for (int i = 0; i < 20 && !Harness.Output.Contains("下载完成"); i++) EngineHost.Step();
        await server.WaitAsync(TimeSpan.FromSeconds(20));

        Assert.Equal("GET http://updates.example/pixelart_v2.1.2.apk HTTP/1.1", request);
        Assert.Equal(body, File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "zzzzz")));
        Assert.Equal(1, Lines("文件大小  ：  " + body.Length));
        Assert.Equal(1, Lines("100%"));
        Assert.Equal(1, Lines("下载完成"));
        Harness.NoErrors();
    }

    // ---- CaptrueCamera: a JPG of the asked size at the given path; the centre crop under Screenshot/.
    [Fact]
    public void J22_CaptrueCameraWritesJpgs()
    {
        Harness.Start();
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        CaptrueCamera capture = new CaptrueCamera();
        string dir = Path.Combine(Harness.Dir, "shots");
        capture.CaptureScreen(cam, new Rect(0, 0, 300, 200), dir + "/", "shot");
        capture.CaptureScreen2(cam, new Rect(0, 0, 720, 1280));
        foreach (var (file, w, h) in new[] { (Path.Combine(dir, "shot.jpg"), 300, 200), (Path.Combine(Application.persistentDataPath, "Screenshot", "11111.jpg"), 520, 480) })
        {
            Texture2D tex = new Texture2D(2, 2);
            Assert.True(tex.LoadImage(File.ReadAllBytes(file)), file);
            Assert.Equal((w, h), (tex.width, tex.height));
        }
        Harness.NoErrors();
    }
}
