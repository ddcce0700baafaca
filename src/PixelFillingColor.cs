/*
 * Runs one colour-by-number picture. Init loads a final-colour texture and either a numbered
 * starting texture or saved progress, then builds five stacked RawImage layers under CreateParent:
 * base pixels, tint, selection highlight, number overlay and completed cells. Per-cell state is
 * keyed by "x-y" strings, and each distinct final colour gets a set number from 1 that ties the
 * highlight lists, the per-colour counters and the colour panel together. Taps come in through
 * SetPixel, which maps a position to a cell and then either runs a queued range fill for a
 * power-up or paints the cell and updates the counts. Zoom and pan clamp CreateParent and fade the
 * overlays in with zoom, and SaveData writes the base texture back to PlayerData; SetCreateNum and
 * IsReset must be called before Init, and every other method needs Init to have run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class PixelFillingColor : MonoBehaviour
{
    /// <summary>
    /// Prefab used for every layer; PixelImage loads it from Resources on first use when it is left
    /// unset.
    /// </summary>
    public UnityEngine.Object m_pixelObj;

    /// <summary>
    /// Shared parent of all layers, so scaling or moving it zooms or pans the whole picture;
    /// Recycle resets it to the origin at unit scale.
    /// </summary>
    private GameObject m_createParent ;
    /// <summary>
    /// Current zoom, which ScaleCreateParent keeps between 1 and m_fMaxScaleFactor.
    /// </summary>
    private float m_fScaleFactor = 1;
    /// <summary>
    /// Overwritten in Init as one tenth of the texture width, so a picture 80 pixels wide gets 8.
    /// </summary>
    private float m_fMaxScaleFactor = 4;//放大的尺寸
    /// <summary>
    /// Base for resource names: the final-colour texture is this plus 1, the numbered starting
    /// texture plus 2 and the number overlay plus 3.
    /// </summary>
    private int m_iCreateNum = 100;//生成编号
    /// <summary>
    /// Always recomputed as 360 × (zoom − 1) before positions are clamped.
    /// </summary>
    private float m_fBound = 0;//最大移动的距离
    private int m_iLastSelectNum = -1;//上一次选择的颜色位置

    private List<Color> m_lstColor;//颜色列表
    private Dictionary<string, Color> m_dicFinishColor;//最终像素数据
    private Dictionary<string, Color> m_dicInitColor;//当前像素数据
    private Dictionary<Color, int> m_dicColorSetNum;//颜色SetNum，key 颜色值，value id值
    private Dictionary<int, List<string>> m_dicHighlightColor;//颜色高亮像素坐标列表，key id值，value x-y  字符串
    private Dictionary<string, Color> m_dicHighlightFormerColor;//高亮像素坐标的颜色值，key x-y  字符串，value 颜色值

    /// <summary>
    /// Queue for range fills: ids run from 1 to m_iCheckId, m_iStartId is the read cursor, and this
    /// list marks cells already visited so none is handled twice.
    /// </summary>
    private List<PixelColorItem> m_lstCheckColorItem = new List<PixelColorItem>();//已经搜索过的color item列表
    private Dictionary<int, PixelColorItem> m_dicCheckColorItem = new Dictionary<int, PixelColorItem>();//检查正在搜索的color item 数据，方便指定搜索
    private Dictionary<string, PixelColorItem> m_dicColorItem = new Dictionary<string, PixelColorItem>();

    private int m_iCheckId = 0;//下一个需要搜索的id
    private int m_iRemoveId = 0;//移除的id
    private int m_iStartId = 0;//开始搜搜的id

    /// <summary>
    /// Counts the calls made by the current bomb fill, which stops when the limit is reached.
    /// </summary>
    private int m_iBombRunCount = 0;

    public int pCreateNum { get { return m_iCreateNum; } }
    public List<Color> pLstColor { get { return m_lstColor; } }
    public Dictionary<string, PixelColorItem> pDicColorItem { get { return m_dicColorItem; } }
    private string m_strImageName;
    private SaveImageData m_saveImageData;
    /// <summary>
    /// When true, Init ignores saved progress and starts from the numbered texture.
    /// </summary>
    private bool m_bIsReset = false;

    public Texture2D pTexPixel { get { return m_texPixel; } }
    /// <summary>
    /// Base layer holding every cell's current colour; this is the only texture SaveData persists.
    /// </summary>
    private Texture2D m_texPixel;                   
    /// <summary>
    /// Tint layer: painted cells show in their colour and untouched cells are brightened; it fades
    /// in with zoom.
    /// </summary>
    private Texture2D m_texTintPixel;
    /// <summary>
    /// Selection layer: transparent except for the cells of the selected colour that still need
    /// filling.
    /// </summary>
    private Texture2D m_texSelectPixel;
    /// <summary>
    /// Completed-cell layer: shows only cells that already match their final colour.
    /// </summary>
    private Texture2D m_texFillCompletePixed;

    private RawImage m_imagePixed;
    private RawImage m_imageNum;
    private Texture2D m_texImageNum;
    private RawImage m_imageTint;
    private RawImage m_imageSelect;
    private RawImage m_imageFillComplete;

    private int m_iFinishCurCount = 0;                                      //已完成数量
    /// <summary>
    /// Every picture cell is counted once in Init, and ShowFinishPanel compares m_iFinishCurCount
    /// against this.
    /// </summary>
    private int m_iFinishCount = 0;                                         //需要完成数量
    private Dictionary<int, int> m_dicFinishAssignCurCount = new Dictionary<int, int>();    //分配颜色已完成数量，key 颜色take值（color按钮用）value 已完成数量
    private Dictionary<int, int> m_dicFinishAssignAllCount = new Dictionary<int, int>();    //分配颜色需完成数量，key 颜色take值（color按钮用）value 需完成数量
    /// <summary>
    /// Set on completion so FixedUpdate zooms the picture back out.
    /// </summary>
    private bool m_bIsFinishScaleParent = false;
    /// <summary>
    /// Last cell handled by SetPixel, so dragging over the same cell is ignored until another cell
    /// is touched.
    /// </summary>
    private string m_strCurSelectKey = string.Empty;            //当前点击的像素坐标 key

    #region 道具使用

    /// <summary>
    /// Set number chosen in the panel; the parameterless AddFinishAssignColor credits this set.
    /// </summary>
    private int m_iCurSelectNum;//使用道具当前选择的数字

    #endregion 道具使用

    void Start()
    {
    }

    /// <summary>
    /// After completion, zoom drops by 0.1 per fixed step until it reaches 1; starting from 4 this
    /// takes 30 steps.
    /// </summary>
    void FixedUpdate()
    {
        if (m_bIsFinishScaleParent)
        {
            ScaleCreateParent(-0.1f);
            if (m_fScaleFactor <= 1)
            {
                m_bIsFinishScaleParent = false;
            }
        }
    }

    /// <summary>
    /// Must be called before Init, which builds every resource name from this value.
    /// </summary>
    public void SetCreateNum(int _id)
    {
        m_iCreateNum = _id;
    }

    /// <summary>
    /// Must be called before Init to take effect.
    /// </summary>
    public void IsReset(bool _b)
    {
        m_bIsReset = _b;
    }

    public void Init()
    {
        // The click effect is found by scene path; its particle's shared material is tinted with
        // the colour of each correct fill.
        clickEffest = GameObject.Find("clickEffest");

        m_particle = GameObject.Find("clickEffest/particle").GetComponent<MeshRenderer>().sharedMaterial;

        // The base image is created first; the layers created after it are later siblings under
        // the same parent, so they draw above it.
        GameObject obj = PixelImage();

        m_imageTint = PixelImage("Tint").AddComponent<RawImage>();
        m_imageSelect = PixelImage("Select").AddComponent<RawImage>();
        m_imageNum = PixelImage("Num").AddComponent<RawImage>();
        m_imageFillComplete = PixelImage("FillComplete").AddComponent<RawImage>();

        //加载数字图片
        string strImageName = (m_iCreateNum + 3).ToString();
        Texture2D texImageNum = ResourcesManage.Instance.LoadTexture("2D/Textures2/", strImageName);
        m_texImageNum = new Texture2D(Mathf.FloorToInt(texImageNum.width), Mathf.FloorToInt(texImageNum.height));
        // The overlay's pixels are copied into a new texture of the same size.
        m_texImageNum.SetPixels(texImageNum.GetPixels());
        m_texImageNum.Apply();
        m_imageNum.texture = m_texImageNum;
        // The number overlay starts fully transparent; AlphaPixelItemText raises its alpha as the
        // picture is zoomed in.
        m_imageNum.color = new Color(0.0f, 0.0f, 0.0f, 0f);


        // Same transform that PixelImage parents the layers to.
        m_createParent = UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent").gameObject;

        m_lstColor = new List<Color>();
        m_dicFinishColor = new Dictionary<string, Color>();
        m_dicInitColor = new Dictionary<string, Color>();
        m_dicColorItem = new Dictionary<string, PixelColorItem>();

        m_dicColorSetNum = new Dictionary<Color, int>();//颜色标记
        m_dicHighlightColor = new Dictionary<int, List<string>>();
        m_dicHighlightFormerColor = new Dictionary<string, Color>();

        // The picture's key for saved progress, image-use records and the finish id.
        m_strImageName = (m_iCreateNum + 1).ToString();
        Texture2D texColor = ResourcesManage.Instance.LoadTexture("2D/Textures/", m_strImageName);
        float fWidth = texColor.width;
        float fHeight = texColor.height;

        int iCreateSetIndex = 0;

        // First pass over the final-colour texture, column by column from the bottom-left;
        // transparent pixels are not cells. Each new colour gets the next set number, so set 1 is
        // the first opaque colour met: three colours get 1, 2 and 3.
        for (int i = 0; i < fWidth; i++)
        {
            for (int j = 0; j < fHeight; j++)
            {
                Color colorTemp = texColor.GetPixel(i, j);

                if (colorTemp.a == 0)
                {
                    continue;
                }

                //初始化数据
                if (!m_lstColor.Contains(colorTemp))
                {
                    m_lstColor.Add(colorTemp);
                    iCreateSetIndex++;
                    m_dicColorSetNum.Add(colorTemp, iCreateSetIndex);
                }

                // Cell key, e.g. column 12, row 5 gives "12-5"; every dictionary below uses this
                // format.
                string strKey = i + "-" + j;

                //像素最终数据
                m_dicFinishColor.Add(strKey, colorTemp);

                //像素高亮类型数据
                if (m_dicColorSetNum.ContainsKey(colorTemp))
                {
                    int iSetNum = m_dicColorSetNum[colorTemp];
                    if (!m_dicHighlightColor.ContainsKey(iSetNum))
                    {
                        m_dicHighlightColor.Add(iSetNum, new List<string>());
                    }
                    m_dicHighlightColor[iSetNum].Add(strKey);

                    if (!m_dicFinishAssignCurCount.ContainsKey(iSetNum))
                    {
                        m_dicFinishAssignCurCount.Add(iSetNum, 0);
                    }

                    if (!m_dicFinishAssignAllCount.ContainsKey(iSetNum))
                    {
                        m_dicFinishAssignAllCount.Add(iSetNum, 0);
                    }
                    // Builds the total number of cells per set, which the per-colour completion
                    // checks compare against.
                    m_dicFinishAssignAllCount[iSetNum]++;
                }
            }
        }

        // The numbered starting texture; the base layer starts from it unless saved progress is
        // used.
        strImageName = (m_iCreateNum + 2).ToString();
        Texture2D texNum = ResourcesManage.Instance.LoadTexture("2D/Textures/", strImageName);
        Color[] lstNumColor = texNum.GetPixels();

        // A trigger collider with the same 720×720 size as the layer's rect.
        BoxCollider boxCollider = obj.AddComponent<BoxCollider>();
        boxCollider.isTrigger = true;
        boxCollider.size = new Vector3(720, 720, 0);
        RawImage rawImagePixed = obj.AddComponent<RawImage>();


        m_saveImageData = PlayerData.Instance.GetSaveImageData(m_strImageName);
        Texture2D texPixel = new Texture2D(Mathf.FloorToInt(texNum.width), Mathf.FloorToInt(texNum.height));//贴图大小

        // With no save, or when reset is requested, the base layer starts from the numbered
        // texture; otherwise it starts from the saved colours in GetPixels order.
        if (m_saveImageData == null || m_bIsReset)
        {
            texPixel.SetPixels(lstNumColor);
        }
        else
        {
            List<Color> lstColor = m_saveImageData.GetLstColor();
            texPixel.SetPixels(lstColor.ToArray());
        }

        texPixel.filterMode = FilterMode.Point;
        texPixel.Apply();
        rawImagePixed.texture = texPixel;

        Texture2D texPixelTmp = new Texture2D(Mathf.FloorToInt(texNum.width), Mathf.FloorToInt(texNum.height));
        Texture2D texPixelSelect = new Texture2D(Mathf.FloorToInt(texNum.width), Mathf.FloorToInt(texNum.height));
        Texture2D texPixeFinish = new Texture2D(Mathf.FloorToInt(texNum.width), Mathf.FloorToInt(texNum.height));

        // Second pass: every overlay cell starts as transparent white, then opaque base cells that
        // are also picture cells get their state.
        for (int i = 0; i < fWidth; i++)
        {
            for (int j = 0; j < fHeight; j++)
            {
                Color fillColor = Color.white;
                fillColor.a = 0;
                texPixelSelect.SetPixel(i, j, fillColor);
                texPixelTmp.SetPixel(i, j, fillColor);
                texPixeFinish.SetPixel(i, j, fillColor);

                Color colorTemp = texPixel.GetPixel(i, j);

                if (colorTemp.a == 0)
                {
                    continue;
                }

                string strKey = i + "-" + j;
                if (m_dicFinishColor.ContainsKey(strKey))
                {
                    //初始化像素数据 
                    m_dicInitColor.Add(strKey, colorTemp);

                    //完成判定
                    if (m_dicFinishColor[strKey] == colorTemp)
                    {
                        // A cell that is already correct counts toward total and per-colour
                        // progress and appears on the tint and completed layers.
                        m_iFinishCurCount++;
                        InitAddFinishAssignColor(colorTemp);
                        texPixeFinish.SetPixel(i, j, colorTemp);
                        texPixelTmp.SetPixel(i, j, colorTemp);
                    }
                    else
                    {
                        // 初始化选中样式
                        if (m_dicInitColor[strKey] != texNum.GetPixel(i, j))
                        {
                            texPixelTmp.SetPixel(i, j, colorTemp);
                        }
                        else
                        {
                            //投射样式，显示任务底色绘制效果
                            Color tempColor = colorTemp;
                            // An untouched cell has each channel raised by 1 before it goes to the
                            // tint layer, so it looks different there from painted cells.
                            tempColor.r += 1;
                            tempColor.g += 1;
                            tempColor.b += 1;
                            texPixelTmp.SetPixel(i, j, tempColor);
                        }
                    }
                    // Every picture cell counts toward the total, whatever its state.
                    m_iFinishCount++;

                    // Each item carries the cell's current and final colour and its coordinates,
                    // and it is what the range fills walk.
                    PixelColorItem pixelColorItem = new PixelColorItem();
                    pixelColorItem.pPixelFillingColor = this;
                    pixelColorItem.initColor = colorTemp;                               //初始化颜色记录
                    pixelColorItem.finishColor = m_dicFinishColor[strKey];           //最终颜色记录
                    pixelColorItem.x = i;
                    pixelColorItem.y = j;

                    m_dicColorItem.Add(strKey, pixelColorItem);
                }
            }
        }

        // Neighbour links are built in a separate loop, once every cell's item exists.
        foreach (var item in m_dicColorItem.Values)
        {
            item.SetNearItem();
        }

        m_imagePixed = rawImagePixed;
        m_texPixel = texPixel;
        // Zoom limit scales with picture width, e.g. 80 wide gives 8.
        m_fMaxScaleFactor = m_texPixel.width * 0.1f;

        texPixelTmp.filterMode = FilterMode.Point;
        texPixelTmp.Apply();
        m_imageTint.texture = texPixelTmp;
        m_texTintPixel = texPixelTmp;
        Color colorTint = m_imageTint.color;
        // The tint layer starts hidden, like the number overlay.
        colorTint.a = 0;
        m_imageTint.color = colorTint;

        texPixelSelect.filterMode = FilterMode.Point;
        texPixelSelect.Apply();
        m_imageSelect.texture = texPixelSelect;
        // Selection is drawn through a 0.7 grey multiplier at no zoom; AlphaPixelItemText
        // brightens it as zoom grows.
        m_imageSelect.color = new Color(0.7f, 0.7f, 0.7f);
        m_texSelectPixel = texPixelSelect;

        texPixeFinish.filterMode = FilterMode.Point;
        texPixeFinish.Apply();
        m_texFillCompletePixed = texPixeFinish;
        m_imageFillComplete.texture = m_texFillCompletePixed;


        // A picture already complete from saved progress triggers completion at once; set 1 is
        // then highlighted by default.
        ShowFinishPanel();
        SelectPixelColorItem(1);
    }

    /// <summary>
    /// Creates one layer under CreateParent, centred, 720×720 and at unit scale; SetPixel's cell
    /// mapping and the pan bounds rely on this 720 size.
    /// </summary>
    GameObject PixelImage(string _nameTag = "")
    {
        if (m_pixelObj == null)
        {
            m_pixelObj = Resources.Load("2D/PixelImage");
        }
        GameObject rawImageObj = UnityEngine.Object.Instantiate(m_pixelObj) as GameObject;
        rawImageObj.name = "PixelImage" + _nameTag;
        rawImageObj.SetActive(true);
        rawImageObj.transform.SetParent(UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent"));

        RectTransform rect = rawImageObj.GetComponent<RectTransform>();
        rect.anchoredPosition3D = Vector3.zero;
        rect.sizeDelta = new Vector2(720, 720);
        rawImageObj.transform.localScale = Vector3.one;

        return rawImageObj;
    }

    /// <summary>
    /// The number overlay and the tint layer always share one alpha.
    /// </summary>
    private void SetAlphaText(float _alpha)
    {
        Color colorNum = m_imageNum.color;
        colorNum.a = _alpha;
        m_imageNum.color = colorNum;
        colorNum = m_imageTint.color;
        colorNum.a = _alpha;
        m_imageTint.color = colorNum;
    }

    private void AlphaPixelItemText()
    {
        // Zoom mapped to overlay alpha: with a maximum of 8 and a zoom of 2, (2−1)/(8−1)×2.8 =
        // 0.4, and alpha is clamped to 0..1, so the overlays are fully shown from about 36% of the
        // zoom range.
        float alpha = (m_fScaleFactor - 1) / (m_fMaxScaleFactor - 1);

        alpha = alpha * 2.8f;

        if (alpha <= 0)
        {
            alpha = 0;
        }

        if (alpha >= 1)
        {
            alpha = 1;
        }

        SetAlphaText(alpha);

        Color color = m_imageSelect.color;
        // Selection grey runs from 0.7 at zoom 1 up to 1; at alpha 0.4 it is 1.1, which is clamped
        // to 1.
        float fcolor = alpha + 0.7f;
        if (fcolor >= 1)
        {
            fcolor = 1;
        }
        color.r = fcolor;
        color.g = fcolor;
        color.b = fcolor;
        m_imageSelect.color = color;
    }

    /// <summary>
    /// Adds to the zoom, clamps it, applies it to the parent, refreshes the overlay fade and then
    /// re-clamps the position for the new bounds.
    /// </summary>
    public void ScaleCreateParent(float _value)
    {
        m_fScaleFactor += _value;

        if (m_fScaleFactor <= 1)
        {
            m_fScaleFactor = 1;
        }

        if (m_fScaleFactor >= m_fMaxScaleFactor)
        {
            m_fScaleFactor = m_fMaxScaleFactor;
        }

        m_createParent.transform.localScale = new Vector3(m_fScaleFactor, m_fScaleFactor, 1);
        AlphaPixelItemText();
        // The 720-unit picture has a half-width of 360, so at zoom 2 it spans 1440 and can move
        // 360 before an edge enters view.
        m_fBound = 360 * (m_fScaleFactor - 1);

        ScaleSetPos();
    }

    /// <summary>
    /// The offset is applied in world space, and the local position is then clamped.
    /// </summary>
    public void MoveCreateParent(Vector3 _pos)
    {
        m_createParent.transform.position += _pos;
        m_fBound = 360 * (m_fScaleFactor - 1);

        ScaleSetPos();
    }

    /// <summary>
    /// Each axis is clamped on its own to ±m_fBound in local space; at zoom 1 the bound is 0, so
    /// the picture is pinned to the centre.
    /// </summary>
    private void ScaleSetPos()
    {
        Vector3 pos = m_createParent.transform.localPosition;
        if (m_createParent.transform.localPosition.x > m_fBound)
        {
            pos.x = m_fBound;
            m_createParent.transform.localPosition = pos;
        }
        if (m_createParent.transform.localPosition.x < -m_fBound)
        {
            pos.x = -m_fBound;
            m_createParent.transform.localPosition = pos;
        }
        if (m_createParent.transform.localPosition.y > m_fBound)
        {
            pos.y = m_fBound;
            m_createParent.transform.localPosition = pos;
        }
        if (m_createParent.transform.localPosition.y < -m_fBound)
        {
            pos.y = -m_fBound;
            m_createParent.transform.localPosition = pos;
        }
    }

    /// <summary>
    /// Records the chosen set and redraws the selection layer for it.
    /// </summary>
    public void SelectPixelColorItem(int _num)
    {
        m_iCurSelectNum = _num;

        //取消现有高亮的像素

        if (PlayerData.Instance.pHighlight == 0)
        {
            return;
        }

        // Only the cells recorded by the previous call are cleared back to transparent.
        foreach (var item in m_dicHighlightFormerColor.Keys)
        {
            string[] strValue = item.Split('-');
            Color fillColor = Color.white;
            fillColor.a = 0;
            m_texSelectPixel.SetPixel(int.Parse(strValue[0]), int.Parse(strValue[1]), fillColor);
        }
        m_dicHighlightFormerColor.Clear();

        // _num must be a set number from Init; a number with no entry throws KeyNotFoundException.
        for (int i = 0; i < m_dicHighlightColor[_num].Count; i++)
        {
            string strKey = m_dicHighlightColor[_num][i];
            string[] strValue = strKey.Split('-');
            //绘制高亮效果

            //固定蒙版
            Color fillColor = Color.white;
            fillColor.r = 0.75f;
            fillColor.g = 0.75f;
            fillColor.b = 0.75f;
            fillColor.a = 1f;

            Color tempColor = m_texPixel.GetPixel(int.Parse(strValue[0]), int.Parse(strValue[1]));

            // Cells of this set not yet in their final colour get a solid 0.75 grey mask.
            if (m_dicFinishColor[strKey] != tempColor)
            {
                m_texSelectPixel.SetPixel(int.Parse(strValue[0]), int.Parse(strValue[1]), fillColor);

                //记录当前高亮的数据，方便取消
                if (!m_dicHighlightFormerColor.ContainsKey(strKey))
                {
                    m_dicHighlightFormerColor.Add(strKey, Color.black);
                }
                // Only the keys of this dictionary are read back, to clear the highlight on the
                // next call.
                m_dicHighlightFormerColor[strKey] = m_dicInitColor[strKey];
            }

            // When the recorded current colour differs from what the base texture returns, that
            // colour darkened by 0.2 per channel is drawn instead of the grey mask.
            if (m_dicInitColor[strKey] != tempColor)
            {
                fillColor = m_dicInitColor[strKey];
                fillColor.r -= 0.2f;
                fillColor.g -= 0.2f;
                fillColor.b -= 0.2f;
                m_texSelectPixel.SetPixel(int.Parse(strValue[0]), int.Parse(strValue[1]), fillColor);

                //记录当前高亮的数据，方便取消
                if (!m_dicHighlightFormerColor.ContainsKey(strKey))
                {
                    m_dicHighlightFormerColor.Add(strKey, Color.black);
                }
                m_dicHighlightFormerColor[strKey] = m_dicInitColor[strKey];
            }
        }

        // A single Apply after all writes uploads the layer once.
        m_texSelectPixel.Apply();
    }

    #region 使用道具

    /// <summary>
    /// 更改区域颜色
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    public void CallRangeChangeFinishItem(int _x, int _y)
    {
        // Each power-up consumes one charge and saves before it fills; with no charges left,
        // nothing happens.
        if (PlayerData.Instance.pRangeChangeFinishCount <= 0)
        {
            return;
        }

        PlayerData.Instance.pRangeChangeFinishCount--;
        PlayerData.Instance.Save();

        // The queue is reset so that the previous fill's visited list and ids do not block or
        // misdirect this one.
        ResetRangeItemData();
        RangeChangeFinishItem(_x, _y);
    }

    /// <summary>
    /// 炸弹无视其他颜色填充
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    public void CallRangeBombFinishItem(int _x, int _y)
    {
        if (PlayerData.Instance.pRangeBombFinishCount <= 0)
        {
            return;
        }

        PlayerData.Instance.pRangeBombFinishCount--;
        PlayerData.Instance.Save();

        ResetRangeItemData();
        RangeBombFinishItem(_x, _y);
    }

    /// <summary>
    /// 递归标记像素点, 指定像素坐标
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    private void RangeChangeFinishItem(int _x, int _y)
    {
        string strKey = _x + "-" + _y;
        PixelColorItem pixelItem = m_dicColorItem[strKey];
        //判断当前是否已经搜索过
        if (!m_lstCheckColorItem.Contains(pixelItem))
        {
            // The start cell itself is filled when needed and marked visited.
            if (m_dicInitColor[strKey] != pixelItem.finishColor)
            {
                //已经搜索的item
                m_texPixel.SetPixel(_x, _y, pixelItem.finishColor);
                m_texTintPixel.SetPixel(_x, _y, pixelItem.finishColor);
                m_texFillCompletePixed.SetPixel(_x, _y, pixelItem.finishColor);

                Color fillColor = Color.white;
                fillColor.a = 0;
                m_texSelectPixel.SetPixel(_x, _y, fillColor);

                m_iFinishCurCount++;
                AddFinishAssignColor(pixelItem.finishColor);
                m_dicInitColor[strKey] = pixelItem.finishColor;
            }
            m_lstCheckColorItem.Add(pixelItem);
        }

        //判断相邻四个数据是否搜索过
        for (int i = 0; i < pixelItem.pLstNearItem.Count; i++)
        {
            if (!m_lstCheckColorItem.Contains(pixelItem.pLstNearItem[i]))
            {
                Color nextColor = pixelItem.pLstNearItem[i].finishColor;
                // Only neighbours with the same final colour are considered. Those already correct
                // are queued too, so the fill spreads through cells the player painted.
                if (pixelItem.finishColor == nextColor)
                {
                    int x = pixelItem.pLstNearItem[i].x;
                    int y = pixelItem.pLstNearItem[i].y;
                    strKey = x + "-" + y;
                    if (m_dicInitColor[strKey] != nextColor)
                    {
                        m_texPixel.SetPixel(x, y, nextColor);
                        m_texTintPixel.SetPixel(x, y, nextColor);
                        m_texFillCompletePixed.SetPixel(x, y, nextColor);

                        Color fillColor = Color.white;
                        fillColor.a = 0;
                        m_texSelectPixel.SetPixel(x, y, fillColor);

                        m_iFinishCurCount++;
                        AddFinishAssignColor(nextColor);
                        m_dicInitColor[strKey] = nextColor;
                    }
                    //加入到搜索列表
                    m_iCheckId++;
                    m_dicCheckColorItem.Add(m_iCheckId, pixelItem.pLstNearItem[i]);
                    m_lstCheckColorItem.Add(pixelItem.pLstNearItem[i]);
                }
            }
        }

        // The cursor advances to the next queued id; ids start at 1 because m_iCheckId is
        // incremented before each Add.
        m_iStartId++;
        if (m_iStartId <= m_iCheckId)
        {
            PixelColorItem tempItem = m_dicCheckColorItem[m_iStartId];
            RangeChangeFinishItem(tempItem.x, tempItem.y);
        }
        else
        {
            // Textures are applied once when the queue is empty, then image use is recorded and
            // completion is checked.
            m_texSelectPixel.Apply();
            m_texTintPixel.Apply();
            m_texPixel.Apply();
            m_texFillCompletePixed.Apply();

            //没解锁下一个图片
            PlayerData.Instance.SetUseImageName(m_strImageName);

            ShowFinishPanel();
        }
    }

    /// <summary>
    /// 递归标记像素点, 指定像素坐标
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    /// <param name="_count"></param>
    private void RangeBombFinishItem(int _x, int _y, int _count = 19)
    {
        if (m_iBombRunCount >= _count)
        {
            m_texSelectPixel.Apply();
            m_texTintPixel.Apply();
            m_texPixel.Apply();
            m_texFillCompletePixed.Apply();

            //没解锁下一个图片
            PlayerData.Instance.SetUseImageName(m_strImageName);

            ShowFinishPanel();

            return;
        }
        // This call counts toward the limit before any cell is handled.
        m_iBombRunCount++;


        string strKey = _x + "-" + _y;
        PixelColorItem pixelItem = m_dicColorItem[strKey];
        //判断当前是否已经搜索过
        if (!m_lstCheckColorItem.Contains(pixelItem))
        {
            if (m_dicInitColor[strKey] != pixelItem.finishColor)
            {
                //已经搜索的item
                m_texPixel.SetPixel(_x, _y, pixelItem.finishColor);
                m_texTintPixel.SetPixel(_x, _y, pixelItem.finishColor);
                m_texFillCompletePixed.SetPixel(_x, _y, pixelItem.finishColor);

                Color fillColor = Color.white;
                fillColor.a = 0;
                m_texSelectPixel.SetPixel(_x, _y, fillColor);

                m_iFinishCurCount++;
                AddFinishAssignColor(pixelItem.finishColor);
                m_dicInitColor[strKey] = pixelItem.finishColor;
            }

            m_lstCheckColorItem.Add(pixelItem);
        }

        //判断相邻四个数据是否搜索过
        for (int i = 0; i < pixelItem.pLstNearItem.Count; i++)
        {
            if (!m_lstCheckColorItem.Contains(pixelItem.pLstNearItem[i]))
            {
                Color nextColor = pixelItem.pLstNearItem[i].finishColor;
                int x = pixelItem.pLstNearItem[i].x;
                int y = pixelItem.pLstNearItem[i].y;
                strKey = x + "-" + y;
                // Neighbours that are already correct are marked visited but not queued.
                if (m_dicInitColor[strKey] != nextColor)
                {
                    m_texPixel.SetPixel(x, y, nextColor);
                    m_texTintPixel.SetPixel(x, y, nextColor);
                    m_texFillCompletePixed.SetPixel(x, y, nextColor);

                    Color fillColor = Color.white;
                    fillColor.a = 0;
                    m_texSelectPixel.SetPixel(x, y, fillColor);

                    //加入到搜索列表
                    m_iCheckId++;
                    m_dicCheckColorItem.Add(m_iCheckId, pixelItem.pLstNearItem[i]);

                    m_iFinishCurCount++;
                    AddFinishAssignColor(nextColor);
                    m_dicInitColor[strKey] = nextColor;
                }
                m_lstCheckColorItem.Add(pixelItem.pLstNearItem[i]);
            }
        }

        m_iStartId++;
        if (m_iStartId <= m_iCheckId)
        {
            PixelColorItem tempItem = m_dicCheckColorItem[m_iStartId];
            // The recursive call uses the default limit, and m_iBombRunCount carries the count
            // across calls.
            RangeBombFinishItem(tempItem.x, tempItem.y);
        }
        else
        {
            // An empty queue ends the fill as the limit does: a limit of 0 is already reached.
            RangeBombFinishItem(_x, _y, 0);
        }
    }

    /// <summary>
    /// 重置递归标记数据，方便下一次调用递归方式
    /// </summary>
    private void ResetRangeItemData()
    {
        m_iRemoveId = 0;
        m_iCheckId = 0;
        m_iStartId = 0;

        m_lstCheckColorItem.Clear();
        m_dicCheckColorItem.Clear();

        m_iBombRunCount = 0;
    }
    #endregion 使用道具

    public float GetTexPixelWidth()
    {
        return m_texPixel.width;
    }

    /// <summary>
    /// Saves progress, resets the parent so the next picture starts centred and unzoomed, then
    /// destroys every layer and this object.
    /// </summary>
    public void Recycle()
    {
        SaveData();
        m_createParent.transform.localPosition = Vector3.zero;
        m_createParent.transform.localScale = Vector3.one;

        if (m_imagePixed != null)
        {
            DestroyObject(m_imagePixed.gameObject);
        }

        if (m_imageNum != null)
        {
            DestroyObject(m_imageNum.gameObject);
        }

        if (m_imageTint != null)
        {
            DestroyObject(m_imageTint.gameObject);
        }

        if (m_imageSelect != null)
        {
            DestroyObject(m_imageSelect.gameObject);
        }

        if (m_imageFillComplete != null)
        {
            DestroyObject(m_imageFillComplete.gameObject);
        }

        DestroyObject(gameObject);
    }

    /// <summary>
    /// 输入完成编号格子好，_anchoredPos为真实值
    /// </summary>
    public bool SetPixel(Vector3 _anchoredPos, Color _fillColor, Vector3 _lPos)
    {
        float fposX = _anchoredPos.x + 360;
        float fposY = _anchoredPos.y - 360;
        fposY = Mathf.Abs(fposY);

        int x = 0;
        int y = 0;

        // Cell size on screen, assuming square cells across the 720-unit layer.
        float fpixelWidth = 720f / m_texPixel.width;

        // Finds the first cell edge past the position; when none is found x stays 0, becomes −1
        // after the shift, and the lookup below returns false.
        for (int i = 1; i <= m_texPixel.width; i++)
        {
            float fpixelx = i * fpixelWidth;
            if (fposX < fpixelx)
            {
                x = i;
                break;
            }
        }

        for (int i = 1; i <= m_texPixel.height; i++)
        {
            float fpixely = i * fpixelWidth;
            if (fposY < fpixely)
            {
                y = i;
                break;
            }
        }

        x -= 1;
        // Converts the row counted from the top into texture rows, which count from the bottom.
        y = m_texPixel.height - y;

        string strKey = x + "-" + y;

        // Touching the same cell again returns false; the key is stored even when the cell turns
        // out to be invalid.
        if (m_strCurSelectKey == strKey)
        {
            return false;
        }

        m_strCurSelectKey = strKey;

        if (!m_dicFinishColor.ContainsKey(strKey))
        {
            return false;
        }

        Color finishColor = m_dicFinishColor[strKey];
        Color initColor = m_dicInitColor[strKey];

        // A cell already in its final colour is never repainted.
        if (finishColor == initColor)
        {
            return false;
        }

        #region 使用道具逻辑
        // 修改颜色
        if(PropFunction.pIsUseRangeChange)
        {
            PropFunction.pIsUseRangeChange = false;
            CallRangeChangeFinishItem(x, y);
            return true;
        }

        // 炸弹填充
        if (PropFunction.pIsUseRangeBomb)
        {
            PropFunction.pIsUseRangeBomb = false;
            CallRangeBombFinishItem(x, y);
            return true;
        }

        #endregion 使用道具逻辑

        // Correct colour: play the effect, show the cell on the completed layer, count it and
        // check for completion.
        if (finishColor == _fillColor)
        {
            OnClickEffest(_lPos, finishColor);
            m_texFillCompletePixed.SetPixel(x, y, finishColor);
            m_texFillCompletePixed.Apply();
            m_dicInitColor[strKey] = finishColor;
            m_iFinishCurCount++;

            // Credits the set chosen in the panel rather than looking up the fill colour's set.
            AddFinishAssignColor();
            ShowFinishPanel();

            if (PlayerData.Instance.pFillingVibrate == 1)
                Handheld.Vibrate();
        }
        else
        {
            // A wrong colour is kept at 0.3 alpha so it reads as a mistake.
            _fillColor.a = 0.3f;
            if (PlayerData.Instance.pErrorVibrate == 1)
            {
                Handheld.Vibrate();
            }
        }

        // Both branches record the fill colour as current and draw it on the tint, base and
        // selection layers.
        m_dicInitColor[strKey] = _fillColor;
        SetTexPixelColor(x, y, _fillColor);

        PlayerData.Instance.SetUseImageName(m_strImageName);

        return false;
    }

    /// <summary>
    /// When progress reaches the total, the panel shows the finish view, the count goes back to 0
    /// and the finish id is saved as the image name minus 1, which equals m_iCreateNum; then the
    /// zoom-out starts.
    /// </summary>
    private void ShowFinishPanel()
    {
        if (m_iFinishCurCount >= m_iFinishCount)
        {
            ColorPanel colorPanel = UIManage.Instance.GetPanel("ColorPanel") as ColorPanel;
            colorPanel.ActiveFinishPanel(true);
            m_iFinishCurCount = 0;

            //完成此图，保存完成编号数据
            int iUnlockId = Int32.Parse(m_strImageName) - 1;
            PlayerData.Instance.SaveFinishName(iUnlockId.ToString());

            m_bIsFinishScaleParent = true;
        }
    }

    /// <summary>
    /// 展示界面时，添加对应颜色完成数量
    /// </summary>
    /// <param name="_color"></param>
    private void InitAddFinishAssignColor(Color _color)
    {
        int iSetNum = m_dicColorSetNum[_color];
        m_dicFinishAssignCurCount[iSetNum]++;

        if (m_dicFinishAssignCurCount[iSetNum] == m_dicFinishAssignAllCount[iSetNum])
        {
            StartCoroutine(DelaySetColorItemFinish(iSetNum));
        }
    }

    IEnumerator DelaySetColorItemFinish(int _id)
    {
        // Yielding 0 resumes on the next frame.
        yield return 0;

        ColorPanel colorPanel = UIManage.Instance.GetPanel("ColorPanel") as ColorPanel;
        colorPanel.SetColorItemFinish(_id);
    }

    /// <summary>
    /// 添加一个当前选择的完成量
    /// </summary>
    private void AddFinishAssignColor()
    {
        m_dicFinishAssignCurCount[m_iCurSelectNum]++;
        
        if (m_dicFinishAssignCurCount[m_iCurSelectNum] == m_dicFinishAssignAllCount[m_iCurSelectNum])
        {
            ColorPanel colorPanel = UIManage.Instance.GetPanel("ColorPanel") as ColorPanel;
            colorPanel.SetColorItemFinish(m_iCurSelectNum);
        }
    }

    /// <summary>
    /// 添加一个指定对应颜色、并且颜色和最终颜色一致
    /// </summary>
    /// <param name="_color"></param>
    private void AddFinishAssignColor(Color _color)
    {
        int iSetNum = m_dicColorSetNum[_color];
        m_dicFinishAssignCurCount[iSetNum]++;
        if (m_dicFinishAssignCurCount[iSetNum] == m_dicFinishAssignAllCount[iSetNum])
        {
            ColorPanel colorPanel = UIManage.Instance.GetPanel("ColorPanel") as ColorPanel;
            colorPanel.SetColorItemFinish(iSetNum);
        }
    }

    #region 粒子特效处理
    /// <summary>
    /// Toggling the effect off and on restarts it at the new position; changing the shared
    /// material's colour affects every renderer that uses it.
    /// </summary>
    void OnClickEffest(Vector3 pos, Color _color)
    {
        clickEffest.SetActive(false);
        clickEffest.SetActive(true);

        clickEffest.transform.localPosition = pos;

        m_particle.color = _color;
    }
    #endregion

    /// <summary>
    /// Each layer is applied right away, so a single tap costs three texture uploads; the selection
    /// cell is cleared by zeroing alpha.
    /// </summary>
    private void SetTexPixelColor(int _x, int _y, Color _color)
    {
        m_texTintPixel.SetPixel(_x, _y, _color);
        m_texTintPixel.Apply();

        m_texPixel.SetPixel(_x, _y, _color);
        m_texPixel.Apply();

        _color.a = 0;
        m_texSelectPixel.SetPixel(_x, _y, _color);
        m_texSelectPixel.Apply();
    }

    /// <summary>
    /// Only base-layer colours are saved; progress counts are rebuilt in Init by comparing them
    /// with the final-colour texture.
    /// </summary>
    private void SaveData()
    {
        SaveImageData saveImageData = new SaveImageData();
        saveImageData.name = m_strImageName;

        List<Color> lstColor = new List<Color>(m_texPixel.GetPixels());
        saveImageData.width = m_texPixel.width;
        saveImageData.height = m_texPixel.height;
        saveImageData.SetLstColor(lstColor);

        PlayerData.Instance.SetSaveImageData(saveImageData);
        PlayerData.Instance.Save();
    }

    /// <summary>
    /// Saves whenever the object is destroyed, including through Recycle, then frees the textures
    /// built in Init.
    /// </summary>
    void OnDestroy()
    {
        SaveData();
        Destroy(m_texPixel);
        Destroy(m_texTintPixel);
        Destroy(m_texSelectPixel);
        Destroy(m_texFillCompletePixed);
        Destroy(m_texImageNum);
    }

    private Material m_particle;
    private GameObject clickEffest;

    float clampNum;
}
