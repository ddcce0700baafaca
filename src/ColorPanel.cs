/*
 * Runs the palette panel of the colouring screen. Init caches child objects and binds buttons,
 * CreateColorItem lays swatches out on ColorDrag pages, and ClickBtn routes the prop, Return,
 * finish and Yes buttons. Swatches report taps back through CloseActiveFrame and pPixelManage, and
 * SetColorItemFinish marks a colour done by its 1-based number. Hide destroys the swatches and
 * resets paging only when m_bIsClear is set: Return sets it and Yes clears it. Init must run
 * before Show or Hide, which use objects it finds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ColorPanel : UIBase {
    /// <summary>
    /// Chosen by SetBackUI: for BigTexture the Return branch reshows MainPanel and BigTexturePanel,
    /// and otherwise it clears the UI and loads EmptyScene.
    /// </summary>
    public enum BackUI
    {
        Main,//重新开始,回到主界面
        BigTexture,//返回大纹理
    }

    BackUI m_backUI;
    RectTransform m_myPanelRT;
    Transform m_content;
    GameObject m_colorItemPrefab;
    ColorDrag m_colorDrag;
    List<ColorItem> m_lstColorItem;
    RectTransform m_dragViewBGRT;
    /// <summary>
    /// Background height from the scene, restored by CreateColorItem when more than five colours
    /// need two rows.
    /// </summary>
    float m_fDragVielHigh;
    UIButton m_fillingColorButton;//涂色范围加大道具
    UIButton m_bombColorButton;//爆炸道具
    Text m_fillingColorText;//涂色范围加大道具
    Text m_bombColorText;//爆炸道具
    UIButton m_returnBtn;
    UIButton m_yesBtn;
    /// <summary>
    /// Set before Hide by the Return and Yes branches; decides whether Hide destroys the swatches.
    /// </summary>
    bool m_bIsClear;
    public PixelManage pPixelManage { get; set; }
    Transform m_zoomImageTrans;//放大的图片
    GameObject m_createParent;
    GameObject m_zoomParentObj;//放大图片的父对象
    /// <summary>
    /// Multiplier from SetZoomScale used by CreateZoomObj.
    /// </summary>
    float m_fZoomScale;
    Transform CreateParentScale;
    GameObject m_finishIma;//颜色全部涂完的图片
    UIButton m_finishBtn;//完成按钮

    GameObject m_colorPanelBG;

    void Start () 
    {
        CreateParentScale = GameObject.Find("CreateParent").transform;
    }
    public override void Hide()
    {
        base.Hide();
        m_colorPanelBG.SetActive(false);
        if(m_bIsClear)
        {
            for(int i = 0; i < m_lstColorItem.Count; i++)
            {
                Destroy(m_lstColorItem[i].gameObject);
            }
            m_lstColorItem.Clear();
            m_colorDrag.ResetData();
        }
        // The zoom copy goes whether or not swatches are kept; CreateZoomObj rebuilds it when next
        // called.
        if(m_zoomParentObj != null)
            Destroy(m_zoomParentObj);
    }
    public override void Show()
    {
        base.Show();
        // Yes stays hidden until the finish button is pressed.
        m_yesBtn.gameObject.SetActive(false);
    }

    public void ShowColorPanelBG()
    {
        m_colorPanelBG.SetActive(true);
    }

    int m_iCurImageNum;

    public override void Init()
    {
        m_colorPanelBG = GameObject.Find("UICamera/Canvas/ColorPanelBG");
        m_colorPanelBG.SetActive(false);
        m_lstColorItem = new List<ColorItem>();
        m_myPanelRT = this.transform.GetComponent<RectTransform>();
        m_colorDrag = transform.Find("DragView").GetComponent<ColorDrag>();
        m_content = transform.Find("DragView/Viewport/Content");
        
        // The ColorItem under Content is a template: hidden here and cloned by CreateColorItem.
        m_colorItemPrefab = transform.Find("DragView/Viewport/Content/ColorItem").gameObject;
        m_colorItemPrefab.SetActive(false);

        m_fillingColorButton = m_content.transform.Find("PropParent/FillingColorBut").gameObject.AddComponent<UIButton>();
        m_fillingColorButton.OnBindEventClick(ClickBtn);
        m_bombColorButton = m_content.transform.Find("PropParent/BombColorBut").gameObject.AddComponent<UIButton>();
        m_bombColorButton.OnBindEventClick(ClickBtn);
        m_fillingColorText = m_fillingColorButton.transform.GetChild(0).GetComponent<Text>();
        m_bombColorText = m_bombColorButton.transform.GetChild(0).GetComponent<Text>();
        RefreshButtonText();
        m_returnBtn = transform.Find("ReturnBtn").gameObject.AddComponent<UIButton>();
        m_returnBtn.OnBindEventClick(ClickBtn);
        m_yesBtn = transform.Find("YesBtn").gameObject.AddComponent<UIButton>();
        m_yesBtn.OnBindEventClick(ClickBtn);
        m_zoomImageTrans = transform.Find("ZoomImage");
        m_dragViewBGRT = transform.Find("DragView/DragViewBG").GetComponent<RectTransform>();
        m_fDragVielHigh = m_dragViewBGRT.sizeDelta.y;

        m_finishIma = transform.Find("FinishIma").gameObject;
        m_finishBtn = transform.Find("FinishIma/finishBtn").gameObject.AddComponent<UIButton>();
        m_finishBtn.OnBindEventClick(ClickBtn);

        RawImage image3 = m_finishIma.transform.Find("Image3").GetComponent<RawImage>();
        RawImage image4 = m_finishIma.transform.Find("Image4").GetComponent<RawImage>();
        RawImage btnImg = m_finishIma.transform.Find("finishBtn").GetComponent<RawImage>();
        // LanguageSwitch returning 1 selects the "_us" textures; any other value selects the plain
        // ones.
        if(SystemCaller.Instance.LanguageSwitch() == 1)
        {
            image3.texture = Resources.Load<Texture2D>("2D/FinishPanel/3_us");
            image4.texture = Resources.Load<Texture2D>("2D/FinishPanel/4_us");
            btnImg.texture = Resources.Load<Texture2D>("2D/FinishPanel/1_us");
        }
        else
        {
            image3.texture = Resources.Load<Texture2D>("2D/FinishPanel/3");
            image4.texture = Resources.Load<Texture2D>("2D/FinishPanel/4");
            btnImg.texture = Resources.Load<Texture2D>("2D/FinishPanel/1");
        }

        
    }


	void Update ()
    {
        // Polls every frame; RefreshButtonText writes a label only when its count has changed.
        RefreshButtonText();		
	}

    /// <summary>
    /// Lays out at most 40 colours, ten per page in two rows of five spaced 144 apart, at x = posX
    /// + 144 * (i % 5); posX starts at 360 and grows by one page width per page. With width 720,
    /// index 12 lands on the second page, first row, at x = 1080 + 288 = 1368, and index 7 on the
    /// first page, second row, at (648, -144).
    /// </summary>
    public void CreateColorItem(List<Color> _lstColor)
    {
        if(_lstColor == null)
            return;

        int textID = 0;

        int spacing_y = 5;//每隔spacing_y个会换一行
        int spacing_y_num = 0;
        
        int maxLine = 10;
        int lineNum = 0;

        float offsetPos = 144;
        float posX = 360;
        float posY = 0f;
        // A single row of at most five is placed one row lower, at y = -144.
        if(_lstColor.Count <= 5)
        {
            posY = -offsetPos;
        }

        int iCount = _lstColor.Count;
        if(iCount > 40)
            iCount = 40;

        for(int i = 0; i < iCount; i++)
        {
            GameObject go = Instantiate(m_colorItemPrefab);
            go.SetActive(true);
            go.transform.SetParent(m_content);
            go.transform.localScale = Vector3.one;
            ColorItem colorItem = go.GetComponent<ColorItem>();
            colorItem.SetColorPanel(this);
            spacing_y_num++;
            // The first five swatches of each page stay on posY and the rest drop one row.
            if(spacing_y_num > spacing_y)
            {
                colorItem.SetPos(new Vector3(posX + offsetPos * (i % 5), posY - offsetPos, 0));
            }
            else
            {
                colorItem.SetPos(new Vector3(posX + offsetPos * (i % 5), posY, 0));
            }
            textID++;
            colorItem.SetText(textID);
            colorItem.SetColor(_lstColor[i]);
            colorItem.SetTextColor();
            // The first swatch starts selected and supplies the initial paint colour.
            if(i == 0)
            {
                pPixelManage.pClickColor = _lstColor[i];
                colorItem.ActiveFrame(true);
            }
            lineNum++;
            // Adds a new page only if more swatches follow, so exactly 10 colours stay on one page.
            if(lineNum >= maxLine && i < iCount - 1)
            {
                // For 40 colours this runs after indices 9, 19 and 29, raising the last page from
                // 1 to 4.
                m_colorDrag.AddMaxDragID();
                posX += m_colorDrag.m_fWidth;
                spacing_y_num = 0;
                lineNum = 0;
            }
            m_lstColorItem.Add(colorItem);
        }




        Vector3 v = m_dragViewBGRT.sizeDelta;
        // One row shrinks the background to 144 + 28 = 172; otherwise the scene height comes back.
        if(_lstColor.Count <= 5)
        {
            v.y = offsetPos + 28;
        }
        else
        {
            v.y = m_fDragVielHigh;
        }
        m_dragViewBGRT.sizeDelta = v;
    }

    public void CloseActiveFrame()
    {
        for(int i = 0; i < m_lstColorItem.Count; i++)
        {
            m_lstColorItem[i].ActiveFrame(false);
        }
    }
    public void ActiveFinishPanel(bool _b)
    {
        m_finishIma.SetActive(_b);
    }

    /// <summary>
    /// Identifies the pressed button by comparing GameObjects.
    /// </summary>
    void ClickBtn(GameObject _obj)
    {
        if(m_fillingColorButton.gameObject == _obj)
        {
            PropFunction.pIsUseRangeChange = true;
        }
        else if(m_bombColorButton.gameObject == _obj)
        {
            PropFunction.pIsUseRangeBomb = true;
        }
        else if(m_returnBtn.gameObject == _obj)
        {
            // If the string is non-empty and its fourth character is the digit 1, an ad is shown
            // with argument 2.
            if(!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()))
            {
                if(int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3,1)) == 1)
                {
                    SystemCaller.Instance.ADThirdShow_Function(2);
                }
            }
            // Set before Recycle and the scene load so that the Hide (below, or caused by ClearUI)
            // destroys the swatches.
            m_bIsClear = true;
            PixelManage.Instance.Recycle();
            // A part opened from the multi-part panel returns to it; its Show refreshes that part,
            // and the gallery behind it is brought up to date.
            if(m_backUI == BackUI.BigTexture)
            {
                Hide();
                PixelManage.Instance.ActiveInputControl(false);
                ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Refresh();
                ((MainPanel)UIManage.Instance.GetPanel("MainPanel")).Show();
                ((BigTexturePanel)UIManage.Instance.GetPanel("BigTexturePanel")).Show();
                return;
            }
            UIManage.Instance.ClearUI();
            Application.LoadLevel("EmptyScene");
        }
        else if(m_finishBtn.gameObject == _obj)
        {
            ActiveFinishPanel(false);
            // Every finished picture, 2D or 3D, passes this button, so Yes is offered from here.
            m_yesBtn.gameObject.SetActive(true);
        }
        else if(m_yesBtn.gameObject == _obj)
        {
            if(PixelManage.Instance.pPixelModelType == PixelModelType.D2)
            {
                // Clearing the flag keeps the swatches through this Hide; the zoom copy is still
                // destroyed.
                m_bIsClear = false;
                Hide();
                StrainerPanel panel = (StrainerPanel)UIManage.Instance.GetPanel("StrainerPanel");
                // StrainerPanel receives the filled texture and its number before it is shown.
                panel.SetImage(pPixelManage.pPixelFillingColor.pTexPixel);
                panel.SetImageNameID(pPixelManage.pPixelFillingColor.pCreateNum);
                panel.Show();
                PixelManage.Instance.ActiveInputControl(false);
            }
            else
            {
                Debug.LogError("新UI");
                m_bIsClear = false;
                Hide();
                SharePanel panel = (SharePanel)UIManage.Instance.GetPanel("SharePanel");
                panel.Show();
                pPixelManage.pPixelFillingModel.m_bIsMoveModelAngle = true;
                PixelManage.Instance.ActiveInputControl(false);
            }
        }
    }
    public void SetBackUI(BackUI _type)
    {
        m_backUI = _type;
    }
    public void SetImageNum(int _id)
    {
        m_iCurImageNum = _id;
    }
    /// <summary>
    /// Last counts written to the prop labels; both start at 0.
    /// </summary>
    int m_iShownRangeChangeCount;
    int m_iShownRangeBombCount;
    void RefreshButtonText()
    {
        if(m_iShownRangeChangeCount != PlayerData.Instance.pRangeChangeFinishCount)
        {
            m_iShownRangeChangeCount = PlayerData.Instance.pRangeChangeFinishCount;
            m_fillingColorText.text = m_iShownRangeChangeCount.ToString();
        }
        if(m_iShownRangeBombCount != PlayerData.Instance.pRangeBombFinishCount)
        {
            m_iShownRangeBombCount = PlayerData.Instance.pRangeBombFinishCount;
            m_bombColorText.text = m_iShownRangeBombCount.ToString();
        }

    }

    #region 放大点击的颜色框

    public void ZoomImageMove(Vector3 _pos)
    {
        if(PlayerData.Instance.pZoom == 1)
        {
            // Converts the screen point through the 2D camera, then lifts the magnifier 150 local
            // units above it.
            Vector3 pos = UIManage.Instance.pCamera2D.ScreenToWorldPoint(_pos);
            ActiveZoomImage(true);
            m_zoomImageTrans.transform.position = new Vector3(pos.x, pos.y, 0);
            Vector3 tempPos = m_zoomImageTrans.transform.localPosition;
            tempPos.y += 150;
            m_zoomImageTrans.transform.localPosition = tempPos;
        }
    }
    public void SetColorItemFinish(int _index)
    {
        // Numbers are 1-based like the swatch labels, so 3 marks m_lstColorItem[2]; numbers past
        // the end of the list are ignored.
        _index--;
        if(m_lstColorItem.Count > _index)
        {
            m_lstColorItem[_index].SetFinish();
        }
    }
    public void ActiveZoomImage(bool _b)
    {
        if(PlayerData.Instance.pZoom == 1)
            m_zoomImageTrans.gameObject.SetActive(_b);
    }

    public void CreateZoomObj(Vector3 _pos)
    {
        // The scene's CreateParent is cloned once into the magnifier, with its number image tinted
        // black and its tint and select layers hidden.
        if(m_createParent == null)
        {
            m_createParent = UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent").gameObject;
        }
        if(m_zoomParentObj == null)
        {
            m_zoomParentObj = Instantiate(m_createParent);
            m_zoomParentObj.transform.SetParent(m_zoomImageTrans.GetChild(0).Find("Parent"));
            m_zoomParentObj.AddComponent<RectTransform>();
            m_zoomParentObj.transform.Find("PixelImageNum").GetComponent<RawImage>().color = new Color(0, 0, 0, 1);
            m_zoomParentObj.transform.Find("PixelImageTint").gameObject.SetActive(false);
            m_zoomParentObj.transform.Find("PixelImageSelect").gameObject.SetActive(false);
        }
        // Scale is the source scale times m_fZoomScale; above twice m_fZoomScale it becomes
        // m_fZoomScale + 2. For example, zoom 3 with source scale 2.5 gives 7.5, which becomes 5.
        float scale = m_createParent.transform.localScale.x * m_fZoomScale;
        if(scale > (m_fZoomScale + m_fZoomScale))
        {
            scale = m_fZoomScale + 2;
        }
            
        m_zoomParentObj.transform.localScale = Vector3.one * scale;
        // Shifts the copy by -_pos * scale so point _pos lands at the parent's origin; _pos (10,
        // 20) at scale 4 gives (-40, -80).
        m_zoomParentObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-_pos.x * scale, -_pos.y * scale, 0);

    }
    public void SetZoomScale(float _scale)
    {
        m_fZoomScale = _scale;
    }

    #endregion

    public void IsReturnDrag(bool _b)
    {
        // True makes ColorDrag.DragMove do nothing, so the pages stop following the finger.
        m_colorDrag.pIsReturnDrag = _b;
    }

}
