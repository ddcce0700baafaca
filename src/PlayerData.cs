/*
 * Keeps the player's save in one lazily created instance. The first access to Instance builds it
 * and loads PlayerData.json from the persistent data folder at once. When the file is absent it
 * falls back to a new Data with its field defaults. Properties and helpers read and write the
 * inner Data object. Only Save and the three helpers that call it (SaveTimestamp, SaveFinishName,
 * SaveFilterData) write the file. Every other setter changes memory only and needs a later Save to
 * persist.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 玩家存档：用 LitJson 存在 persistentDataPath/PlayerData.json。没有存档时用默认值：
/// 设置全开（1），时间戳 0（所以启动时道具补满 5 个）。
/// </summary>
public class PlayerData
{
    private static PlayerData m_instance = null;
    public static PlayerData Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PlayerData();
                m_instance.Load();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// 存档内容（LitJson 会读写类的静态成员，所以单独放一个类）
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Seconds since the Unix epoch, as written by SaveTimestamp. It stays 0 until that runs.
        /// </summary>
        public long timestamp;
        public int rangeChangeFinishCount;
        public int rangeBombFinishCount;
        public int payFinish;
        /// <summary>
        /// Settings count as on only when they equal 1. SoundManager plays nothing for any other
        /// value.
        /// </summary>
        public int fillingVibrate = 1;
        public int errorVibrate = 1;
        public int sound = 1;
        public int highlight = 1;
        public int zoom = 1;
        public List<string> lstFinishName = new List<string>();     //完成的图片
        public List<string> lstUseImageName = new List<string>();   //涂过的图片
        public List<SaveImageData> lstSaveImageData = new List<SaveImageData>();
        public List<Model3DData> lstSave3DData = new List<Model3DData>();
        public Dictionary<string, int> dicFilterData = new Dictionary<string, int>();  //花边编号
    }

    /// <summary>
    /// Load replaces this whole object, so callers must not keep references to the old lists across
    /// a Load.
    /// </summary>
    private Data m_data = new Data();

    public long pTimestamp { get { return m_data.timestamp; } set { m_data.timestamp = value; } }
    public int pRangeChangeFinishCount { get { return m_data.rangeChangeFinishCount; } set { m_data.rangeChangeFinishCount = value; } }
    public int pRangeBombFinishCount { get { return m_data.rangeBombFinishCount; } set { m_data.rangeBombFinishCount = value; } }
    public int pPayFinish { get { return m_data.payFinish; } set { m_data.payFinish = value; } }
    public int pFillingVibrate { get { return m_data.fillingVibrate; } set { m_data.fillingVibrate = value; } }
    public int pErrorVibrate { get { return m_data.errorVibrate; } set { m_data.errorVibrate = value; } }
    public int pSound { get { return m_data.sound; } set { m_data.sound = value; } }
    public int pHighlight { get { return m_data.highlight; } set { m_data.highlight = value; } }
    public int pZoom { get { return m_data.zoom; } set { m_data.zoom = value; } }
    public List<string> lstFinishName { get { return m_data.lstFinishName; } }
    public List<string> lstUseImageName { get { return m_data.lstUseImageName; } }

    private static string GetPath()
    {
        return Path.Combine(Application.persistentDataPath, "PlayerData.json");
    }

    /// <summary>
    /// 读取存档，没有存档时恢复默认值
    /// </summary>
    public void Load()
    {
        string path = GetPath();
        // The whole file is parsed in one go. A read or parse error is not caught and propagates
        // out of Load and the first Instance access.
        m_data = File.Exists(path) ? JsonMapper.ToObject<Data>(File.ReadAllText(path)) : new Data();
    }

    public void Save()
    {
        // Each call rewrites the whole file from the current Data.
        File.WriteAllText(GetPath(), JsonMapper.ToJson(m_data));
    }

    /// <summary>
    /// 当前时间戳，true 为秒，false 为毫秒
    /// </summary>
    public static long GetTimeStamp(bool _bIsSecond)
    {
        // Example: 90.7 seconds after the epoch gives 90 with true and 90700 with false. The casts
        // drop the fraction.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return _bIsSecond ? (long)ts.TotalSeconds : (long)ts.TotalMilliseconds;
    }

    public void SaveTimestamp()
    {
        m_data.timestamp = GetTimeStamp(true);
        Save();
    }

    public void SetUseImageName(string _name)
    {
        // The Contains check keeps names unique, so calling this twice with the same name adds one
        // entry.
        if (!m_data.lstUseImageName.Contains(_name))
        {
            m_data.lstUseImageName.Add(_name);
        }
    }

    public void SaveFinishName(string _name)
    {
        if (!m_data.lstFinishName.Contains(_name))
        {
            m_data.lstFinishName.Add(_name);
        }
        Save();
    }

    public void RemoveFinishName(string _name)
    {
        // List.Remove deletes only the first match. The add helpers keep names unique, so that is
        // the only one. The change is not saved to the file here.
        m_data.lstFinishName.Remove(_name);
    }

    /// <summary>
    /// 2D 图片保存的颜色，没有时返回 null
    /// </summary>
    public SaveImageData GetSaveImageData(string _name)
    {
        // Find returns the first entry with that name, or null when none matches.
        return m_data.lstSaveImageData.Find(d => d.name == _name);
    }

    /// <summary>
    /// 同名的数据被替换
    /// </summary>
    public void SetSaveImageData(SaveImageData _data)
    {
        // Removing before adding keeps at most one entry per name, and moves a replaced entry to
        // the end of the list.
        m_data.lstSaveImageData.RemoveAll(d => d.name == _data.name);
        m_data.lstSaveImageData.Add(_data);
    }

    public Model3DData GetSave3DData(string _name)
    {
        return m_data.lstSave3DData.Find(d => d.name == _name);
    }

    public void SetSave3DData(Model3DData _data)
    {
        // This works the same way as SetSaveImageData: any old entry with the same name is
        // dropped, then the new one is appended.
        m_data.lstSave3DData.RemoveAll(d => d.name == _data.name);
        m_data.lstSave3DData.Add(_data);
    }

    /// <summary>
    /// 图片选择的花边编号，没有时为 0
    /// </summary>
    public int GetFilterData(string _name)
    {
        int num;
        // TryGetValue leaves num at 0 for a missing name. A null name throws
        // ArgumentNullException.
        m_data.dicFilterData.TryGetValue(_name, out num);
        return num;
    }

    public void SaveFilterData(string _name, int _num)
    {
        // The indexer adds a new name or overwrites an existing one, and the file is saved at
        // once.
        m_data.dicFilterData[_name] = _num;
        Save();
    }
}
