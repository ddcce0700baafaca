/*
 * Builds a two-column scrolling list of picture parts for one big texture set, plus an assembled
 * view where each part is drawn at its own position over a parent image. SetAryItem parses the
 * part names, CreateItem builds the list entries and fills dictionaries keyed by part number, then
 * the content height is sized and the assembled view is created. A click goes through ClickItem to
 * the pay panel, the select panel or the 2D coloring view. Hide marks the panel so the next Show
 * redraws the last clicked part from saved pixels. Recycle must run before another SetAryItem,
 * since Dictionary.Add throws on duplicate keys.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BigTexturePanel : UIBase
{
    private UIButton m_backBtn;
    private RectTransform m_contentRT;
    private GameObject m_objImage;
    /// <summary>
    /// Part numbers in list order; an even index goes in the left column and an odd index in the
    /// right.
    /// </summary>
    private int[] m_iAryItem;
    /// <summary>
    /// Row index of the last placed entry, advanced by CreateItem and read by SetAryItem to size
    /// the content.
    /// </summary>
    private int m_iLineID;

    private float m_fInterval = 18f;
    private float m_fImageWidth = 340f;
    private float m_fImageHigh = 292f;
    private float m_fContentHeight = 292f;

    private Texture2D m_texGrayImageL;
    private Texture2D m_texGrayImageR;
    private Texture2D m_texFinishImageL;
    private Texture2D m_texFinishImageR;

    private List<GameObject> m_lstItemObj;
    private Dictionary<int, RawImage> m_dicImage;
    private Dictionary<int, MainParentImageData> m_dicParentImage;
    /// <summary>
    /// Assembled-view pieces keyed by part number plus one, the same key used for saved pixel data,
    /// unlike m_dicImage which uses the bare part number.
    /// </summary>
    private Dictionary<int, RawImage> m_dicItemImage = new Dictionary<int, RawImage>();
    private Dictionary<int, GameObject> m_dicFinishObj;
    /// <summary>
    /// Holds only the parts still locked behind payment; ClickItem sends any part found here to the
    /// pay panel.
    /// </summary>
    private Dictionary<int, GameObject> m_dicDiamondObj;

    /// <summary>
    /// Part number of the last clicked entry, redrawn by Show after the panel comes back from Hide.
    /// </summary>
    private int m_iCurUseNum;
    private bool m_bIsNeedRefresh;

    private Transform m_imageBGParent;
    private UIButton m_imageBGBtn;
    private RawImage m_imageParent;
    private string m_strImageParentName;
    /// <summary>
    /// Set by GetParentImage when every part of the set is finished; it gates the background button
    /// in Click.
    /// </summary>
    private bool m_bIsClickFinish;

    public override void Init()
    {
        base.Init();
        m_texGrayImageL = Resources.Load<Texture2D>("2D/MainPanel/01");
        m_texGrayImageR = Resources.Load<Texture2D>("2D/MainPanel/02");
        m_texFinishImageL = Resources.Load<Texture2D>("2D/MainPanel/03");
        m_texFinishImageR = Resources.Load<Texture2D>("2D/MainPanel/04");

        m_backBtn = transform.Find("BackBtn").gameObject.AddComponent<UIButton>();
        m_backBtn.OnBindEventDown(Click);

        m_contentRT = transform.Find("View/Viewport/Content").GetComponent<RectTransform>();
        m_objImage = m_contentRT.transform.Find("Image").gameObject;
        m_objImage.SetActive(false);

        m_lstItemObj = new List<GameObject>();
        m_dicImage = new Dictionary<int, RawImage>();
        m_dicParentImage = new Dictionary<int, MainParentImageData>();
        m_dicFinishObj = new Dictionary<int, GameObject>();
        m_dicDiamondObj = new Dictionary<int, GameObject>();

        m_imageBGParent = transform.Find("ImageBGParent");
        m_imageBGBtn = m_imageBGParent.GetComponent<UIButton>();
        m_imageBGBtn.OnBindEventDown(Click);

        m_bIsNeedRefresh = false;
    }

    public void SetAryItem(BigTexData _data, List<int> _lstPayItem)
    {
        List<int> l = new List<int>();
        for (int i = 0; i < _data.lstBigTexItemData.Count; i++)
        {
            l.Add(int.Parse(_data.lstBigTexItemData[i].itemName));
        }
        m_iAryItem = l.ToArray();
        m_bIsNeedRefresh = false;
        // Reset before CreateItem because CreateItem only increments it.
        m_iLineID = 0;
        CreateItem(_lstPayItem);
        Vector2 v2 = m_contentRT.sizeDelta;
        // Row count for sizing: with 5 parts the rows are 0, 1 and 2, so m_iLineID is 2, plus one
        // because 5 - 2 > 0 gives 3, and the height is 3 * 292 + 550 = 1426. With one or two parts
        // the height is 550.
        int iCount = m_iLineID;
        if (m_iAryItem.Length - 2 > 0)
            ++iCount;
        v2.y = iCount * m_fContentHeight + 550;
        m_contentRT.sizeDelta = v2;

        CreateImageParent(_data.imageName, m_imageBGParent);
        for (int i = 0; i < _data.lstBigTexItemData.Count; i++)
        {
            CreateImageItem(_data.lstBigTexItemData[i], m_imageBGParent);
        }
    }

    public void CreateImageParent(string _imageName, Transform _trans)
    {
        GameObject obj = new GameObject(_imageName);
        obj.transform.SetParent(_trans);
        RawImage imageRaw = obj.AddComponent<RawImage>();
        imageRaw.texture = GetParentImage(_imageName);
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchoredPosition3D = new Vector3(0,0,0);
        rt.transform.localScale = Vector3.one;
        imageRaw.SetNativeSize();
        m_imageParent = imageRaw;
        m_strImageParentName = _imageName;
    }

    /// <summary>
    /// Part n shows resource n+2 from 2D/Textures/, unless saved data exists under key n+1. Then it
    /// is redrawn at the loaded texture's size and stored under n+1.
    /// </summary>
    private void CreateImageItem(BigTexItemData _itemData, Transform _trans)
    {
        GameObject obj = new GameObject(_itemData.itemName);
        obj.transform.SetParent(_trans);
        RawImage imageRaw = obj.AddComponent<RawImage>();
        int iNum = int.Parse(_itemData.itemName) + 2;
        imageRaw.texture = ResourcesManage.Instance.LoadTexture("2D/Textures/", ( iNum).ToString());
        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchoredPosition3D = _itemData.GetPos();
        rt.transform.localScale = Vector3.one;
        imageRaw.SetNativeSize();

        iNum = int.Parse(_itemData.itemName) + 1;
        SaveImageData saveImageData = PlayerData.Instance.GetSaveImageData(iNum.ToString());
        if (saveImageData != null)
        {
            // The size comes from the default texture here, while CreateItem takes it from the
            // saved width and height.
            Texture2D texture2D = new Texture2D(Mathf.FloorToInt(imageRaw.texture.width), Mathf.FloorToInt(imageRaw.texture.height));
            texture2D.filterMode = FilterMode.Point;
            List<Color> lstColor = saveImageData.GetLstColor();
            texture2D.SetPixels(lstColor.ToArray());
            texture2D.Apply();
            imageRaw.texture = texture2D;
        }
        m_dicItemImage.Add(iNum, imageRaw);
    }

    private void CreateItem(List<int> _lstPayItem)
    {
        for (int i = 0; i < m_iAryItem.Length; i++)
        {
            GameObject obj = Instantiate(m_objImage);
            RawImage imageRaw = obj.GetComponent<RawImage>();
            MainParentImageData data = new MainParentImageData();
            data.m_rawImage = imageRaw;
            if (PlayerData.Instance.lstFinishName.Contains(m_iAryItem[i].ToString()))
            {
                // Even indexes take the left-hand textures and odd ones the right. Both the
                // finished and the gray texture are kept so RefreshImage can switch between them
                // later.
                if (i % 2 == 0)
                {
                    data.m_texFinishImage = m_texFinishImageL;
                    data.m_texGrayImage = m_texGrayImageL;
                    imageRaw.texture = m_texFinishImageL;
                }
                else
                {
                    data.m_texFinishImage = m_texFinishImageR;
                    data.m_texGrayImage = m_texGrayImageR;
                    imageRaw.texture = m_texFinishImageR;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    data.m_texFinishImage = m_texFinishImageL;
                    data.m_texGrayImage = m_texGrayImageL;
                    imageRaw.texture = m_texGrayImageL;
                }
                else
                {
                    data.m_texFinishImage = m_texFinishImageR;
                    data.m_texGrayImage = m_texGrayImageR;
                    imageRaw.texture = m_texGrayImageR;
                }
            }
            m_dicParentImage.Add(m_iAryItem[i], data);
            obj.name = m_iAryItem[i].ToString();
            obj.SetActive(true);
            obj.transform.SetParent(m_contentRT.transform);
            obj.transform.localScale = Vector3.one;
            // Rows advance at indexes 2, 4, 6 and so on, so the row is i / 2.
            if (i % 2 == 0 && i != 0)
            {
                m_iLineID++;
            }
            // Index 3 gives row 1, x = 18 + 340 + 5 = 363 and y = -292 + 1 = -291; every even
            // index sits at x = 18.
            float x = m_fInterval + (i % 2) * m_fImageWidth + (i % 2) * 5;
            float y = m_iLineID * -m_fImageHigh + m_iLineID;
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(x, y, 0);

            GameObject objFinish = obj.transform.Find("ImageFinish").gameObject;
            if (PlayerData.Instance.lstFinishName.Contains(m_iAryItem[i].ToString()))
            {
                objFinish.SetActive(true);
            }
            else
            {
                objFinish.SetActive(false);
            }
            m_dicFinishObj.Add(m_iAryItem[i], objFinish);
            GameObject objDiamond = obj.transform.Find("ImageDiamond").gameObject;
            objDiamond.SetActive(false);
            // A diamond is shown and registered only while pPayFinish is 0 and the part is in the
            // pay list.
            if (PlayerData.Instance.pPayFinish == 0 && _lstPayItem.Contains(m_iAryItem[i]))
            {
                objDiamond.SetActive(true);
                m_dicDiamondObj.Add(m_iAryItem[i], objDiamond);
            }

            GameObject objItem = obj.transform.Find("Image").gameObject;
            objItem.SetActive(true);
            objItem.name = "Image";
            objItem.transform.SetParent(obj.transform);
            objItem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            objItem.transform.localScale = Vector3.one;
            RawImage imageItemRaw = objItem.GetComponent<RawImage>();
            // Saved pixels under key n+1 take priority; otherwise the default resource n+2 is
            // loaded.
            int iNum = m_iAryItem[i] + 1;
            SaveImageData saveImageData = PlayerData.Instance.GetSaveImageData(iNum.ToString());
            Texture2D texture2D = null;
            if (saveImageData == null)
            {
                iNum = m_iAryItem[i] + 2;
                texture2D = ResourcesManage.Instance.LoadTexture("2D/Textures/", iNum.ToString());
                imageItemRaw.texture = texture2D;
            }
            else
            {
                texture2D = new Texture2D( Mathf.FloorToInt(saveImageData.width), Mathf.FloorToInt (  saveImageData.height));
                texture2D.filterMode = FilterMode.Point;
                List<Color> lstColor = saveImageData.GetLstColor();
                texture2D.SetPixels(lstColor.ToArray());
                texture2D.Apply();
                imageItemRaw.texture = texture2D;
            }

            BigTextureItem script = obj.AddComponent<BigTextureItem>();
            script.pNum = m_iAryItem[i];
            script.SetBigTexturePanel(this);
            m_dicImage.Add(m_iAryItem[i], imageItemRaw);

            m_lstItemObj.Add(obj);
        }
    }

    public override void Show()
    {
        base.Show();
        // The flag is cleared in SetAryItem, so the first Show after building the list does not
        // refresh it.
        if (m_bIsNeedRefresh)
        {
            RefreshImage(m_iCurUseNum);
            m_bIsNeedRefresh = false;
        }
    }

    public override void Hide()
    {
        base.Hide();
        // Every Hide arms a refresh, including the Hide from ClickItem before opening the 2D view,
        // so coloring changes show up when this panel returns.
        m_bIsNeedRefresh = true;
    }

    /// <summary>
    /// Destroys the list entries and the assembled-view objects under m_imageBGParent.
    /// </summary>
    public void Recycle()
    {
        for (int i = 0; i < m_lstItemObj.Count; i++)
        {
            Destroy(m_lstItemObj[i]);
        }
        Destroy(m_imageParent.gameObject);
        foreach (RawImage imageRaw in m_dicItemImage.Values)
        {
            Destroy(imageRaw.gameObject);
        }
        m_lstItemObj.Clear();
        m_dicImage.Clear();
        m_dicItemImage.Clear();
        m_dicParentImage.Clear();
        m_dicFinishObj.Clear();
        m_dicDiamondObj.Clear();
    }

    void Update()
    {

    }

    public void ClickItem(BigTextureItem _item)
    {
        // The color panel's back target is set before branching, so it points here whichever panel
        // opens.
        ColorPanel panel = (ColorPanel)UIManage.Instance.GetPanel("ColorPanel");
        panel.SetBackUI(ColorPanel.BackUI.BigTexture);

        m_iCurUseNum = _item.pNum;
        string strKey = (m_iCurUseNum+1).ToString();
        // The payment check comes first, so a locked part opens the pay panel even if it has been
        // used before.
        if (m_dicDiamondObj.ContainsKey(m_iCurUseNum))
        {
            PayPanel sPanel = (PayPanel)UIManage.Instance.GetPanel("PayPanel");
            sPanel.Show();
        }
        else if (PlayerData.Instance.lstUseImageName.Contains(strKey) )
        {
            SelectPanel sPanel = (SelectPanel)UIManage.Instance.GetPanel("SelectPanel");
            sPanel.SetNum(m_iCurUseNum);
            sPanel.SetImageData(m_dicImage[m_iCurUseNum].texture);
            sPanel.Show();
        }
        else
        {
            MainPanel sPanel = (MainPanel)UIManage.Instance.GetPanel("MainPanel");
            sPanel.Hide();
            // Otherwise both panels are hidden and part n is opened for coloring in the 2D view.
            Hide();
            PixelManage.Instance.Create2D(m_iCurUseNum , true);
        }
    }

    private void Click(GameObject _obj)
    {
        if (m_backBtn.gameObject == _obj)
        {
            // Recycle runs before Hide. When Hide arms a refresh, the later Show finds m_dicImage
            // empty and RefreshImage returns at once.
            Recycle();
            Hide();
        }
        else if(m_imageBGBtn.gameObject == _obj && m_bIsClickFinish)
        {
            Debug.LogError("分享用");
        }
	}

    /// <summary>
    /// Redraws the part from its saved pixels at the size of its current texture, in both the list
    /// and the assembled view. It reloads the parent image, which also recomputes m_bIsClickFinish.
    /// It then sets the finished or gray texture and the finish marker for m_iCurUseNum.
    /// </summary>
    private void RefreshImage(int _itemName)
    {
        if (!m_dicImage.ContainsKey(_itemName))
            return;
        int iIndex = _itemName + 1;
        SaveImageData saveImageData = PlayerData.Instance.GetSaveImageData(iIndex.ToString());
        RawImage imageItemRaw = m_dicImage[_itemName];
        if (imageItemRaw.texture == null)
            return;

        Texture2D texture2D = new Texture2D(Mathf.FloorToInt(imageItemRaw.texture.width), Mathf.FloorToInt(imageItemRaw.texture.height));
        texture2D.filterMode = FilterMode.Point;
        List<Color> lstColor = saveImageData.GetLstColor();
        texture2D.SetPixels(lstColor.ToArray());
        texture2D.Apply();
        imageItemRaw.texture = texture2D;

        if (m_dicItemImage.ContainsKey(iIndex))
        {
            m_dicItemImage[iIndex].texture = texture2D;
        }

        m_imageParent.texture = GetParentImage(m_strImageParentName);
        if (PlayerData.Instance.lstFinishName.Contains(m_iCurUseNum.ToString()))
        {
            m_dicParentImage[m_iCurUseNum].m_rawImage.texture = m_dicParentImage[m_iCurUseNum].m_texFinishImage;
            m_dicFinishObj[m_iCurUseNum].SetActive(true);
        }
        else
        {
            m_dicParentImage[m_iCurUseNum].m_rawImage.texture = m_dicParentImage[m_iCurUseNum].m_texGrayImage;
            m_dicFinishObj[m_iCurUseNum].SetActive(false);
        }
    }

    /// <summary>
    /// Name "100" loads TexturesBig resource "101" when the set is finished and "102" otherwise. As
    /// a side effect it sets m_bIsClickFinish, and int.Parse throws on a non-numeric name.
    /// </summary>
    private Texture2D GetParentImage(string _name)
    {
        int iNum = int.Parse(_name);
        if (CheckBigTexFinish(int.Parse(_name)))
        {
            iNum++;
            m_bIsClickFinish = true;
        }
        else
        {
            iNum += 2;
            m_bIsClickFinish = false;
        }
        return ResourcesManage.Instance.LoadTexture("2D/TexturesBig/", iNum.ToString());
    }

    /// <summary>
    /// True once every part's id is in the finished list; a set with no parts counts as
    /// finished. Throws if the id is not in pDicBigTexData.
    /// </summary>
    private bool CheckBigTexFinish(int _id)
    {
        int iCount = 0;
        BigTexData item = JsonLoad.Instance.pDicBigTexData[_id.ToString()];
        foreach (BigTexItemData itemData in item.lstBigTexItemData)
        {
            // The parse and ToString round trip matches names in canonical form, so "007" is
            // looked up as "7".
            int iIndex = int.Parse(itemData.itemName);
            if (PlayerData.Instance.lstFinishName.Contains(iIndex.ToString()))
            {
                iCount++;
            }
        }

        if (iCount >= item.lstBigTexItemData.Count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hides every diamond marker and empties the dictionary, so ClickItem stops sending these
    /// parts to the pay panel.
    /// </summary>
    public void Open()
    {
        foreach (GameObject itemObj in m_dicDiamondObj.Values)
        {
            itemObj.SetActive(false);
        }
        m_dicDiamondObj.Clear();
    }
}
