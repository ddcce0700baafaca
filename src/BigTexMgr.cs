/*
 * Holds named image entries with a scale string and items whose position is kept as "x|y|z" text.
 * GetPos parses that text once into cached floats, and SetPos writes new text.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using SystemInterface;

public class BigTexDataParent
{
    public List<BigTexData> lstBigTexData;
}

public class BigTexData
{
    public string imageName;
    public string scale;
    public List<BigTexItemData> lstBigTexItemData;
}

public class BigTexItemData
{
    public string itemName;
    public string pos;//格式x|y|z
    List<float> m_lstPosValue;
    public Vector3 GetPos()
    {
        if (m_lstPosValue == null)
        {
            m_lstPosValue = new List<float>();
            string[] nameArray = pos.Split('|');
            for (int i = 0; i < nameArray.Length; i++)
            {
                // Invariant culture reads '.' as the decimal point on any device locale; a part
                // that is not a number throws FormatException.
                m_lstPosValue.Add(float.Parse(nameArray[i], CultureInfo.InvariantCulture));
            }
        }
        // Fewer than three parts throws here, and extra parts are parsed but ignored.
        return new Vector3(m_lstPosValue[0], m_lstPosValue[1], m_lstPosValue[2]);
    }

    /// <summary>
    /// SetPos resets the cache, so the next GetPos parses the new value.
    /// </summary>
    public void SetPos(Vector3 _pos)
    {
        m_lstPosValue = null;
        pos = string.Format(CultureInfo.InvariantCulture, "{0}|{1}|{2}", _pos.x, _pos.y, _pos.z);
    }
}
