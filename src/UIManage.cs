/*
 * Finds UI panels by name under the first child of the UICamera object, and caches both the panels
 * and the camera. Unity's null comparison makes a destroyed cached entry be looked up again.
 * ClearUI drops both caches at once before a scene change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 界面管理：UICamera 的第一个子物体是 Canvas，界面按名字在 Canvas 下查找（隐藏的也能找到）并缓存。
/// </summary>
public class UIManage
{
    private static UIManage m_instance = null;
    public static UIManage Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UIManage();
            }
            return m_instance;
        }
    }

    private Camera m_camera2D;
    private Dictionary<string, UIBase> m_dicPanel = new Dictionary<string, UIBase>();

    public Camera pCamera2D
    {
        get
        {
            if (m_camera2D == null)
            {
                // GameObject.Find only sees active objects. If UICamera is missing or inactive,
                // this throws NullReferenceException.
                m_camera2D = GameObject.Find("UICamera").GetComponent<Camera>();
            }
            return m_camera2D;
        }
    }

    public UIBase GetPanel(string _name)
    {
        UIBase panel;
        // 缓存的界面随场景销毁后重新查找
        if (!m_dicPanel.TryGetValue(_name, out panel) || panel == null)
        {
            // A missing child or panel name throws here. An object found without a UIBase is
            // cached as null, and it is searched for again on the next call.
            panel = pCamera2D.transform.GetChild(0).Find(_name).GetComponent<UIBase>();
            m_dicPanel[_name] = panel;
        }
        return panel;
    }

    /// <summary>
    /// 把界面放到同级最后，显示在其它界面上面
    /// </summary>
    public void ResetParent(string _name)
    {
        // SetAsLastSibling moves the panel to the end of its parent's child list, so it draws over
        // its siblings.
        GetPanel(_name).transform.SetAsLastSibling();
    }

    /// <summary>
    /// 切换场景前清空缓存，新场景的界面和相机重新查找
    /// </summary>
    public void ClearUI()
    {
        m_dicPanel.Clear();
        m_camera2D = null;
    }
}
