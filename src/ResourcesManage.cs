/*
 * Loads a Texture2D from Resources by joining path and name with no separator added, so a folder
 * path must end in a slash. A missing asset gives null.
 */
using UnityEngine;

/// <summary>
/// 从 Resources 加载图片，路径和名字直接拼接，如 "2D/Textures/" + "11"。
/// </summary>
public class ResourcesManage
{
    private static ResourcesManage m_instance = null;
    public static ResourcesManage Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ResourcesManage();
            }
            return m_instance;
        }
    }

    public Texture2D LoadTexture(string _path, string _name)
    {
        return Resources.Load<Texture2D>(_path + _name);
    }
}
