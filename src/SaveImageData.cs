/*
 * Stores a saved picture as its size plus one color entry per pixel, with channels kept as 0 to
 * 255 floats. GetLstColor and SetLstColor convert between this form and Unity Color lists in the 0
 * to 1 range.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveImageData
{
    public string name;
    public float width;
    public float height;
    public List<ImageColorData> lstData;

    /// <summary>
    /// A null lstData is replaced by an empty list, so the result is then empty rather than an
    /// exception. A channel of 255 becomes 1.0.
    /// </summary>
    public List<Color> GetLstColor()
    {
        if (lstData == null)
        {
            lstData = new List<ImageColorData>();
        }
        List<Color> lstColor = new List<Color>();
        for (int i = 0; i < lstData.Count; i++)
        {
            ImageColorData data = lstData[i];
            Color color = new Color(data.r / 255f, data.g / 255f, data.b / 255f, data.a / 255f);
            lstColor.Add(color);
        }
        return lstColor;
    }

    public void SetLstColor(List<Color> _lstColor)
    {
        if (lstData == null)
        {
            lstData = new List<ImageColorData>();
        }
        // New entries are appended after any existing ones, so a second call doubles the stored
        // pixel list.
        for (int i = 0; i < _lstColor.Count; i++)
        {
            ImageColorData data = new ImageColorData();
            data.r = _lstColor[i].r * 255f;
            data.g = _lstColor[i].g * 255f;
            data.b = _lstColor[i].b * 255f;
            data.a = _lstColor[i].a * 255f;
            lstData.Add(data);
        }
    }
}

public class ImageColorData
{
    public float r;
    public float g;
    public float b;
    public float a;
}
