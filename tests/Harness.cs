// Starts the program as the host joins it, in fresh temporary folders, for one test at a time.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Harness
{
    public static string Dir;
    public static string ResourcesDir;
    static StringWriter s_out;

    // Fresh settings and folders (a copy of the shipped Resources, where a test may add art), the scenes
    // registered, and the scene loaded when one is given.
    public static void Start(int scene = 0, string language = "0", string ad = "")
    {
        Dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        ResourcesDir = Path.Combine(Dir, "Resources");
        CopyDir(Shipped(), ResourcesDir);
        Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", ResourcesDir);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(Dir, "persistent"));
        Environment.SetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH", Path.Combine(Dir, "StreamingAssets"));
        Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "0");
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
        Environment.SetEnvironmentVariable("GAME_AD_CONTROL", ad);
        s_out = new StringWriter();
        Console.SetOut(s_out);
        EngineHost.Reset();
        PlayerData.Instance.Load();
        ObjectPool.GetInstance().Init();
        UIManage.Instance.ClearUI();
        PropFunction.pIsUseRangeChange = PropFunction.pIsUseRangeBomb = false;
        SystemCaller.Instance = new SystemCaller();
        Scenes.RegisterAll();
        if (scene > 0) EngineHost.LoadScene(scene);
    }

    // A host command, as typed at the program's prompt.
    public static string Run(string command) { return Program.Run(command); }

    public static GameObject Find(string path) { return Program.Find(path); }

    public static T Get<T>(string path) where T : Component { return Find(path).GetComponent<T>(); }

    public static string Text(string path) { return Get<UnityEngine.UI.Text>(path).text; }

    public static bool Active(string path) { return Find(path).activeInHierarchy; }

    // How many printed lines are exactly this one.
    public static int Lines(string line) { return Output.Split('\n').Count(l => l.Trim() == line); }

    // The save as written to its file.
    public static PlayerData Saved()
    {
        PlayerData data = new PlayerData();
        data.Load();
        return data;
    }

    // Everything printed since the start.
    public static string Output { get { return s_out.ToString(); } }

    // Fails the test on any exception the engine caught in the game's scripts.
    public static void NoErrors()
    {
        Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions));
    }

    // A PNG art file under the Resources copy, rows listed top first, one colour letter a pixel.
    public static void Art(string path, string[] rows, System.Collections.Generic.Dictionary<char, Color> palette)
    {
        Texture2D tex = new Texture2D(rows[0].Length, rows.Length);
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[0].Length; x++)
                tex.SetPixel(x, rows.Length - 1 - y, palette[rows[y][x]]);
        string file = Path.Combine(ResourcesDir, path + ".png");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, tex.EncodeToPNG());
    }

    static string Shipped()
    {
        for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
        {
            string r = Path.Combine(d.FullName, "Resources");
            if (Directory.Exists(Path.Combine(r, "Json"))) return r;
        }
        throw new DirectoryNotFoundException("the shipped Resources folder");
    }

    static void CopyDir(string from, string to)
    {
        foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string dest = Path.Combine(to, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(f, dest);
        }
    }
}
