/*
 * Keeps one lazily created pool that reuses GameObjects by name and loads prefabs from Resources
 * on first use. GetObj takes an idle object or makes a new one, naming it objName so RecycleObj
 * can file it under the same key. RecycleObj deactivates an object and adds it to the idle list
 * for its name. untreatedObj records handed-out objects for bulk recycling, and Init empties only
 * the idle lists.
 */
using UnityEngine;
using System.Collections.Generic;
public class ObjectPool
{
    private static ObjectPool instance;
    /// <summary>
    /// Maps an object name to the idle, inactive objects with that name.
    /// </summary>
    private Dictionary<string, List<GameObject>> pool;
    /// <summary>
    /// The prefab cache is keyed by name only, so a later call with the same name but another path
    /// reuses the first prefab.
    /// </summary>
    private Dictionary<string, GameObject> prefabs;
    private List<GameObject> untreatedObj = new List<GameObject>();

    private ObjectPool()
    {
        pool = new Dictionary<string, List<GameObject>>();
        prefabs = new Dictionary<string, GameObject>();
    }
    #region GetObject从对象池中获取对象
    public static ObjectPool GetInstance()
    {
        if (instance == null)
        {
            instance = new ObjectPool();
        }
        return instance;
    }
    /// <summary>
    /// 传进来对象名，和路径 根据对象名从对象池中获取对象
    /// </summary>
    /// <param name="objName"></param>
    /// <param name="path"></param>
    /// <returns></returns>
    public GameObject GetObj(string objName,string path)
    {
        GameObject temp = null;
        // Reuses the first idle object: it is reactivated and moved from the idle list to
        // untreatedObj.
        if (pool.ContainsKey(objName) && pool[objName].Count > 0)
        {
            temp = pool[objName][0];
            temp.SetActive(true);
            pool[objName].Remove(temp);
            untreatedObj.Add(temp);
            return temp;
        }
        GameObject prefab = null;
        if (prefabs.ContainsKey(objName))
            prefab = prefabs[objName];
        else
        {
            // e.g. GetObj("circle_2", "FreeFall") loads the Resources path
            // Prefabs/FreeFall/circle_2.
            prefab = Resources.Load<GameObject>("Prefabs/" + path + "/" + objName);
            prefabs.Add(objName, prefab);
        }
        temp = Object.Instantiate(prefab);
        // Instantiate appends (Clone) to the name; setting it back keeps the key that RecycleObj
        // uses.
        temp.name = objName;
        untreatedObj.Add(temp);
        return temp;
    }
    /// <summary>
    /// 同 GetObj，并放到 parent 下
    /// </summary>
    public GameObject GetObj(string objName, string path, Transform parent)
    {
        GameObject temp = GetObj(objName, path);
        // worldPositionStays false keeps the object's local position, rotation and scale under the
        // new parent.
        temp.transform.SetParent(parent, false);
        return temp;
    }
    #endregion
    #region RecycleObj回收对象
    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="obj"></param>
    public void RecycleObj(GameObject obj)
    {
        if (obj == null)
            return;
        obj.SetActive(false);
        // An object already idle is not added again, so no two callers get it.
        if (pool.ContainsKey(obj.name))
        {
            if (!pool[obj.name].Contains(obj))
                pool[obj.name].Add(obj);
        }
        else
        {
            // The first recycle of a name creates its idle list.
            pool.Add(obj.name, new List<GameObject>());
            pool[obj.name].Add(obj);
        }
    }
    /// <summary>
    /// 回收要回收的对象，定位预制体发生修改时，添加到对象中
    /// </summary>
    public void RecycleUntreatedObj()
    {
        // Walks from the end, so RemoveAt does not shift entries not yet visited.
        for (int i = untreatedObj.Count - 1; i >= 0; i--)
        {
            RecycleObj(untreatedObj[i]);
            untreatedObj.RemoveAt(i);
        }
    }
    public void RecycleOldestUntreatedObj()
    {
        // Index 0 is the earliest object still recorded.
        RecycleObj(untreatedObj[0]);
        untreatedObj.RemoveAt(0);
    }
    #endregion
    #region Init清空
    /// <summary>
    /// 清空对象池，预制体不清空
    /// </summary>
    public void Init()
    {
        // The prefab cache and untreatedObj are kept.
        pool.Clear();
    }
    #endregion
}
