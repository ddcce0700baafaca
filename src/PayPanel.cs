using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialog with a pay button and a back button; pay asks the platform's purchase and, when paid,
/// unlocks every picture and hides the panel; back hides the panel.
/// </summary>
public class PayPanel : UIBase
{
    //付款按钮
    public UIButton m_sureBtn;
    //退出付款界面
    public UIButton m_backBtn;

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        // UIButton is added here rather than found, so Init must run only once per panel or each
        // call stacks another UIButton on the same object.
        m_sureBtn = transform.Find("SureBtn").gameObject.AddComponent<UIButton>();
        m_sureBtn.OnBindEventClick(Click);

        m_backBtn = transform.Find("BackBtn").gameObject.AddComponent<UIButton>();
        m_backBtn.OnBindEventClick(Click);
    }

    private void Click(GameObject _obj)
    {
        if (m_sureBtn.gameObject == _obj)
        {
            if (SystemCaller.Instance.Purchase())
            {
                PlayerData.Instance.pPayFinish = 1;
                PlayerData.Instance.Save();
                ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Open();
                ((BigTexturePanel)UIManage.Instance.GetPanel("BigTexturePanel")).Open();
                Hide();
            }
        }
        else if (m_backBtn.gameObject == _obj)
        {
            Hide();
        }
    }
}
