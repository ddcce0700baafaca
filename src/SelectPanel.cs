/*
 * Lets the player choose what to do with a chosen picture: continue it, restart it, or cancel. A
 * caller sets the preview texture and the picture ID through SetImageData and SetNum before
 * showing the panel. The ID decides whether PixelManage builds the picture in 3D (IDs 5000 to
 * 9999) or in 2D. Restart first clears the picture's saved progress in PlayerData.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectPanel : UIBase
{
    //1->继续上一张图 2->重新开始图 3->取消继续上一张图
    private UIButton m_btn1;
    private UIButton m_btn2;
    private UIButton m_btn3;
    private RawImage m_image;
    //图片ID
    private int m_iNum;

    private Text m_text1;
    private Text m_text2;
    private Text m_text3;

    private void Start()
    {
        
    }

    public override void Init()
    {
        base.Init();
        m_btn1 = transform.Find("SelectBG/Btn1").gameObject.AddComponent<UIButton>();
        // Buttons are bound to pointer down, not to click, so the action fires as soon as the
        // press starts.
        m_btn1.OnBindEventDown(ClickBtn);
        m_btn2 = transform.Find("SelectBG/Btn2").gameObject.AddComponent<UIButton>();
        m_btn2.OnBindEventDown(ClickBtn);
        m_btn3 = transform.Find("SelectBG/Btn3").gameObject.AddComponent<UIButton>();
        m_btn3.OnBindEventDown(ClickBtn);

        m_text1 = m_btn1.transform.Find("Text").GetComponent<Text>();
        m_text2 = m_btn2.transform.Find("Text").GetComponent<Text>();
        m_text3 = m_btn3.transform.Find("Text").GetComponent<Text>();
        // A LanguageSwitch result of 1 selects the English labels; any other value keeps the
        // Chinese ones.
        if (SystemCaller.Instance.LanguageSwitch() == 1)
        {
            m_text1.text = "Continue";
            m_text2.text = "Restart";
            m_text3.text = "Cancel";
        }
        else
        {
            m_text1.text = "继续";
            m_text2.text = "重新开始";
            m_text3.text = "取消";
        }
        m_image = transform.Find("ImageBG/Image").gameObject.GetComponent<RawImage>();
    }
    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
    public void SetImageData(Texture _texture)
    {
        m_image.texture = _texture;
    }
    public void SetNum(int _num)
    {
        m_iNum = _num;
    }

    private void ClickBtn(GameObject _obj)
    {
        MainPanel mainPanel = UIManage.Instance.GetPanel("MainPanel") as MainPanel;
        BigTexturePanel bigTexturePanel = UIManage.Instance.GetPanel("BigTexturePanel") as BigTexturePanel;
        // The panel hides before the branch runs, so the third button, which has no action of its
        // own, just closes it.
        Hide();
        if (m_btn1.gameObject == _obj)
        {
            // IDs from 5000 up to 9999 are 3D pictures; every other ID, including negative ones,
            // takes the 2D path. The false argument continues with the existing progress.
            if (m_iNum >= 5000 && m_iNum < 10000)
            {
                PixelManage.Instance.Create3D(m_iNum, false);
                mainPanel.Hide();
                bigTexturePanel.Hide();
            }
            else
            {
                PixelManage.Instance.Create2D(m_iNum, false);
                mainPanel.Hide();
                bigTexturePanel.Hide();
            }

        }
        else if (m_btn2.gameObject == _obj)
        {
            if (m_iNum >= 5000 && m_iNum < 10000)
            {
                // A 3D picture is kept in the in-use list under its own ID, e.g. 6001 as "6001".
                // Removing it and saving before Create3D(…, true) makes the picture start over.
                string name = m_iNum.ToString();
                PlayerData.Instance.lstUseImageName.Remove(name);
                PlayerData.Instance.Save();
                PixelManage.Instance.Create3D(m_iNum, true);
            }
            else
            {
                // A 2D picture is in the in-use list under ID plus one, e.g. picture 41 as "42",
                // and in the finish list under its own ID.
                string name = (m_iNum + 1).ToString();
                PlayerData.Instance.lstUseImageName.Remove(name);
                PlayerData.Instance.RemoveFinishName(m_iNum.ToString());
                PlayerData.Instance.Save();
                PixelManage.Instance.Create2D(m_iNum, true);
            }
            mainPanel.Hide();
            bigTexturePanel.Hide();
        }
        else if (m_btn3.gameObject == _obj)
        {

        }
    }

    private void Update()
    {

    }
}
