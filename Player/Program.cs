// The host that plays the engine's part: it registers the scenes and prefabs (Scenes.RegisterAll), starts in
// the menu (scene 1) and runs typed commands, one a line from standard input (so a file can be piped in);
// each prints what it did, as does everything the game logs. Screen points are pixels from the bottom left
// of the 720x1280 screen. A path is a GameObject.Find path ("Canvas/MainPanel/PageParent"), inactive objects
// included; a part "#n" stands for the n-th child (0 first), e.g. "Canvas/ColorPanel/DragView/Viewport/Content/#2".
//   load <index|name>          load a scene now
//   frames <n>                 run n frames
//   down <finger> <x> <y>      put a finger down at a screen point, then run a frame
//   move <finger> <x> <y> <n>  move a finger in a line to a screen point over n frames
//   up <finger>                lift a finger, then run a frame (the colouring screen paints a tapped cell
//                              in the frame after: run "frames 1" before looking)
//   key <KeyCode> <n>          hold a key for n frames, release it, then run a frame
//   click <path>               pointer down, up and click to the object's handlers (or its nearest parent's
//                              that has them), as the event system would, then run a frame
//   call <path> <Type.Method>  call a public method of a component of the object, as a scene-bound button
//                              would (e.g. call Canvas/StartButton FreeFallUI.ClickStartButton), then run a frame
//   drag <path> <dx>           drag the object's UI handlers (a ScrollRect) by dx pixels and let go, then run a frame
//   show <path>                print the object's state: active, position, scale, text, colour, texture, scroll, children
//   png <path> <file>          write the texture its RawImage shows to a PNG file
//   quit                       stop (so does the end of the input)
// Empty lines and lines starting with # are skipped. An unknown command or a failing one prints an error line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.RegisterAll();
        EngineHost.LoadScene(1);
        Console.WriteLine("loaded scene 1");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            try
            {
                Console.WriteLine(Run(line));
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error in '" + line + "': " + e);
            }
        }
    }

    // Runs one command line and says what it did.
    public static string Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Substring(a[0].Length).Trim();
        switch (a[0])
        {
            case "load":
                int index;
                if (int.TryParse(rest, out index)) EngineHost.LoadScene(index);
                else EngineHost.LoadScene(rest);
                return "loaded scene " + rest;
            case "frames":
                EngineHost.Step(int.Parse(a[1]));
                return "ran " + a[1] + " frames, now frame " + EngineHost.FrameCount;
            case "down":
                EngineHost.TouchDown(int.Parse(a[1]), Point(a[2], a[3]));
                EngineHost.Step(1);
                return "finger " + a[1] + " down at " + Point(a[2], a[3]);
            case "move":
                int finger = int.Parse(a[1]), n = int.Parse(a[4]);
                Vector2 from = FingerAt(finger), to = Point(a[2], a[3]);
                for (int i = 1; i <= n; i++)
                {
                    EngineHost.TouchMove(finger, Vector2.Lerp(from, to, i / (float)n));
                    EngineHost.Step(1);
                }
                return "finger " + a[1] + " moved from " + from + " to " + to + " over " + n + " frames";
            case "up":
                EngineHost.TouchUp(int.Parse(a[1]));
                EngineHost.Step(1);
                return "finger " + a[1] + " up";
            case "key":
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), a[1]);
                EngineHost.KeyDown(key);
                EngineHost.Step(int.Parse(a[2]));
                EngineHost.KeyUp(key);
                EngineHost.Step(1);
                return "held " + key + " for " + a[2] + " frames";
            case "click":
                return Click(Find(rest));
            case "call":
                return Call(Find(rest.Substring(0, rest.LastIndexOf(' ')).Trim()), a[a.Length - 1]);
            case "drag":
                GameObject dragged = Find(rest.Substring(0, rest.LastIndexOf(' ')).Trim());
                PointerEventData drag = new PointerEventData(EventSystem.current) { delta = new Vector2(float.Parse(a[a.Length - 1]), 0) };
                int dragHandlers = Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(drag))
                    + Send<IDragHandler>(dragged, h => h.OnDrag(drag)) + Send<IEndDragHandler>(dragged, h => h.OnEndDrag(drag));
                EngineHost.Step(1);
                return "dragged " + PathOf(dragged.transform) + " by " + drag.delta.x + " (" + dragHandlers + " handler calls)";
            case "show":
                return Show(Find(rest));
            case "png":
                GameObject go = Find(rest.Substring(0, rest.LastIndexOf(' ')).Trim());
                Texture2D tex = (Texture2D)go.GetComponent<RawImage>().texture;
                File.WriteAllBytes(a[a.Length - 1], tex.EncodeToPNG());
                return "wrote " + tex.width + "x" + tex.height + " texture of " + PathOf(go.transform) + " to " + a[a.Length - 1];
        }
        return "error: unknown command '" + line + "'";
    }

    static Vector2 Point(string x, string y)
    {
        return new Vector2(float.Parse(x), float.Parse(y));
    }

    static Vector2 FingerAt(int finger)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).fingerId == finger) return Input.GetTouch(i).position;
        }
        throw new InvalidOperationException("finger " + finger + " is not down");
    }

    // Finds an object by path among all scene objects, active or not; "#n" is the n-th child.
    public static GameObject Find(string path)
    {
        string[] parts = path.Trim('/').Split('/');
        foreach (Transform start in AllTransforms())
        {
            if (start.name != parts[0]) continue;
            Transform t = start;
            for (int i = 1; i < parts.Length && t != null; i++)
            {
                if (parts[i].StartsWith("#")) t = t.GetChild(int.Parse(parts[i].Substring(1)));
                else t = Children(t).FirstOrDefault(c => c.name == parts[i]);
            }
            if (t != null) return t.gameObject;
        }
        throw new ArgumentException("no object at '" + path + "'");
    }

    static IEnumerable<Transform> Children(Transform t)
    {
        for (int i = 0; i < t.childCount; i++) yield return t.GetChild(i);
    }

    static IEnumerable<Transform> AllTransforms()
    {
        List<Transform> all = EngineHost.RootObjects().Select(g => g.transform).ToList();
        for (int i = 0; i < all.Count; i++) all.AddRange(Children(all[i]));
        return all;
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    // Sends each pointer event to the nearest object, from this one up, with an enabled handler for it.
    static string Click(GameObject go)
    {
        string path = PathOf(go.transform);
        if (!go.activeInHierarchy) return "click " + path + ": not active, nothing clicked";
        PointerEventData data = new PointerEventData(EventSystem.current);
        int handlers = Send<IPointerDownHandler>(go, h => h.OnPointerDown(data))
            + Send<IPointerUpHandler>(go, h => h.OnPointerUp(data))
            + Send<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        EngineHost.Step(1);
        return "clicked " + path + " (" + handlers + " handler calls)";
    }

    static int Send<T>(GameObject go, Action<T> send)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            List<T> handlers = t.GetComponents<MonoBehaviour>().Where(c => c.enabled).OfType<T>().ToList();
            handlers.ForEach(send);
            if (handlers.Count > 0) return handlers.Count;
        }
        return 0;
    }

    static string Call(GameObject go, string typeMethod)
    {
        string[] tm = typeMethod.Split('.');
        Component c = go.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == tm[0]);
        string path = PathOf(go.transform);
        if (c == null) throw new ArgumentException("no " + tm[0] + " on " + path);
        c.GetType().GetMethod(tm[1], BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(c, null);
        EngineHost.Step(1);
        return "called " + typeMethod + " on " + path;
    }

    static string Show(GameObject go)
    {
        Transform t = go.transform;
        string s = PathOf(t) + ": " + (go.activeInHierarchy ? "active" : go.activeSelf ? "inactive parent" : "inactive")
            + ", position " + t.position + ", local " + t.localPosition + ", scale " + t.localScale;
        Text text = go.GetComponent<Text>();
        if (text != null) s += ", text \"" + text.text + "\"";
        Graphic g = go.GetComponent<Graphic>();
        if (g != null) s += ", colour " + g.color;
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null) s += ", texture " + (raw.texture == null ? "none" : raw.texture.width + "x" + raw.texture.height);
        ScrollRect scroll = go.GetComponent<ScrollRect>();
        if (scroll != null) s += ", scroll " + scroll.horizontalNormalizedPosition;
        return s + ", children [" + string.Join(", ", Children(t).Select(c => c.name)) + "]";
    }
}
