// Registers every scene and prefab the host builds in place of the engine's scene files, and the small
// builders the scene files share.
using System;
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        ColouringScenes.Register();
        GameScenes.Register();
    }

    // A new object under parent at local position zero and scale one, with the given components (nulls skipped).
    public static GameObject Obj(string name, Transform parent, params Type[] comps)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in comps)
        {
            if (t != null) go.AddComponent(t);
        }
        return go;
    }

    // A UI object: a RectTransform at anchored position (x, y) under parent, with the given components.
    public static GameObject UI(string name, Transform parent, float x, float y, params Type[] comps)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        foreach (Type t in comps)
        {
            if (t != null) go.AddComponent(t);
        }
        return go;
    }

    // A box collider with its centre and size in the object's units.
    public static GameObject Box3(GameObject go, float cx, float cy, float cz, float w, float h, float d)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(cx, cy, cz);
        box.size = new Vector3(w, h, d);
        return go;
    }
}
