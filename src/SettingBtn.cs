/*
 * Animated on/off switch. SetBtn picks a target knob x of 30 or -30 and a green fill of 1 or 0.
 * Update then eases the knob and the fill toward those targets each frame until the knob is within
 * 0.05 of its goal.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingBtn : MonoBehaviour
{
    //绿色填充图
    private Image m_fillGreen;
    //按钮
    private RectTransform m_btnRT;
    //按钮默认状态
    private bool m_bIsTrue;
    //是否更新
    private bool m_bIsUpdate;
    //滑动条的X值
    private float m_fBtnX;
    //Image中的FillAmount
    private float m_fFillAmount;

    private void Start()
    {
        
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init(bool _b)
    {
        m_fillGreen = transform.Find("BG/FillGreen").GetComponent<Image>();
        m_btnRT = transform.Find("BG/Btn").GetComponent<RectTransform>();
        // Init sets the targets first, then snaps the fill and the knob straight to them, so the
        // first state shown does not animate.
        SetBtn(_b);
        if (_b)
        {
            m_fillGreen.fillAmount = 1;
        }
        else
        {
            m_fillGreen.fillAmount = 0;
        }
        Vector3 pos = m_btnRT.anchoredPosition3D;
        pos.x = m_fBtnX;
        m_btnRT.anchoredPosition3D = pos;
    }

    private void Update()
    {
        if (m_bIsUpdate)
        {
            Vector3 pos = m_btnRT.anchoredPosition3D;
            // Lerp with factor deltaTime*10 closes a fixed share of the gap each frame. At 60 fps
            // that share is about 0.17, so a knob at -30 heading to 30 first moves to about -20.
            pos.x = Mathf.Lerp(pos.x, m_fBtnX, Time.deltaTime * 10);
            m_btnRT.anchoredPosition3D = pos;
            m_fillGreen.fillAmount = Mathf.Lerp(m_fillGreen.fillAmount, m_fFillAmount, Time.deltaTime * 10);
            // Only the knob's distance ends the animation, so the fill may stop slightly short of
            // 0 or 1.
            if (Mathf.Abs(pos.x - m_fBtnX) <= 0.05f)
            {
                m_bIsUpdate = false;
            }
        }
    }


    /// <summary>
    /// 相反
    /// </summary>
    public void OppositeSetBtn()
    {
        if (m_bIsTrue)
        {
            m_bIsTrue = false;
        }
        else
        {
            m_bIsTrue = true;
        }
        SetBtn(m_bIsTrue);
    }

    /// <summary>
    /// 选择按钮
    /// </summary>
    public void SetBtn(bool _b)
    {
        m_bIsTrue = _b;
        if (m_bIsTrue)
        {
            m_bIsUpdate = true;
            m_fBtnX = 30;
            m_fFillAmount = 1;
        }
        else
        {
            m_bIsUpdate = true;
            m_fBtnX = -30;
            m_fFillAmount = 0;
        }
    }
}
