/*
 * Shows a finished picture with an optional decorative border chosen from a horizontal strip of
 * seven items. The choice is stored per picture ID in PlayerData, and the player can pinch-zoom
 * and drag-pan the picture within limits. Each StrainerDragItem click passes its index to the
 * shared ColorDrag, and Update polls ColorDrag.pDragID, rebuilding the border whenever it changes.
 * Finger down, finger up and drag events come from an InputFingerEvent object created in Init;
 * they set the flags and positions that Control reads each frame. SetImageNameID should run before
 * Show, because Show loads and saves the border choice under that ID.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StrainerDragItem : MonoBehaviour
{
    public StrainerPanel m_strainerPanel { private get; set; }
    public ColorDrag m_colorDrag { private get; set; }
    public int pNum { get; set; }

    private void Start()
    {
        UIButton uiButton = gameObject.AddComponent<UIButton>();
        uiButton.OnBindEventClick(Click);
    }

    private void Click(GameObject _obj)
    {
        // Clicking a strip item hands its index, which StrainerPanel.Init sets, to the shared
        // ColorDrag.
        m_colorDrag.SetDragID(pNum);
    }
}

public class StrainerPanel : UIBase, InFingerEvent
{
    //分享按钮
    private UIButton m_shareBtn;
    //退出滤图界面
    private UIButton m_backBtn;
    //图片Image
    private RawImage m_image;
    //花结界面
    private RawImage m_imageFlower;
    //选择滤图种类
    private ColorDrag m_colorDrag;
    //生成的图片ID
    private int m_iCreateImageID;
    //当前选择ID
    private int m_iSelectDragID;
    //上一个选择的ID
    private int m_iLastSelectDragID;
    //图片的父对象
    private Transform m_imageParent;

    private bool m_bIsClickDown;
    private bool m_bIsClickDrag;

    private Vector3 m_curMousePosition;
    private Vector3 m_lastMousePosition;


    //是否触碰屏幕缩放因子
    private bool m_bIsTouchFactor = true;
    //两点触碰屏幕的距离
    private float m_fTouchFactorDis;
    //图像缩放因子
    private float m_fScaleFactor = 1;
    //最大缩放因子
    private float m_fMaxScaleFactor = 4f;

    private float m_fBound;
    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_shareBtn = transform.Find("ShareBtn").GetComponent<UIButton>();
        m_backBtn = transform.Find("BackBtn").GetComponent<UIButton>();
        m_shareBtn.OnBindEventClick(Click);
        m_backBtn.OnBindEventClick(Click);
        m_imageParent = transform.Find("Viewport/ImageParent");
        m_image = transform.Find("Viewport/ImageParent/Image").GetComponent<RawImage>();
        m_imageFlower = transform.Find("Viewport/ImageParent/ImageFlower").GetComponent<RawImage>();
        m_colorDrag = transform.Find("DragView/DragView").GetComponent<ColorDrag>();
        Transform contentTF = m_colorDrag.transform.Find("Viewport/Content");
        // The first child of the content is a template: it is hidden and cloned seven times, so
        // only the clones show.
        GameObject dragChild = contentTF.GetChild(0).gameObject;
        dragChild.SetActive(false); 
        for (int i = 0; i < 7; i++)
        {
            // AddMaxDragID runs for i from 2 to 6, five calls in all.
            if (i - 2 >=0)
            {
                m_colorDrag.AddMaxDragID();

            }
            GameObject dragItem = Instantiate(dragChild);
            dragItem.transform.SetParent(contentTF);
            dragItem.transform.localScale = Vector3.one;
            dragItem.SetActive(true);
            // Item 0 keeps the template's texture and stands for no border, since
            // CreateFlowerImage(0) hides the overlay. Items 1 to 6 load textures 101 to 106.
            if (i != 0)
            {
                dragItem.GetComponent<RawImage>().texture = Resources.Load<Texture2D>("2D/StrainerPanel/" + (100 + i));
            }
            StrainerDragItem strainer = dragItem.GetComponent<StrainerDragItem>();
            strainer.m_strainerPanel = this;
            strainer.m_colorDrag = m_colorDrag;
            strainer.pNum = i;
            // Items sit 120 units apart, so item 3 is at x = 360.
            dragItem.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(i * 120, 0, 0);
        }

        // The finger-event object reports finger down, finger up and drag to this GameObject,
        // which implements InFingerEvent through OnFingerDown, OnFingerUp and OnDrag.
        GameObject obj = Instantiate(Resources.Load("InputFingerEvent")) as GameObject;
        obj.transform.SetParent(transform);
        InputFingerEvent inp = obj.GetComponent<InputFingerEvent>();
        inp.Init();
        inp.SetFingerDown(gameObject);
        inp.SetFingerUp(gameObject);
        inp.SetFingerDrag(gameObject);
    }

    /// <summary>
    /// 设置图片的ID
    /// </summary>
    /// <param name="_id">图片ID</param>
    public void SetImageNameID(int _id)
    {
        m_iCreateImageID = _id;
    }
    /// <summary>
    /// 设置图片内容
    /// </summary>
    /// <param name="_tex">图片</param>
    public void SetImage(Texture2D _tex)
    {
        m_image.texture = _tex;
    }

    /// <summary>
    /// 设置最大缩放因子
    /// </summary>
    /// <param name="_factor"></param>
    public void SetMaxScaleFactor(int _factor)
    {
        m_fMaxScaleFactor = _factor;
    }

    /// <summary>
    /// 点击
    /// </summary>
    /// <param name="_obj"></param>
    private void Click(GameObject _obj)
    {
        if (m_shareBtn.gameObject == _obj)
        {
            Debug.LogError("分享");
        }
        else if (m_backBtn.gameObject == _obj)
        {
            Hide();
            // Leaving restores PixelManage input control and brings the ColorPanel back.
            PixelManage.Instance.ActiveInputControl(true);
            ColorPanel colorPanel = UIManage.Instance.GetPanel("ColorPanel") as ColorPanel;
            colorPanel.Show();
        }
    }

    private void Update()
    {
        // Polling catches any change to pDragID, so the border follows the strip without ColorDrag
        // calling back.
        if (m_iLastSelectDragID != m_colorDrag.pDragID)
        {
            m_iLastSelectDragID = m_colorDrag.pDragID;
            CreateFlowerImage(m_colorDrag.pDragID);
        }
        Control();
    }

    public override void Show()
    {
        base.Show();
        // Restores this picture's saved border choice and moves the strip to it. The choice is
        // copied into m_iLastSelectDragID so that Update does not rebuild the same border on the
        // next frame.
        int num = PlayerData.Instance.GetFilterData(m_iCreateImageID.ToString());
        m_colorDrag.InitDragPos(num);
        m_iLastSelectDragID = m_colorDrag.pDragID;
        CreateFlowerImage(m_iLastSelectDragID);

        // Each opening starts unzoomed and centred.
        m_fScaleFactor = 1f;
        m_imageParent.transform.localScale = Vector3.one;
        m_imageParent.transform.localPosition = Vector3.zero;

        PlayerData.Instance.SaveFilterData(m_iCreateImageID.ToString(), num);
    }
    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// 创建花边
    /// </summary>
    public void CreateFlowerImage(int _num)
    {
        if (_num == 0)
        {
            m_imageFlower.gameObject.SetActive(false);
        }
        else
        {
            m_imageFlower.gameObject.SetActive(true);
            // The border texture is chosen by picture ID plus option plus 4; e.g. picture 200 with
            // option 2 loads 2D/Textures3/206.
            int id = m_iCreateImageID + _num + 4;
            var imageTexture = Resources.Load<Texture2D>("2D/Textures3/" + id);
            imageTexture.Apply();
            m_imageFlower.texture = imageTexture;
        }
        // The choice is saved on every call, including 0, so reopening restores the last border or
        // no border.
        PlayerData.Instance.SaveFilterData(m_iCreateImageID.ToString(), _num);
    }

    private void Control()
    {
        // Two or more touches mean pinch zoom, but only when the first touch lands on the picture.
        if (Input.touchCount > 1)
        {
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            if (RayCheck(touch1.position))
            {
                // The first pinch frame records the finger distance as a baseline. After that, the
                // baseline moves to the current distance, so each frame scales by that frame's
                // change only. E.g. fingers spreading 50 px in a 0.02 s frame add 50 × 0.02 × 0.2
                // = 0.2 to the scale.
                if (m_bIsTouchFactor)
                {
                    m_fTouchFactorDis = Vector3.Distance(touch1.position, touch2.position);
                    m_bIsTouchFactor = false;
                }
                float curDis = Vector3.Distance(touch1.position, touch2.position);
                float dis = curDis - m_fTouchFactorDis;
                dis *= Time.deltaTime * 0.2f;
                ScaleCreateParent(dis);
                if (curDis != m_fTouchFactorDis)
                {
                    m_fTouchFactorDis = Vector3.Distance(touch1.position, touch2.position);
                }
            }

        }
        else
        {
            // Dropping to one finger clears the flag, so the next pinch takes a fresh baseline
            // instead of jumping.
            m_bIsTouchFactor = true;

            if (m_bIsClickDown && m_bIsClickDrag)
            {
                // delta is last minus current, and the -0.2 factor flips it back, so the picture
                // follows the finger. A 100 px move right in a 0.02 s frame shifts the picture
                // +0.4 world units.
                Vector3 delta = m_lastMousePosition - m_curMousePosition;
                MoveCreateParent((delta * Time.deltaTime * -0.2f));
                m_lastMousePosition = m_curMousePosition;
            }
        }

        // While held, the O and P keys zoom out and in by 0.05 per frame.
        if (Input.GetKey(KeyCode.O))
        {
            ScaleCreateParent(-0.05f);
        }
        else if (Input.GetKey(KeyCode.P))
        {
            ScaleCreateParent(0.05f);
        }
    }

    /// <summary>
    /// 是否点到指定的对象
    /// </summary>
    /// <param name="_pos"></param>
    /// <returns></returns>
    private bool RayCheck(Vector3 _pos)
    {
        bool is2Dpixel = false;
        Ray ray = UIManage.Instance.pCamera2D.ScreenPointToRay(_pos);
        RaycastHit rh;
        // A physics raycast from the 2D UI camera counts as a hit only on a collider tagged Pixel.
        if (Physics.Raycast(ray, out rh, float.MaxValue))
        {

            if (rh.transform.tag == "Pixel")
            {
                is2Dpixel = true;
            }
        }
        return is2Dpixel;
    }
    /// <summary>
    /// 缩放生成的预制体
    /// </summary>
    /// <param name="_value">缩放值</param>
    public void ScaleCreateParent(float _value)
    {
        m_fScaleFactor += _value;
        // The scale is clamped to [1, m_fMaxScaleFactor], and the pan bound grows with it. At
        // scale 2 the picture can move ±265 local units; at scale 1 the bound is 0, which pins it
        // at the centre.
        if (m_fScaleFactor <= 1)
        {
            m_fScaleFactor = 1;
        }
        if (m_fScaleFactor >= m_fMaxScaleFactor)
        {
            m_fScaleFactor = m_fMaxScaleFactor;
        }
        m_imageParent.transform.localScale = new Vector3(m_fScaleFactor, m_fScaleFactor, 1);
        m_fBound = 265f * (m_fScaleFactor - 1);
        ScaleSetPos();
    }

    /// <summary>
    /// 移动生成的预制体
    /// </summary>
    /// <param name="_pos">移动量</param>
    public void MoveCreateParent(Vector3 _pos)
    {
        // Movement is applied in world space and then clamped in local space by ScaleSetPos.
        m_imageParent.transform.position += _pos;
        m_fBound = 265f * (m_fScaleFactor - 1);
        ScaleSetPos();
    }

    private void ScaleSetPos()
    {
        // pos is copied once and each clamp writes it back whole, so an x correction is kept when
        // y is corrected later.
        Vector3 pos = m_imageParent.transform.localPosition;
        if (m_imageParent.transform.localPosition.x > m_fBound)
        {
            pos.x = m_fBound;
            m_imageParent.transform.localPosition = pos;
        }
        if (m_imageParent.transform.localPosition.x < -m_fBound)
        {
            pos.x = -m_fBound;
            m_imageParent.transform.localPosition = pos;
        }
        if (m_imageParent.transform.localPosition.y > m_fBound)
        {
            pos.y = m_fBound;
            m_imageParent.transform.localPosition = pos;
        }
        if (m_imageParent.transform.localPosition.y < -m_fBound)
        {
            pos.y = -m_fBound;
            m_imageParent.transform.localPosition = pos;
        }
    }

    public void OnFingerDown()
    {
        m_curMousePosition = Input.GetTouch(0).position;
        m_lastMousePosition = m_curMousePosition;
        // Only a press that starts on the picture arms panning. pIsReturnDrag on ColorDrag is set
        // at the same time and cleared on finger up.
        if (RayCheck(m_curMousePosition))
        {
            m_bIsClickDown = true;
            m_colorDrag.pIsReturnDrag = true;
        }
    }

    public void OnFingerUp()
    {
        m_colorDrag.pIsReturnDrag = false;
        m_bIsClickDown = false;
    }

    public void OnDrag(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // Started seeds the last position from the gesture so the first pan step does not
            // jump; every phase updates the current position.
            m_lastMousePosition = gesture.Position;
            m_bIsClickDrag = true;
        }
        else if(gesture.Phase == ContinuousGesturePhase.Ended)
        {
            m_bIsClickDrag = false;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {
            
        }
        m_curMousePosition = gesture.Position;
    }
}
