/*
 * Holds named model entries with scale, orthographicSize and item lists as data. GetScale parses
 * the '|'-separated scale text once and caches it, and GetModel3DDataItem indexes the items by
 * name on first use.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SystemInterface;

public class Model3DDataParent
{
    public List<Model3DData> lstModel3DData;
}

public class Model3DData
{
    public string name;
    public string scale;
    public string orthographicSize;
    public List<Model3DDataItem> lstModel3DDataItem;

    List<float> m_lstScaleValue;
    Dictionary<string, Model3DDataItem> m_dicModel3DDataItem;

    /// <summary>
    /// The scale string must hold at least three '|'-separated floats. It is parsed once and
    /// cached until SetScale resets that cache.
    /// </summary>
    public Vector3 GetScale()
    {
        if (m_lstScaleValue == null)
        {
            m_lstScaleValue = new List<float>();
            string[] nameArray = scale.Split('|');
            for (int i = 0; i < nameArray.Length; i++)
            {
                m_lstScaleValue.Add(float.Parse(nameArray[i], CultureInfo.InvariantCulture));
            }
        }
        return new Vector3(m_lstScaleValue[0], m_lstScaleValue[1], m_lstScaleValue[2]);
    }

    public void SetScale(Vector3 _pos)
    {
        m_lstScaleValue = null;
        // Invariant culture writes '.' decimals, so GetScale reads the value back on any locale.
        scale = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", _pos.x, _pos.y, _pos.z);
    }

    public Dictionary<string, Model3DDataItem> GetModel3DDataItem()
    {
        // The map is built once from lstModel3DDataItem, so items added to the list later are not
        // in it. A duplicate name makes Dictionary.Add throw ArgumentException, and a null list
        // throws on Count.
        if (m_dicModel3DDataItem == null)
        {
            m_dicModel3DDataItem = new Dictionary<string, Model3DDataItem>();
            for (int i = 0; i < lstModel3DDataItem.Count; i++)
            {
                m_dicModel3DDataItem.Add(lstModel3DDataItem[i].name, lstModel3DDataItem[i]);
            }
        }
        return m_dicModel3DDataItem;
    }
}
