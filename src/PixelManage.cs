/*
 * Starts a colouring session for either a 2D picture or a 3D block model, and later saves and
 * removes it. Create2D or Create3D records the type and builds the filling object. They give it
 * the id and the reset flag and run its Init, and only then pass its colour list to the ColorPanel
 * through ShowColorPanel. ShowColorPanel links the panel and an InputControl back to this shared
 * instance and turns input on. Recycle and ActiveInputControl rely on a Create call having run
 * first, because the filling object and the InputControl are only set there.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The default value is D2, because it is the first member with value 0. So Recycle treats the
/// session as 2D until a Create call sets the type.
/// </summary>
public enum PixelModelType
{
    D2,//2D 涂色图片
    D3,//3D 方块模型
}

/// <summary>
/// 开始和结束一张涂色图：创建 PixelFillingColor（2D）或 PixelFillingModel（3D），
/// 打开 ColorPanel 并填入颜色，开启触摸输入 InputControl。
/// </summary>
public class PixelManage
{
    private static PixelManage m_instance = null;
    public static PixelManage Instance
    {
        get
        {
            // The instance is built lazily on first access and then shared by the panel and the
            // input control through their pPixelManage fields.
            if (m_instance == null)
            {
                m_instance = new PixelManage();
            }
            return m_instance;
        }
    }

    //场景重新加载后会被销毁，用时重新创建
    private InputControl m_inputControl;

    public PixelModelType pPixelModelType { get; private set; }
    public Color pClickColor { get; set; }//当前选择的颜色
    public PixelFillingColor pPixelFillingColor { get; private set; }
    public PixelFillingModel pPixelFillingModel { get; private set; }
    public ColorPanel pColorPanel { get; private set; }
    public int pFinishColorNum { get; set; }//3D 模型未完成的方块数量

    /// <summary>
    /// 2D 图片，_id 为图片编号（资源名为 _id+1、_id+2、_id+3）
    /// </summary>
    public void Create2D(int _id, bool _bIsReset)
    {
        pPixelModelType = PixelModelType.D2;
        // Each call builds a new GameObject. The previous filling object is only released by
        // Recycle, so Recycle should run before the next Create.
        pPixelFillingColor = new GameObject("PixelFillingColor").AddComponent<PixelFillingColor>();
        pPixelFillingColor.SetCreateNum(_id);
        pPixelFillingColor.IsReset(_bIsReset);
        pPixelFillingColor.Init();
        // The colour list is read only after Init, so the panel gets whatever colours Init leaves
        // in pLstColor.
        ShowColorPanel(pPixelFillingColor.pLstColor, _id);
        pColorPanel.ShowColorPanelBG();
        // 放大镜倍数和最大缩放一样，宽的十分之一
        pColorPanel.SetZoomScale(pPixelFillingColor.GetTexPixelWidth() * 0.1f);
    }

    /// <summary>
    /// 3D 模型，_id 为 Model3DColorData 里的名字；3D 相机要看到模型，所以不显示 ColorPanel 背景
    /// </summary>
    public void Create3D(int _id, bool _bIsReset)
    {
        pPixelModelType = PixelModelType.D3;
        pPixelFillingModel = new GameObject("PixelFillingModel").AddComponent<PixelFillingModel>();
        pPixelFillingModel.SetCreateNum(_id);
        pPixelFillingModel.IsReset(_bIsReset);
        pPixelFillingModel.Init();
        // The background is not shown here, so a ColorPanel background left over from an earlier
        // 2D session stays as it was.
        ShowColorPanel(pPixelFillingModel.pLstColor, _id);
    }

    private void ShowColorPanel(List<Color> _lstColor, int _id)
    {
        // The cast throws InvalidCastException if the object named ColorPanel carries some other
        // UIBase.
        pColorPanel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
        pColorPanel.pPixelManage = this;
        pColorPanel.CreateColorItem(_lstColor);
        pColorPanel.SetImageNum(_id);
        pColorPanel.Show();

        // Unity's == makes a destroyed InputControl compare equal to null, so this check also
        // rebuilds it after a scene reload.
        if (m_inputControl == null)
        {
            m_inputControl = new GameObject("InputControl").AddComponent<InputControl>();
        }
        m_inputControl.pPixelManage = this;
        ActiveInputControl(true);
    }

    /// <summary>
    /// 保存并移除当前的图片
    /// </summary>
    public void Recycle()
    {
        // Every type other than D2 goes to the 3D branch.
        if (pPixelModelType == PixelModelType.D2)
        {
            pPixelFillingColor.Recycle();
        }
        else
        {
            pPixelFillingModel.Recycle();
        }
    }

    public void ActiveInputControl(bool _b)
    {
        // m_inputControl is only assigned in ShowColorPanel. Before any Create call it is null,
        // and this line throws.
        m_inputControl.gameObject.SetActive(_b);
    }
}
