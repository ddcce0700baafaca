/*
 * Builds a paged picture browser. Init clones a hidden template tile into a two-column gallery of
 * built-in picture ids (View1) and one of the player's saved works (View2), sizes each scroll
 * content from its row count and wires four tab buttons. Each tile's background, frame, finished
 * badge, pay marker and overlay come from PlayerData, JsonLoad and texture files. Dictionaries
 * keyed by picture id let Refresh, RefreshImage and RefreshFlowerImage redraw tiles later. Clicks
 * land in ClickItem or ClickCollectItem, which store m_iCurUseNum and open another view, while
 * Update eases the page strip toward the chosen tab.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class MainPanel : UIBase
{
    
    /// <summary>
    /// When false, Init lays out only the 2D ids; when true it appends the 3D ids after them, so 3D
    /// tiles take the trailing grid positions.
    /// </summary>
    private bool m_bIsShow3D = false;
    /// <summary>
    /// Ids placed on the main page in order; an id's index in this array picks its column (even
    /// left, odd right) and its row.
    /// </summary>
    private int[] m_iAryItem;
    private int[] m_iAryItem2D = new int[] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 130, 140, 160, 210, 220, 240, 310, 360, 470,480,500,520,530,540,550 };
    /// <summary>
    /// Ids from 5000 to 9999 take the 3D path: their background comes from Get3DTexture and clicks
    /// go to Create3D.
    /// </summary>
    private int[] m_iAryItem3D = new int[] { 5010, 5020 };

    /// <summary>
    /// Ids needing payment: while PlayerData.pPayFinish is 0, their main tiles show the diamond
    /// marker and a click opens PayPanel; the list is also passed to BigTexturePanel for multi-part
    /// pictures.
    /// </summary>
    List<int> m_lstIPayItem = new List<int>()
    {
        120 , 130, 290 , 270 , 10070 , 10010 , 10030 , 200, 240, 260, 420, 100, 380, 340, 400, 190, 170, 110,10090
    };

    private GameObject m_content1;
    private RectTransform m_contentRT1;
    private GameObject m_content2;
    private RectTransform m_contentRT2;
    /// <summary>
    /// Inactive template; every tile on both pages is a clone of it and relies on its children
    /// ImageFinish, ImageDiamond, ImageFlower and Image.
    /// </summary>
    private GameObject m_objImage;
    /// <summary>
    /// Frame textures: even-index tiles use the L pair, odd-index tiles the R pair, gray when
    /// unfinished and finish when finished.
    /// </summary>
    private Texture2D m_texGrayImageL;
    private Texture2D m_texGrayImageR;
    private Texture2D m_texFinishImageL;
    private Texture2D m_texFinishImageR;
    private RectTransform m_pageParent;

    /// <summary>
    /// Layout in content units: left margin, drop of the first row below the top, column step, row
    /// step, and the per-row height used to size each content.
    /// </summary>
    private float m_fInterval = 18.0f;
    private float m_fLineInterval = 130.0f;
    private float m_fImageWidth = 345.0f;
    private float m_fImageHigh = 292.0f;
    private float m_fContentHeight = 292.0f;

    private UIButton m_button1;
    private UIButton m_button2;
    private UIButton m_button3;
    private UIButton m_button4;

    /// <summary>
    /// Selected tab, 0 to 2; SwitchPage slides PageParent toward x = -720 times this value, so 2
    /// targets -1440.
    /// </summary>
    private int m_iPageID = 0;

    //mainpage
    private Dictionary<int, RawImage> m_dicMainImage;
    /// <summary>
    /// Per main tile, its frame RawImage plus both frame textures, so Refresh can swap between gray
    /// and finished without knowing the column.
    /// </summary>
    private Dictionary<int, MainParentImageData> m_dicMainParentImage;
    /// <summary>
    /// Finished badge of each main tile, switched by Refresh and by RefreshImage for multi-part
    /// ids.
    /// </summary>
    private Dictionary<int, GameObject> m_dicMainFinishObj;
    /// <summary>
    /// Background RawImage of each collect tile; its keys also stop CreateCollectItem from adding
    /// the same id twice.
    /// </summary>
    private Dictionary<int, RawImage> m_dicCollectImage;
    /// <summary>
    /// Overlay RawImages per page, redrawn by RefreshFlowerImage from PlayerData.GetFilterData.
    /// </summary>
    private Dictionary<int, RawImage> m_dicMainFlowerImage;
    private Dictionary<int, RawImage> m_dicCollectFlowerImage;
    //creatorpage
    private Dictionary<int, GameObject> m_dicCollectObj;

    /// <summary>
    /// Diamond markers currently shown; ClickItem routes a clicked id found here to PayPanel, and
    /// Open hides and empties them all.
    /// </summary>
    private Dictionary<int, GameObject> m_dicDiamondObj;

    /// <summary>
    /// Layout counters: ForI keeps the last tile index placed, LineID the zero-based row of the
    /// last tile, and BigCount is taken off the index before column and row are worked out and also
    /// feeds the content height rule.
    /// </summary>
    int m_iMainForI = 0;
    int m_iCollectForI = 0;
    int m_iMainLineID = 0;
    int m_iCollectLineID = 0;
    int m_iMainBigCount = 0;
    int m_iCollectBigCount = 0;
    private SettingPanel m_settingPanel=null;

    /// <summary>
    /// Id of the last clicked tile; Refresh redraws that tile and its frame.
    /// </summary>
    private int m_iCurUseNum=0;

    private RectTransform m_switchPageBtnRT1= null;
    private RectTransform m_switchPageBtnRT2 = null;
    private RectTransform m_switchPageBtnRT3 = null;
    private RectTransform m_switchPageBtnRT4 = null;

	// Use this for initialization
	void Start () {
	
	}

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show() 
    {
        base.Show();
    }

    /// <summary>
    /// Brings the panel in line with PlayerData: redraws the main tile of m_iCurUseNum, destroys
    /// and rebuilds every collect tile, resizes that content, refreshes the overlays on both pages
    /// and sets the frame and badge of the current main tile.
    /// </summary>
    public void Refresh()
    {
        // Only the last used main tile is redrawn; the other main tiles keep their textures.
        RefreshImage(m_dicMainImage, m_iCurUseNum);

        // The old collect tiles must be destroyed and the dictionaries emptied first, because
        // CreateCollectItem skips any id already in m_dicCollectImage and would otherwise add
        // nothing new.
        foreach (GameObject go in m_dicCollectObj.Values)
        {
            GameObject.Destroy(go);
        }
        m_dicCollectObj.Clear();
        m_dicCollectImage.Clear();
        m_dicCollectFlowerImage.Clear();
        // Resetting the row counter makes the rebuilt tiles start again at the top row and keeps
        // the height computed below correct.
        m_iCollectLineID = 0;

        int iCount = PlayerData.Instance.lstUseImageName.Count;
        int[] aryIntUseImageName = new int[iCount];

        for (int i = 0; i < iCount; ++i)
        {
            // lstUseImageName stores 2D works as id+1, so 1 is taken off to get back the gallery
            // id; 3D works keep their own id.
            int iNumber = int.Parse(PlayerData.Instance.lstUseImageName[i]);
            if (iNumber < 5000) iNumber -= 1;
            aryIntUseImageName[i] = iNumber;
        }
        // The collect layout always restarts at index 0, so the list order from lstUseImageName
        // sets the tile positions.
        CreateCollectItem(aryIntUseImageName, m_content2.transform);
        RefreshCollectSizeDelta();

        // Overlays can change without a rebuild, so both pages are redrawn from the current filter
        // values.
        RefreshFlowerImage(m_dicMainFlowerImage);
        RefreshFlowerImage(m_dicCollectFlowerImage);

        // Ids of 10000 and up are left out because RefreshImage already set their badge from
        // CheckBigTexFinish.
        if (m_iCurUseNum< 10000)
        {
            if (PlayerData.Instance.lstFinishName.Contains(m_iCurUseNum.ToString()))
            {
                m_dicMainParentImage[m_iCurUseNum].m_rawImage.texture = m_dicMainParentImage[m_iCurUseNum].m_texFinishImage;
                m_dicMainFinishObj[m_iCurUseNum].SetActive(true);
            }
            else
            {
                m_dicMainParentImage[m_iCurUseNum].m_rawImage.texture = m_dicMainParentImage[m_iCurUseNum].m_texGrayImage;
                m_dicMainFinishObj[m_iCurUseNum].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds both pages and the tab bar. It must run before Refresh, the click handlers or Update,
    /// which all use the dictionaries and references set here.
    /// </summary>
    public override void Init()
    {
        // The combined array is 2D ids followed by 3D ids; without 3D, the 2D array is used
        // directly and never copied.
        if (m_bIsShow3D)
        {
            m_iAryItem = new int[m_iAryItem2D.Length + m_iAryItem3D.Length];

            m_iAryItem2D.CopyTo(m_iAryItem, 0);
            m_iAryItem3D.CopyTo(m_iAryItem, m_iAryItem2D.Length);
        }
        else
        {
            m_iAryItem = m_iAryItem2D;
        }
        // The settings panel on the third page is initialised here alongside the other two pages.
        m_settingPanel = transform.Find("PageParent/View3").GetComponent<SettingPanel>();
        m_settingPanel.Init();

        m_pageParent = transform.Find("PageParent").GetComponent<RectTransform>();

        m_content1 = transform.Find("PageParent/View1/Viewport/Content").gameObject;
        m_contentRT1 = m_content1.GetComponent<RectTransform>();
        m_objImage = m_content1.transform.Find("Image").gameObject;
        // The template is hidden so that only its clones appear; each clone is switched on after
        // it is set up.
        m_objImage.SetActive(false);
        m_texGrayImageL = Resources.Load<Texture2D>("2D/MainPanel/01");
        m_texGrayImageR = Resources.Load<Texture2D>("2D/MainPanel/02");
        m_texFinishImageL = Resources.Load<Texture2D>("2D/MainPanel/03");
        m_texFinishImageR = Resources.Load<Texture2D>("2D/MainPanel/04");
        // The main dictionaries must exist before CreateMainItem, which adds an entry to each per
        // tile.
        m_dicDiamondObj = new Dictionary<int, GameObject>();
        m_dicMainFinishObj = new Dictionary<int, GameObject>();

        m_dicMainParentImage = new Dictionary<int, MainParentImageData>();
        m_dicMainFlowerImage = new Dictionary<int, RawImage>();
        m_dicMainImage = new Dictionary<int, RawImage>();
        CreateMainItem(m_iAryItem, m_content1.transform);

        // Height rule: an odd last row index gets 1 added, and an even one gets 1 added unless
        // m_iMainBigCount is exactly 2, so the result is normally the row count. For 26 ids the
        // last row is 12, giving 13 × 292 + 130 + 130 = 4056.
        Vector2 vec2Delta = m_contentRT1.sizeDelta;
        int iTemp = m_iMainLineID;
        if (iTemp % 2 != 0)
        {
            iTemp += 1;
        }
        else
        {
            int iTempx = m_iMainBigCount - 2;
            if (iTempx != 0)
            {
                iTempx = 1;
            }
            iTemp += iTempx;
        }
        vec2Delta.y = iTemp * m_fContentHeight + m_fLineInterval+130.0f;
        m_contentRT1.sizeDelta = vec2Delta;

        m_content2 = transform.Find("PageParent/View2/Viewport/Content").gameObject;
        m_contentRT2 = m_content2.GetComponent<RectTransform>();
        // Saved works are read from PlayerData as strings and converted to gallery ids before the
        // collect page is laid out.
        int iCount = PlayerData.Instance.lstUseImageName.Count;
        int[] aryIntUseImageName = new int[iCount];

        for (int i = 0; i < iCount; ++i)
        {
            int iNumber = int.Parse(PlayerData.Instance.lstUseImageName[i]);
            if (iNumber < 5000) iNumber -= 1;
            aryIntUseImageName[i] = iNumber;
        }
        // The collect dictionaries must exist before CreateCollectItem fills them and before
        // Refresh clears them.
        m_dicCollectObj = new Dictionary<int, GameObject>();
        m_dicCollectFlowerImage = new Dictionary<int, RawImage>();
        m_dicCollectImage = new Dictionary<int, RawImage>();
        CreateCollectItem(aryIntUseImageName, m_content2.transform);

        RefreshCollectSizeDelta();

        // Each tab button gets a UIButton added at runtime, and all four report to ClickButton,
        // which tells them apart by GameObject.
        m_button1 = transform.Find("PropParent/Button1").gameObject.AddComponent<UIButton>();
        m_button2 = transform.Find("PropParent/Button2").gameObject.AddComponent<UIButton>();
        m_button3 = transform.Find("PropParent/Button3").gameObject.AddComponent<UIButton>();
        m_button4 = transform.Find("PropParent/Button4").gameObject.AddComponent<UIButton>();
        m_button1.OnBindEventClick(ClickButton);
        m_button2.OnBindEventClick(ClickButton);
        m_button3.OnBindEventClick(ClickButton);
        m_button4.OnBindEventClick(ClickButton);
        // Start with tab 1 shown as selected to match page 0; button 4 is never toggled this way.
        ButtonImageChange(m_button1.transform, true);
        ButtonImageChange(m_button2.transform, false);
        ButtonImageChange(m_button3.transform, false);

        // Page 0 with one SwitchPage step; Update then keeps easing PageParent toward it.
        m_iPageID = 0;
        SwitchPage();
        m_switchPageBtnRT1 = m_button1.GetComponent<RectTransform>();
        m_switchPageBtnRT2 = m_button2.GetComponent<RectTransform>();
        m_switchPageBtnRT3 = m_button3.GetComponent<RectTransform>();
        m_switchPageBtnRT4 = m_button4.GetComponent<RectTransform>();
        // When LanguageSwitch returns 1, button 4 is hidden and the other three are spread 217
        // apart with the textures ending in _us; otherwise all four sit at -210, -70, 70 and 210.
        if (SystemCaller.Instance.LanguageSwitch() == 1)
        {
            m_switchPageBtnRT4.gameObject.SetActive(false);
            m_switchPageBtnRT1.anchoredPosition3D = new Vector3(-217 , 80, 0);
            m_switchPageBtnRT2.anchoredPosition3D = new Vector3(0, 80, 0);
            m_switchPageBtnRT3.anchoredPosition3D = new Vector3(217, 80, 0);
            m_switchPageBtnRT1.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/tuku_1_us");
            m_switchPageBtnRT1.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/tuku_us");

            m_switchPageBtnRT2.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/zuopin_1_us");
            m_switchPageBtnRT2.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/zuopin_us");

            m_switchPageBtnRT3.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/gengduo_us");
            m_switchPageBtnRT3.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/gengduo_us");
        }
        else
        {
            m_switchPageBtnRT1.anchoredPosition3D = new Vector3(-210,80,0);
            m_switchPageBtnRT2.anchoredPosition3D = new Vector3(-70, 80, 0);
            m_switchPageBtnRT3.anchoredPosition3D = new Vector3(70, 80, 0);
            m_switchPageBtnRT4.anchoredPosition3D = new Vector3(210, 80, 0);
            m_switchPageBtnRT1.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/tuku_1");
            m_switchPageBtnRT1.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/tuku");

            m_switchPageBtnRT2.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/zuopin_1");
            m_switchPageBtnRT2.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/zuopin");

            m_switchPageBtnRT3.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/gengduo");
            m_switchPageBtnRT3.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/gengduo");

            m_switchPageBtnRT4.Find("1").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/return");
            m_switchPageBtnRT4.Find("2").GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/MainPanel/return");
        }
        
    }

    /// <summary>
    /// Same height rule as the main page, applied to the collect counters. Three saved works give a
    /// last row of 1, which is odd, so 2 rows: 2 × 292 + 260 = 844.
    /// </summary>
    private void RefreshCollectSizeDelta()
    {
        Vector2 vec2Delta = m_contentRT2.sizeDelta;
        int iTemp = m_iCollectLineID;
        if (iTemp % 2 != 0)
        {
            iTemp += 1;
        }
        else
        {
            int iTempx = m_iCollectBigCount - 2;
            if (iTempx != 0)
            {
                iTempx = 1;
            }
            iTemp += iTempx;
        }

        vec2Delta.y = iTemp * m_fContentHeight + m_fLineInterval+130.0f;
        m_contentRT2.sizeDelta = vec2Delta;


    }

    /// <summary>
    /// Creates one tile per id, starting the index at m_iMainForI. For each it picks the frame by
    /// column and finished state, sets the badge, diamond and overlay, picks the background by id
    /// range, places the tile in the two-column grid and records it in the main dictionaries.
    /// </summary>
    private void CreateMainItem(int[] aryItem, Transform _parent)
    {
        int iOldForI = m_iMainForI;
        for (int i = iOldForI; i < iOldForI + aryItem.Length; ++i)
        {
            int indexX = i - iOldForI;
            // An id already placed is skipped, so the Add calls below never see a repeated key.
            if (m_dicMainImage.ContainsKey(aryItem[indexX]))
            {
                continue;
            }
            // Each clone is a full copy of the template, children included, so the Find calls
            // below get this tile's own children.
            GameObject goImagex = GameObject.Instantiate(m_objImage);

            RawImage riTemp = goImagex.GetComponent<RawImage>();
            MainParentImageData mpid = new MainParentImageData();
            mpid.m_rawImage = riTemp;

            // Both frame textures are stored whatever the state, so the frame can later be
            // switched either way.
            if (PlayerData.Instance.lstFinishName.Contains(aryItem[i].ToString()))
            {

                if (i % 2 == 0)
                {
                    mpid.m_texFinishImage = m_texFinishImageL;
                    mpid.m_texGrayImage = m_texGrayImageL;
                    riTemp.texture = m_texFinishImageL;
                }
                else
                {
                    mpid.m_texFinishImage = m_texFinishImageR;
                    mpid.m_texGrayImage = m_texGrayImageR;
                    riTemp.texture = m_texFinishImageR;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    mpid.m_texFinishImage = m_texFinishImageL;
                    mpid.m_texGrayImage = m_texGrayImageL;
                    riTemp.texture = m_texGrayImageL;
                }
                else
                {
                    mpid.m_texFinishImage = m_texFinishImageR;
                    mpid.m_texGrayImage = m_texGrayImageR;
                    riTemp.texture = m_texGrayImageR;
                }
            }
            m_dicMainParentImage.Add(aryItem[i], mpid);

            // The tile is named by its id.
            goImagex.name = aryItem[indexX].ToString();
            goImagex.SetActive(true);
            goImagex.transform.SetParent(_parent);
            goImagex.transform.localScale = Vector3.one;
            GameObject goFinish = goImagex.transform.Find("ImageFinish").gameObject;
            // The badge follows lstFinishName here; for multi-part ids it may also be switched on
            // below by CheckBigTexFinish.
            if (PlayerData.Instance.lstFinishName.Contains(aryItem[i].ToString()))
            {
                goFinish.SetActive(true);
            }
            else
            {
                goFinish.SetActive(false);
            }
            m_dicMainFinishObj.Add(aryItem[i], goFinish);


            GameObject goDiamond = goImagex.transform.Find("ImageDiamond").gameObject;
            goDiamond.SetActive(false);

            // A diamond is shown and tracked only while payment is not done and the id is in the
            // pay list; Open clears these later.
            if (PlayerData.Instance.pPayFinish == 0 && m_lstIPayItem.Contains(aryItem[i]))
            {
                goDiamond.SetActive(true);
                m_dicDiamondObj.Add(aryItem[i], goDiamond);
            }

            GameObject goImage = goImagex.transform.Find("ImageFlower").gameObject;
            goImage.name = "ImageFlower";
            goImage.SetActive(false);
            RawImage riImage = goImage.GetComponent<RawImage>();
            // A nonzero filter value shows the overlay, loaded from 2D/Textures3 under id + 4 +
            // value: id 30 with value 2 loads "36". With 0 it stays hidden, but its RawImage is
            // still stored for RefreshFlowerImage.
            int iFilterNum = PlayerData.Instance.GetFilterData(aryItem[indexX].ToString());
            if (iFilterNum != 0)
            {
                goImage.SetActive(true);
                int iFlowerID = aryItem[indexX] + 4+iFilterNum;
                riImage.texture = ResourcesManage.Instance.LoadTexture("2D/Textures3/", iFlowerID.ToString());
            }

            m_dicMainFlowerImage.Add(aryItem[indexX], riImage);

            // The background child is the visible picture; the 0.9 tint slightly darkens whatever
            // texture it gets.
            GameObject goImageBG = goImagex.transform.Find("Image").gameObject;
            goImageBG.SetActive(true);
            goImageBG.transform.SetParent(goImagex.transform);
            goImageBG.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            goImageBG.transform.localScale = Vector3.one;
            RawImage riBG = goImageBG.GetComponent<RawImage>();
            riBG.color = new Color(0.9f, 0.9f, 0.9f);


            // Moving the overlay under the background makes it draw on top of the picture and
            // centred on it.
            goImage.transform.SetParent(goImageBG.transform);
            goImage.transform.localPosition = Vector3.zero;
            goImage.transform.localScale = Vector3.one;
            Texture2D tex2D = null;
            // Texture by id range: 10000 and up loads from 2D/TexturesBig id + 1 when every part
            // is finished and id + 2 otherwise, so 10010 gives "10011" or "10012", and finishing
            // it also shows the badge.
            if (aryItem[indexX] >= 10000)
            {
                int iNumber = aryItem[indexX];
                if (CheckBigTexFinish(iNumber))
                {
                    iNumber += 1;
                    goFinish.SetActive(true);
                }
                else
                {
                    iNumber += 2;
                }
                tex2D = ResourcesManage.Instance.LoadTexture("2D/TexturesBig/", iNumber.ToString());
                riBG.texture = tex2D;
            }
            else if (aryItem[indexX] >= 5000)
            {
                riBG.texture = Get3DTexture(aryItem[indexX].ToString());
            }
            else
            {
                // 2D ids are saved under id + 1, so id 10 looks up "11". With no saved data the
                // default picture "12" comes from 2D/Textures; otherwise a point-filtered texture
                // is rebuilt from the saved width, height and colours so pixels stay sharp.
                int iNumber = aryItem[indexX] + 1;
                SaveImageData sidTemp = PlayerData.Instance.GetSaveImageData(iNumber.ToString());
                if (sidTemp == null)
                {
                    iNumber = aryItem[indexX] + 2;
                    tex2D = ResourcesManage.Instance.LoadTexture("2D/Textures/", iNumber.ToString());
                    riBG.texture = tex2D;
                }
                else
                {
                    tex2D = new Texture2D(Mathf.FloorToInt(sidTemp.width), Mathf.FloorToInt(sidTemp.height));
                    tex2D.filterMode = FilterMode.Point;
                    List<Color> lstColorTemp = sidTemp.GetLstColor();
                    tex2D.SetPixels(lstColorTemp.ToArray());
                    tex2D.Apply();
                    riBG.texture = tex2D;
                }
            }

            float fXPos = 0.0f;
            float fYPos = 0.0f;
            bool bIsBigTex = false;

            RectTransform rtTemp = goImagex.GetComponent<RectTransform>();
            //pic item no big
            if (bIsBigTex)
            {
                m_iMainLineID += 1;
                fXPos = 20.0f;
                fYPos = -m_fLineInterval + m_iMainLineID * -m_fImageWidth + m_iMainLineID * -5;


                fYPos -= 5.0f;
                rtTemp.sizeDelta = new Vector2(680.0f, 680.0f);
                goImageBG.GetComponent<RectTransform>().sizeDelta = new Vector2(680.0f, 680.0f);

                m_iMainLineID += 1;
                m_iMainBigCount += 1;
            }
            else
            {
                i -= m_iMainBigCount;
                // Each even index except 0 opens a new row, so indexes 0 and 1 share row 0, and 2
                // and 3 share row 1.
                if (i % 2 == 0 && i != 0)
                {
                    m_iMainLineID += 1;
                }

                // Column x is 18 for even indexes and 18 + 345 + 1 = 364 for odd ones; row y is
                // -130 - 291 × row. Index 3 lands at (364, -421).
                fXPos = (m_fInterval) + (i % 2) * (m_fImageWidth) + (i % 2) * 1;
                fYPos = -(m_fLineInterval) + m_iMainLineID * (-m_fImageHigh) + (m_iMainLineID) * 1;

            }
            rtTemp.anchoredPosition3D = new Vector3(fXPos, fYPos, 0);

            // The click component goes on the background child and carries the id and this panel;
            // ClickItem reads the id back from pNum.
            MainImageItem iitemTemp = goImageBG.AddComponent<MainImageItem>();
            iitemTemp.pNum = aryItem[indexX];
            iitemTemp.SetMainPanel(this);

            // The background RawImage is kept so RefreshImage can redraw it and SelectPanel can be
            // given its texture.
            m_dicMainImage.Add(aryItem[indexX], riBG);

            // The index is stored after the BigCount adjustment, and an odd value is then rounded
            // up to the next even one.
            m_iMainForI = i;
        }
        if (m_iMainForI % 2 == 1)
        {
            m_iMainForI += 1;
        }
    }

    /// <summary>
    /// Builds the saved-works grid the same way as the main page but always from index 0. It shows
    /// no diamond, keeps no frame data, and stores each tile's GameObject so Refresh can destroy
    /// it.
    /// </summary>
    private void CreateCollectItem(int[] aryItem, Transform _parent)
    {
        int iOldForI = 0;
        for (int i = iOldForI; i < iOldForI + aryItem.Length; ++i)
        {
            int indexX = i - iOldForI;
            if (m_dicCollectImage.ContainsKey(aryItem[indexX]))
            {
                continue;
            }
            GameObject goImagex = GameObject.Instantiate(m_objImage);
            // The frame is set once from the index and finished state; Refresh rebuilds the tiles
            // instead of switching frames.
            if (PlayerData.Instance.lstFinishName.Contains(aryItem[i].ToString()))
            {
                if (i % 2 == 0)
                {
                    goImagex.GetComponent<RawImage>().texture = m_texFinishImageL;
                }
                else
                {
                    goImagex.GetComponent<RawImage>().texture = m_texFinishImageR;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    goImagex.GetComponent<RawImage>().texture = m_texGrayImageL;
                }
                else
                {
                    goImagex.GetComponent<RawImage>().texture = m_texGrayImageR;
                }
            }
            
            // Every collect tile has the same name; they are told apart only through the
            // dictionaries.
            goImagex.name = "ImageBG";
            goImagex.SetActive(true);
            goImagex.transform.SetParent(_parent);
            goImagex.transform.localScale = Vector3.one;

            GameObject goFinish = goImagex.transform.Find("ImageFinish").gameObject;
            if (PlayerData.Instance.lstFinishName.Contains(aryItem[i].ToString()))
            {
                goFinish.SetActive(true);
            }
            else
            {
                goFinish.SetActive(false);
            }

            // Diamonds are always hidden here, and ClickCollectItem never opens PayPanel.
            GameObject goDiamond = goImagex.transform.Find("ImageDiamond").gameObject;
            goDiamond.SetActive(false);

            GameObject goImage = goImagex.transform.Find("ImageFlower").gameObject;
            goImage.name = "ImageFlower";
            goImage.SetActive(false);
            RawImage riImage = goImage.GetComponent<RawImage>();
            // Overlay rule as on the main page: id + 4 + filter value under 2D/Textures3.
            int iFilterNum = PlayerData.Instance.GetFilterData(aryItem[indexX].ToString());
            if (iFilterNum != 0)
            {
                goImage.SetActive(true);
                int iFlowerID = aryItem[indexX] + 4 + iFilterNum;
                riImage.texture = ResourcesManage.Instance.LoadTexture("2D/Textures3/", iFlowerID.ToString());
            }

            m_dicCollectFlowerImage.Add(aryItem[indexX], riImage);

            GameObject goImageBG = goImagex.transform.Find("Image").gameObject;
            goImageBG.SetActive(true);
            goImageBG.transform.SetParent(goImagex.transform);
            goImageBG.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            goImageBG.transform.localScale = Vector3.one;
            RawImage riBG = goImageBG.GetComponent<RawImage>();
            riBG.color = new Color(0.9f, 0.9f, 0.9f);


            goImage.transform.SetParent(goImageBG.transform);
            goImage.transform.localPosition = Vector3.zero;
            goImage.transform.localScale = Vector3.one;
            Texture2D tex2D = null;
            // Only the 3D range uses Get3DTexture here; every other id, 10000 and up included,
            // goes through the 2D saved-data path.
            if (aryItem[indexX] >= 5000 && aryItem[indexX] < 10000)
            {
                riBG.texture = Get3DTexture(aryItem[indexX].ToString());
            }
            else
            {
                // Same id + 1 lookup as the main page: a saved work converted to id 10 reads the
                // data stored under "11", otherwise default picture "12".
                int iNumber = aryItem[indexX] + 1;
                SaveImageData sidTemp = PlayerData.Instance.GetSaveImageData(iNumber.ToString());
                if (sidTemp == null)
                {
                    iNumber = aryItem[indexX] + 2;
                    tex2D = ResourcesManage.Instance.LoadTexture("2D/Textures/", iNumber.ToString());
                    riBG.texture = tex2D;
                }
                else
                {
                    tex2D = new Texture2D(Mathf.FloorToInt(sidTemp.width), Mathf.FloorToInt(sidTemp.height));
                    tex2D.filterMode = FilterMode.Point;
                    List<Color> lstColorTemp = sidTemp.GetLstColor();
                    tex2D.SetPixels(lstColorTemp.ToArray());
                    tex2D.Apply();
                    riBG.texture = tex2D;
                }
                
            }
            float fXPos = 0.0f;
            float fYPos = 0.0f;
            bool bIsBigTex = false;

            RectTransform rtTemp = goImagex.GetComponent<RectTransform>();
            //pic item no big
            if (bIsBigTex)
            {
                m_iCollectLineID += 1;
                fXPos = 20.0f;
                fYPos = -m_fLineInterval + m_iCollectLineID * -m_fImageWidth + m_iCollectLineID * -5;
                

                fYPos -= 5.0f;
                rtTemp.sizeDelta = new Vector2(680.0f, 680.0f);
                goImageBG.GetComponent<RectTransform>().sizeDelta = new Vector2(680.0f, 680.0f);

                m_iCollectLineID += 1;
                m_iCollectBigCount += 1;
            }
            else
            {
                i -= m_iCollectBigCount;
                if (i % 2 == 0 && i != 0)
                {
                    m_iCollectLineID += 1;
                }

                // Same grid as the main page, counted only over saved works: the third saved work
                // (index 2) lands at (18, -421).
                fXPos = (m_fInterval) + (i % 2) * (m_fImageWidth) + (i % 2) * 1;
                fYPos = -(m_fLineInterval) + m_iCollectLineID * (-m_fImageHigh) + (m_iCollectLineID) * 1;

            }
            rtTemp.anchoredPosition3D = new Vector3(fXPos, fYPos, 0);
            
            CollectImageItem iitemTemp = goImageBG.AddComponent<CollectImageItem>();
            iitemTemp.pNum = aryItem[indexX];
            iitemTemp.SetMainPanel(this);
            m_dicCollectImage.Add(aryItem[indexX], riBG);
            // Keeping the tile object lets Refresh destroy the whole tile, not just its
            // background.
            m_dicCollectObj.Add(aryItem[indexX], goImagex);
            m_iCollectForI = i;
        }
        // The last index is rounded up to even as on the main page.
        if (m_iCollectForI % 2 == 1)
        {
            m_iCollectForI += 1;
        }
    }

    /// <summary>
    /// Redraws one tile's background. It does nothing when the id has no entry in the given
    /// dictionary, and it uses the same id-range rules as CreateMainItem.
    /// </summary>
    private void RefreshImage(Dictionary<int,RawImage> _dic ,int _itemName)
    {
        if (!_dic.ContainsKey(_itemName))
        {
            return;
        }
        // Multi-part ids reload their picture and set the badge in m_dicMainFinishObj, so the key
        // must also be a main tile.
        if (_itemName >= 10000)
        {
            int iNumber = _itemName;
            if (CheckBigTexFinish(iNumber))
            {
                iNumber += 1;
                m_dicMainFinishObj[_itemName].SetActive(true);
            }
            else
            {
                iNumber += 2;
                m_dicMainFinishObj[_itemName].SetActive(false);
            }
            _dic[_itemName].texture = ResourcesManage.Instance.LoadTexture("2D/TexturesBig/", iNumber.ToString());
        }
        else if (_itemName >= 5000)
        {
            _dic[_itemName].texture = Get3DTexture(_itemName.ToString());
        }
        else
        {
            // Only saved 2D data changes the picture; with none, the current texture is left
            // alone. The new texture takes the current texture's size, so that texture must exist,
            // hence the early return when it is null.
            int iNumber = _itemName + 1;
            SaveImageData sidTemp = PlayerData.Instance.GetSaveImageData(iNumber.ToString());
            if (sidTemp != null)
            {
                RawImage riTemp = _dic[_itemName];
                if (riTemp.texture == null)
                {
                    return;
                }
                Texture2D tex2D = new Texture2D(Mathf.FloorToInt(riTemp.texture.width), Mathf.FloorToInt(riTemp.texture.height));
                tex2D.filterMode = FilterMode.Point;
                List<Color> lstColorTemp = sidTemp.GetLstColor();
                tex2D.SetPixels(lstColorTemp.ToArray());
                tex2D.Apply();
                riTemp.texture = tex2D;


            }
        }
    }

    
    /// <summary>
    /// Handles all four tab buttons. Tabs 1 to 3 set the page and selection look, and button 4
    /// leaves the scene.
    /// </summary>
    private void ClickButton(GameObject _obj)
    {
        // All three tabs are drawn unselected first, then the chosen one is selected, so exactly
        // one looks active.
        ButtonImageChange(m_button1.transform, false);
        ButtonImageChange(m_button2.transform, false);
        ButtonImageChange(m_button3.transform, false);

        if (_obj == m_button1.gameObject)
        {
            m_iPageID = 0;
            SwitchPage();
            ButtonImageChange(m_button1.transform, true);
        }
        else if (_obj == m_button2.gameObject)
        {
            m_iPageID = 1;
            SwitchPage();
            ButtonImageChange(m_button2.transform, true);
        }
        else if (_obj == m_button3.gameObject)
        {
            m_iPageID = 2;
            SwitchPage();
            ButtonImageChange(m_button3.transform, true);
        }else if (_obj == m_button4.gameObject)
        {
            // UI is cleared before anything else on the way out.
            UIManage.Instance.ClearUI();
            // An ad is shown only when the control string is non-empty and its character at index
            // 3 parses to 1.
            if (!string.IsNullOrEmpty(SystemCaller.Instance.ADThirdCtl_Function()) && int.Parse(SystemCaller.Instance.ADThirdCtl_Function().Substring(3, 1)) == 1)
            {
                SystemCaller.Instance.ADThirdShow_Function(1);
            }
            // FinishLevel is reported with "3", then scene index 1 is loaded.
            SystemCaller.Instance.FinishLevel("3");
            Application.LoadLevel(1);
        }

    }

    /// <summary>
    /// Moves PageParent one easing step toward the selected page's x and keeps its y and z.
    /// </summary>
    private void SwitchPage()
    {
        Vector3 vec3Pageparent = m_pageParent.anchoredPosition3D;
        // Lerp with t = deltaTime × 20 covers about a third of the remaining gap per frame at 60
        // fps, so from 0 toward -720 the first frame reaches about -240. Once t reaches 1 it lands
        // on the target in one step.
        float fXPos = Mathf.Lerp(vec3Pageparent.x , m_iPageID * -720 , Time.deltaTime * 20);
        m_pageParent.anchoredPosition3D = new Vector3(fXPos, vec3Pageparent.y, vec3Pageparent.z);
    }

    /// <summary>
    /// Called every frame so the page strip keeps sliding after a tab click.
    /// </summary>
    void Update()
    {
        SwitchPage();
    }

    /// <summary>
    /// Child 0 is the selected look and child 1 the unselected look; exactly one of them is active.
    /// </summary>
    private void ButtonImageChange(Transform _trans , bool _b)
    {
        _trans.GetChild(0).gameObject.SetActive(_b);
        _trans.GetChild(1).gameObject.SetActive(!_b);
    }

    /// <summary>
    /// Handles a main tile click. The colour panel returns to this panel, and the id is stored for
    /// Refresh; the pay check comes first, then multi-part, 3D and 2D by id range.
    /// </summary>
    public void ClickItem(MainImageItem _item)
    {
        ColorPanel cpTemp = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
        cpTemp.SetBackUI(ColorPanel.BackUI.Main);
        m_iCurUseNum = _item.pNum;

        // A diamond id always opens PayPanel, whatever its range.
        if (m_dicDiamondObj.ContainsKey(m_iCurUseNum))
        {
            PayPanel ppTemp = (PayPanel)UIManage.Instance.GetPanel("PayPanel");
            ppTemp.Show();
        }
        else if (m_iCurUseNum >= 10000)
        {
            // Multi-part ids open BigTexturePanel with their JSON entry, so every such id on this
            // page needs a pDicBigTexData entry.
            BigTexData btdTemp = JsonLoad.Instance.pDicBigTexData[m_iCurUseNum.ToString()];
            BigTexturePanel btpTemp = (BigTexturePanel)UIManage.Instance.GetPanel("BigTexturePanel"); 
            btpTemp.SetAryItem(btdTemp , m_lstIPayItem);
            btpTemp.Show();
        }
        else if (m_iCurUseNum >= 5000)
        {
            string stTemp = m_iCurUseNum.ToString();
            // A 3D id listed as used opens SelectPanel with the tile's texture; otherwise the
            // panel hides and a new 3D drawing starts.
            if (PlayerData.Instance.lstUseImageName.Contains(stTemp))
            {
                SelectPanel spTemp = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
                spTemp.SetNum(m_iCurUseNum);
                spTemp.SetImageData(m_dicMainImage[m_iCurUseNum].texture);
                spTemp.Show();
            }
            else
            {
                Hide();
                PixelManage.Instance.Create3D(_item.pNum, true);
            }
        }
        else 
        {
            // 2D works are listed as id + 1, so tile 30 checks for "31". If found, SelectPanel
            // opens; if not, the panel hides and Create2D starts.
            string stTemp = (m_iCurUseNum+1).ToString();
            if (PlayerData.Instance.lstUseImageName.Contains(stTemp))
            {
                SelectPanel spTemp = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
                spTemp.SetNum(m_iCurUseNum);
                spTemp.SetImageData(m_dicMainImage[m_iCurUseNum].texture);
                spTemp.Show();
            }
            else
            {
                Hide();
                PixelManage.Instance.Create2D(_item.pNum, true);
            }
        }
    }

    /// <summary>
    /// Handles a saved-work tile click with the same 3D and 2D rules as ClickItem, but with no pay
    /// or multi-part step.
    /// </summary>
    public void ClickCollectItem(CollectImageItem _item)
    {
        ColorPanel cpTemp = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
        cpTemp.SetBackUI(ColorPanel.BackUI.Main);
        m_iCurUseNum = _item.pNum;
        // Only 5000 to 9999 is 3D here; every other id is handled as 2D.
        if (m_iCurUseNum >= 5000 && m_iCurUseNum<10000)
        {
            string stTemp = m_iCurUseNum.ToString();
            if (PlayerData.Instance.lstUseImageName.Contains(stTemp))
            {
                SelectPanel spTemp = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
                spTemp.SetNum(m_iCurUseNum);
                spTemp.SetImageData(m_dicMainImage[m_iCurUseNum].texture);
                spTemp.Show();
            }
            else
            {
                Hide();
                PixelManage.Instance.Create3D(_item.pNum, true);
            }
        }
        else
        {
            // Same id + 1 check as ClickItem; the SelectPanel texture comes from this page's own
            // background.
            string stTemp = (m_iCurUseNum + 1).ToString();
            if (PlayerData.Instance.lstUseImageName.Contains(stTemp))
            {
                SelectPanel spTemp = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
                spTemp.SetNum(m_iCurUseNum);
                spTemp.SetImageData(m_dicCollectImage[m_iCurUseNum].texture);
                spTemp.Show();
            }
            else
            {
                Hide();
                PixelManage.Instance.Create2D(_item.pNum, true);
            }
        }


    }

    /// <summary>
    /// Shows or hides every overlay in the given dictionary from the current filter values, so
    /// cleared filters hide again.
    /// </summary>
    private void RefreshFlowerImage(Dictionary<int,RawImage> _dic)
    {
        foreach (int item in _dic.Keys)
        {
            int iFilterNum = PlayerData.Instance.GetFilterData(item.ToString());
            if (iFilterNum != 0)
            {
                _dic[item].gameObject.SetActive(true);
                // Example: id 10 with value 3 loads "17" from 2D/Textures3.
                int iFlowerID = item + 4 + iFilterNum;
                _dic[item].texture = ResourcesManage.Instance.LoadTexture("2D/Textures3/", iFlowerID.ToString());
            }
            else
            {
                _dic[item].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns the 3D picture from the app's persistent data path when a .jpg with that name exists
    /// there, otherwise from Resources, which gives null if neither holds it.
    /// </summary>
    private Texture2D Get3DTexture(string _texName)
    {
        string stPath = Application.persistentDataPath + "/3D/Textures3D/" + _texName + ".jpg";
        Texture2D tex2dData = null;
        if (System.IO.File.Exists(stPath))
        {
            // The whole file is read into memory, then the stream is closed before decoding.
            System.IO.FileStream f = System.IO.File.OpenRead(stPath);
            f.Seek(0, System.IO.SeekOrigin.Begin);
            byte[] bytes = new byte[f.Length];
            f.Read(bytes, 0, (int)f.Length);
            f.Close();
            f.Dispose();
            f = null;
            // The 1×1 size is only a start; LoadImage resizes the texture to the decoded image.
            tex2dData = new Texture2D(1, 1);
            tex2dData.LoadImage(bytes);
            tex2dData.Apply();
        }
        else
        {
            tex2dData = Resources.Load<Texture2D>("3D/Textures3D/" + _texName);
        }
        return tex2dData;
    }

    /// <summary>
    /// True only when every part of a multi-part picture is finished. Parts are stored by their own
    /// id in lstFinishName, so part "41" counts when "41" is listed. An id with no entry returns
    /// false; an entry with an empty part list returns true, because 0 &gt;= 0.
    /// </summary>
    private bool CheckBigTexFinish(int _id)
    {
        int iIsFinishCount = 0;
        if (JsonLoad.Instance.pDicBigTexData.ContainsKey(_id.ToString()))
        {
            BigTexData btdTemp = JsonLoad.Instance.pDicBigTexData[_id.ToString()];
            foreach (var item in btdTemp.lstBigTexItemData)
            {
                // Parsing and reformatting makes the lookup numeric text, so a part named "041" is
                // matched as "41".
                int iTemp = int.Parse(item.itemName);
                if (PlayerData.Instance.lstFinishName.Contains(iTemp.ToString()))
                {
                    iIsFinishCount += 1;
                }
            }
            if (iIsFinishCount >= btdTemp.lstBigTexItemData.Count)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Hides every shown diamond and empties the set, so ClickItem stops sending those ids to
    /// PayPanel; later calls find nothing left to hide.
    /// </summary>
    public void Open()
    {
        foreach (var item in m_dicDiamondObj.Values)
        {
            item.SetActive(false);
        }
        m_dicDiamondObj.Clear();
    }

}
