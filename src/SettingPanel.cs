/*
 * Settings list with five switch rows: filling vibration, error vibration, sound, highlight and
 * zoom. Init finds each row's UIButton and SettingBtn on the same child object, seeds each switch
 * from its PlayerData flag, and binds one Click handler to all five rows plus a sixth button. Each
 * click flips the matching PlayerData flag, flips the switch's visual state, then saves. Init must
 * run before any click, because the handler compares the clicked object against the button fields
 * that Init fills.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour
{
    //填充震动按钮
    private UIButton m_btn;
    private SettingBtn m_setBtn;
    //错误震动按钮
    private UIButton m_btn1;
    private SettingBtn m_setBtn1;
    //音效
    private UIButton m_btn2;
    private SettingBtn m_setBtn2;
    //高亮提示按钮
    private UIButton m_btn3;
    private SettingBtn m_setBtn3;
    //放大按钮
    private UIButton m_btn4;
    private SettingBtn m_setBtn4;

    private UIButton m_btn5;

    private UIButton m_btn6;

    private UIButton m_btn7;

    private UIButton m_btn8;

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        Transform content = transform.Find("Viewport/Content/BtnParent");
        // These use GetComponent rather than AddComponent, so the UIButton and SettingBtn must
        // already be on each row object.
        m_btn = content.Find("Btn").GetComponent<UIButton>();
        m_setBtn =  content.Find("Btn").GetComponent<SettingBtn>();
        m_btn1 = content.Find("Btn1").GetComponent<UIButton>();
        m_setBtn1 = content.Find("Btn1").GetComponent<SettingBtn>();
        m_btn2 = content.Find("Btn2").GetComponent<UIButton>();
        m_setBtn2 = content.Find("Btn2").GetComponent<SettingBtn>();
        m_btn3 = content.Find("Btn3").GetComponent<UIButton>();
        m_setBtn3 = content.Find("Btn3").GetComponent<SettingBtn>();
        m_btn4 = content.Find("Btn4").GetComponent<UIButton>();
        m_setBtn4 = content.Find("Btn4").GetComponent<SettingBtn>();
        m_btn5 = content.Find("Btn5").GetComponent<UIButton>();

        // All six buttons share one handler, which tells the rows apart by comparing the clicked
        // GameObject with each button's object.
        m_btn.OnBindEventClick(Click);
        m_btn1.OnBindEventClick(Click);
        m_btn2.OnBindEventClick(Click);
        m_btn3.OnBindEventClick(Click);
        m_btn4.OnBindEventClick(Click);
        m_btn5.OnBindEventClick(Click);

        // A flag counts as on only when it equals 1; any other stored value shows the switch off.
        if (PlayerData.Instance.pFillingVibrate == 1)
        {
            m_setBtn.Init(true);
        }
        else
        {
            m_setBtn.Init(false);
        }

        if (PlayerData.Instance.pErrorVibrate == 1)
        {
            m_setBtn1.Init(true);
        }
        else
        {
            m_setBtn1.Init(false);
        }

        if (PlayerData.Instance.pSound == 1)
        {
            m_setBtn2.Init(true);
        }
        else
        {
            m_setBtn2.Init(false);
        }

        if (PlayerData.Instance.pHighlight == 1)
        {
            m_setBtn3.Init(true);
        }
        else
        {
            m_setBtn3.Init(false);
        }

        if (PlayerData.Instance.pZoom == 1)
        {
            m_setBtn4.Init(true);
        }
        else
        {
            m_setBtn4.Init(false);
        }
    }

    private void Click(GameObject _obj)
    {
        if (m_btn.gameObject == _obj)
        {
            // The flag and the switch are flipped separately. They stay in step only because Init
            // seeded the switch from this same flag.
            if (PlayerData.Instance.pFillingVibrate == 1)
            {
                //关闭填充震动
                PlayerData.Instance.pFillingVibrate = 0;
            }
            else
            {
                //开启填充震动
                PlayerData.Instance.pFillingVibrate = 1;
            }
            m_setBtn.OppositeSetBtn();
        }
        else if (m_btn1.gameObject == _obj)
        {
            // Error vibration follows the same toggle: a stored 1 becomes 0, anything else becomes
            // 1, and the switch animates to match.
            if (PlayerData.Instance.pErrorVibrate == 1)
            {
                //关闭错误震动
                PlayerData.Instance.pErrorVibrate = 0;
            }
            else
            {
                //开启错误震动
                PlayerData.Instance.pErrorVibrate = 1;
            }
            m_setBtn1.OppositeSetBtn();
        }
        else if (m_btn2.gameObject == _obj)
        {
            // Sound uses the same 1/0 encoding.
            if (PlayerData.Instance.pSound == 1)
            {
                //关闭音效
                PlayerData.Instance.pSound = 0;
            }
            else
            {
                //开启音效
                PlayerData.Instance.pSound = 1;
            }
            m_setBtn2.OppositeSetBtn();
        }
        else if (m_btn3.gameObject == _obj)
        {
            if (PlayerData.Instance.pHighlight == 1)
            {
                //关闭高亮
                PlayerData.Instance.pHighlight = 0;
            }
            else
            {
                //开启高亮
                PlayerData.Instance.pHighlight = 1;
            }
            m_setBtn3.OppositeSetBtn();
        }
        else if (m_btn4.gameObject == _obj)
        {
            if (PlayerData.Instance.pZoom == 1)
            {
                //关闭放大
                PlayerData.Instance.pZoom = 0;
            }
            else
            {
                //开启放大
                PlayerData.Instance.pZoom = 1;
            }
            m_setBtn4.OppositeSetBtn();
        }
        else if (m_btn5.gameObject == _obj)
        {
            
        }
        // Save runs after every handled click, including the sixth button, whose branch changes
        // nothing.
        PlayerData.Instance.Save();
    }

    private void Update()
    {

    }
}
