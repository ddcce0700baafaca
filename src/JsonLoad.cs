/*
 * Reads two JSON resources at startup into name-keyed dictionaries through one lazily created
 * shared instance. LoadJson fills both: 3D model colour data and big texture item data. Each
 * loader reads only the first element of the root. It turns every entry and its item list into
 * plain data objects and stores every value as a string.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class JsonLoad 
{
    private static JsonLoad m_instance = null;
    /// <summary>
    /// Created on first access; there is no reset, so all callers share one instance.
    /// </summary>
    public static JsonLoad Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new JsonLoad();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Null until LoadJson runs; after that it is a dictionary, empty if the file had no entries.
    /// </summary>
    public Dictionary<string, Model3DData> pDicModel3DData { get; private set; }
    public Dictionary<string, BigTexData> pDicBigTexData { get; private set; }
    public void LoadJson()
    {
        Load3DModelData();
        LoadBigTexData();
    }

    private void Load3DModelData()
    {
        string filePath = "Json/Model3DColorData";
        // Created before reading, so an empty or entry-less file still leaves an empty dictionary
        // and not null.
        pDicModel3DData = new Dictionary<string, Model3DData>();
        TextAsset binAsset = Resources.Load<TextAsset>(filePath);
        string Json = binAsset.text;
        if (string.IsNullOrEmpty(Json))
        {
            return;
        }

        JsonData jsonVo = JsonMapper.ToObject(Json);
        if (jsonVo == null)
        {
            return;
        }

        if (jsonVo.Count <= 0)
        {
            return;
        }

        // Entries are read from jsonVo[0], the first member of the root; anything after it is
        // ignored.
        for (int i = 0; i < jsonVo[0].Count; i++)
        {
            Model3DData data = new Model3DData();

            // orthographicSize is optional and stays unset when it is absent; the other fields are
            // read unconditionally.
            if (jsonVo[0][i].ContainsKey("orthographicSize"))
            {
                data.orthographicSize = jsonVo[0][i]["orthographicSize"].ToString();
            }
            
            data.name = jsonVo[0][i]["name"].ToString();
            data.scale = jsonVo[0][i]["scale"].ToString();
            List<Model3DDataItem> lstModel3DDataItem = new List<Model3DDataItem>();

            JsonData lstItem = jsonVo[0][i]["lstModel3DDataItem"];
            for (int j = 0; j < lstItem.Count; j++)
            {
                Model3DDataItem item = new Model3DDataItem();
                item.name = lstItem[j]["name"].ToString();
                item.strColor = lstItem[j]["strColor"].ToString();
                // Position is kept as raw text; parsing it is left to whoever uses the item.
                item.pos = lstItem[j]["pos"].ToString();
                lstModel3DDataItem.Add(item);
            }
            data.lstModel3DDataItem = lstModel3DDataItem;

            // Dictionary.Add throws on a repeated name, so model names must be unique in the file.
            pDicModel3DData.Add(data.name, data);
        }
    }

    private void LoadBigTexData()
    {
        pDicBigTexData = new Dictionary<string, BigTexData>();
        string filePath = "Json/BigTexureData";
        TextAsset binAsset = Resources.Load<TextAsset>(filePath);
        string Json = binAsset.text;
        if (string.IsNullOrEmpty(Json))
        {
            return;
        }

        JsonData jsonVo = JsonMapper.ToObject(Json);
        if (jsonVo == null)
        {
            return;
        }

        if (jsonVo.Count <= 0)
        {
            return;
        }

        // Same layout as the model file: entries under the first root member, each with its own
        // item list.
        for (int i = 0; i < jsonVo[0].Count; i++)
        {
            BigTexData data = new BigTexData();

            data.imageName = jsonVo[0][i]["imageName"].ToString();
            data.lstBigTexItemData = new List<BigTexItemData>();
            JsonData lstItem = jsonVo[0][i]["lstBigTexItemData"];
            for (int j = 0; j < lstItem.Count; j++)
            {
                BigTexItemData item = new BigTexItemData();
                item.itemName = lstItem[j]["itemName"].ToString();
                item.pos = lstItem[j]["pos"].ToString();
                data.lstBigTexItemData.Add(item);
            }

            // Image names must be unique, or Add throws.
            pDicBigTexData.Add(data.imageName, data);
        }
    }
}
