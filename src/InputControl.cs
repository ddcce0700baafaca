/*
 * Turns touch, drag and key input into panning, zooming, rotating and colouring of the pixel
 * picture, which is a flat 2D image or a 3D block model depending on PixelManage's model type.
 * Finger events from the spawned InputFingerEvent helper set the press, drag and position fields.
 * Each Update reads those fields: two fingers pinch-zoom, and one finger goes through TouchEdite,
 * a small state machine. A short hold paints, a drag pans or rotates, and a release paints the
 * single cell under the finger. SetClickDownType(None) is the one place that clears every press
 * flag, so each gesture ends there.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InputControl : MonoBehaviour , InFingerEvent
{
    /// <summary>
    /// Current meaning of a single-finger press: not yet decided, panning or rotating, or painting
    /// while held.
    /// </summary>
    public enum ClickDownType
    {
        None,
        Move,
        FillingColor
    }
    public PixelManage pPixelManage { get; set; }

    private Camera m_camera;
    private Transform m_cameraScale;

    /// <summary>
    /// Set only through SetClickDownType, which also restarts the hold timer.
    /// </summary>
    private ClickDownType m_clickDownType;
    public ClickDownType pClickDownType
    {
        get
        {
            return m_clickDownType;
        }
    }
    /// <summary>
    /// Seconds the finger has been held while still in None; reaching 0.2 turns the press into
    /// painting.
    /// </summary>
    private float m_fClickDownTime;

    /// <summary>
    /// Stays true from finger down until TouchEdite handles the release, so the release is
    /// processed exactly once.
    /// </summary>
    private bool m_bIsLastClickDown;
    private bool m_bIsClickDown;

    private bool m_bIsClickDrag;

    private Vector3 m_curMousePosition;
    private Vector3 m_lastMousePosition;

    /// <summary>
    /// Finger distance from the last frame of a pinch; m_bIsTouchFactor asks for it to be re-read
    /// when a new pinch starts.
    /// </summary>
    private float m_fTouchFactorDis;
    private bool m_bIsTouchFactor = true;

    /// <summary>
    /// Last 3D block coloured during the current press; cleared on each finger down.
    /// </summary>
    private PixelItem m_curSelectPixelItem;
    private PixelModelItem m_curSelectPixelModelItem;

    private GameObject clickEffest;
    private Material m_particle;

    private GameObject m_createPos;
    private RectTransform m_createPosRT;

    /// <summary>
    /// Enabling or disabling drops any half-finished gesture, so a press cannot stay active.
    /// </summary>
    private void OnEnable()
    {
        SetClickDownType(ClickDownType.None);
    }

    private void OnDisable()
    {
        SetClickDownType(ClickDownType.None);
    }

    private void Start()
    {
        // The prefab carries the down, up and drag detectors; they must be found by Init before
        // the Set calls, which point their messages at this GameObject.
        GameObject fingerEvent = Instantiate(Resources.Load("InputFingerEvent")) as GameObject;
        fingerEvent.transform.SetParent(transform);
        InputFingerEvent inputFinger = fingerEvent.GetComponent<InputFingerEvent>();
        inputFinger.Init();
        inputFinger.SetFingerDown(gameObject);
        inputFinger.SetFingerUp(gameObject);
        inputFinger.SetFingerDrag(gameObject);

        m_camera = UIManage.Instance.pCamera2D;
        clickEffest = GameObject.Find("clickEffest");
        // Writing to the shared material recolours the click effect everywhere it is used.
        m_particle = GameObject.Find("clickEffest/particle").GetComponent<MeshRenderer>().sharedMaterial;
    }



    void Update()
    {
        bool isScaleKey = false;
        if (Input.GetKey(KeyCode.O))
        {
            if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
            {
                pPixelManage.pPixelFillingColor.ScaleCreateParent(-0.05f);
            }
            else
            {
                pPixelManage.pPixelFillingModel.ScaleModel(-0.05f);
            }
        }
        else if (Input.GetKey(KeyCode.P))
        {
            if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
            {
                pPixelManage.pPixelFillingColor.ScaleCreateParent(0.05f);
            }
            else
            {
                pPixelManage.pPixelFillingModel.ScaleModel(0.05f);
            }
        }
        else if (Input.GetKey(KeyCode.I))
        {
            isScaleKey = true;
        }
        if (isScaleKey)
        {
            Move3DModel();
        }

        // Two or more touches mean a pinch, which overrides single-finger editing and cancels any
        // press state at the end.
        if (Input.touchCount > 1)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);

            if (m_bIsTouchFactor)
            {
                m_fTouchFactorDis = Vector3.Distance(touch0.position, touch1.position);
                m_bIsTouchFactor = false;
            }
            float curDis = Vector3.Distance(touch0.position, touch1.position);
            // Zoom amount is the change in finger distance scaled by frame time, e.g. 300 to 310
            // px at deltaTime 0.016 gives 10 × 0.016 × 0.2 = 0.032.
            float dis = (curDis - m_fTouchFactorDis);
            dis *= Time.deltaTime * 0.2f;

            if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
            {
                pPixelManage.pPixelFillingColor.ScaleCreateParent(dis);

                if (touch0.phase == TouchPhase.Began)
                {
                    m_lastMousePosition = touch0.position;
                }
                if (touch0.phase == TouchPhase.Moved || touch0.phase == TouchPhase.Stationary)
                {
                    Vector3 offSet = m_lastMousePosition - m_curMousePosition;
                    pPixelManage.pPixelFillingColor.MoveCreateParent(offSet * Time.deltaTime * -0.3f);
                    m_lastMousePosition = m_curMousePosition;
                }
            }
            else
            {
                pPixelManage.pPixelFillingModel.ScaleModel(dis);
            }

            // Moving the baseline to the current distance makes the next frame scale by that
            // frame's change only, not by the total since the pinch began.
            if (curDis != m_fTouchFactorDis)
            {
                m_fTouchFactorDis = Vector3.Distance(touch0.position, touch1.position);
            }

            SetClickDownType(ClickDownType.None);
        }
        else if(!isScaleKey)
        {
            TouchEdite();
        }
    }

    /// <summary>
    /// Single-finger editing: decides what the press means, applies it every frame while held, then
    /// finishes the gesture on release.
    /// </summary>
    private void TouchEdite()
    {
        // A fresh press over a colour item or colour drag object returns early, leaving it to the
        // colour panel; the return also skips the pinch reset below.
        if (m_bIsClickDown)
        {
            if (m_clickDownType == ClickDownType.None)
            {
                Ray ray = m_camera.ScreenPointToRay(m_curMousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag == "ColorItem" || hit.transform.tag == "ColorDrag")
                    {
                        return;
                    }
                }
            }
        }
        // With fewer than two fingers, the next pinch must capture a new starting distance.
        m_bIsTouchFactor = true;

        bool isClickQueryItemFactor = false;

        switch (m_clickDownType)
        {
            case ClickDownType.None:
                if (m_bIsClickDown)
                {
                    m_fClickDownTime += Time.deltaTime;
                    // Drag is checked after the hold time, so a drag wins even in the frame where
                    // 0.2 s is reached.
                    if (m_fClickDownTime >= 0.2f)
                    {
                        SetClickDownType(ClickDownType.FillingColor);
                    }
                    if (m_bIsClickDrag)
                    {
                        SetClickDownType(ClickDownType.Move);
                    }
                }
                break;
            case ClickDownType.Move:
                if (m_bIsClickDrag && m_bIsClickDown)
                {
                    if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
                    {
                        // last − cur times −0.3·deltaTime moves the picture with the finger, e.g.
                        // 50 px right at 0.02 s gives (−50)(0.02)(−0.3) = +0.3.
                        Vector3 offSet = m_lastMousePosition - m_curMousePosition;
                        pPixelManage.pPixelFillingColor.MoveCreateParent(offSet * Time.deltaTime * -0.3f);
                        m_lastMousePosition = m_curMousePosition;
                    }
                    else
                    {
                        pPixelManage.pPixelFillingModel.RotModel();
                    }
                }
                break;
            case ClickDownType.FillingColor:
                if (m_bIsClickDown)
                {
                    if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
                    {
                        Ray ray = m_camera.ScreenPointToRay(m_curMousePosition);
                        RaycastHit hit;

                        if (Physics.Raycast(ray, out hit))
                        {
                            // The hit point goes through the helper RectTransform so SetPixel gets
                            // the position in CreateParent's local space as well as in world
                            // space.
                            CreatePos(hit.point);
                            pPixelManage.pPixelFillingColor.SetPixel(m_createPosRT.anchoredPosition3D,
                                pPixelManage.pClickColor, m_createPosRT.position);
                            // Keeps the zoom preview following the finger while painting.
                            pPixelManage.pColorPanel.ZoomImageMove(m_curMousePosition);
                            pPixelManage.pColorPanel.CreateZoomObj(m_createPosRT.anchoredPosition3D);
                        }
                    }
                    else
                    {
                        Ray ray = pPixelManage.pPixelFillingModel.pCamera.ScreenPointToRay(m_curMousePosition);
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (hit.transform.tag == "Pixel")
                            {
                                PixelModelItem pixelModelItem = hit.transform.GetComponent<PixelModelItem>();

                                // Skips the item just coloured in this press, so holding still
                                // over one block does not repaint it every frame.
                                if (m_curSelectPixelModelItem != pixelModelItem)
                                {
                                    if (pixelModelItem.color == pPixelManage.pClickColor)
                                    {
                                        On3DClickEffest(hit.point, pPixelManage.pClickColor);
                                    }
                                    pixelModelItem.SetColorControl(pPixelManage.pClickColor);
                                    m_curSelectPixelModelItem = pixelModelItem;
                                }

                            }
                        }
                    }
                }
                break;
        }

        // The release is handled here, one frame after OnFingerUp clears m_bIsClickDown.
        if (m_bIsLastClickDown)
        {
            if (!m_bIsClickDown || isClickQueryItemFactor)
            {
                // A tap or hold end paints the cell under the finger, but the end of a pan or
                // rotate does not.
                if (m_clickDownType != ClickDownType.Move)
                {
                    Ray ray;
                    if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
                    {
                        ray = m_camera.ScreenPointToRay(m_curMousePosition);
                    }
                    else
                    {
                        ray = pPixelManage.pPixelFillingModel.pCamera.ScreenPointToRay(m_curMousePosition);
                    }
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.transform.tag == "Pixel")
                        {
                            if (PixelManage.Instance.pPixelModelType == PixelModelType.D2)
                            {
                                CreatePos(hit.point);
                                pPixelManage.pPixelFillingColor.SetPixel(m_createPosRT.anchoredPosition3D, pPixelManage.pClickColor, m_createPosRT.position);
                            }
                            else
                            {
                                PixelModelItem pixelModelItem = hit.transform.GetComponent<PixelModelItem>();

                                if (m_curSelectPixelModelItem != pixelModelItem)
                                {
                                    if (pixelModelItem.color == pPixelManage.pClickColor)
                                    {
                                        On3DClickEffest(hit.point, pPixelManage.pClickColor);
                                    }
                                    pixelModelItem.SetColorControl(pPixelManage.pClickColor);
                                    m_curSelectPixelModelItem = pixelModelItem;
                                }

                            }
                        }
                    }
                }
                m_bIsLastClickDown = false;
                pPixelManage.pColorPanel.ActiveZoomImage(false);
                // Resetting to None also clears the down, last-down and drag flags, so the next
                // gesture starts clean.
                SetClickDownType(ClickDownType.None);
            }
        }
    }

    private void Move3DModel()
    {
        if (PixelManage.Instance.pPixelModelType == PixelModelType.D3 && m_bIsClickDown && m_bIsClickDrag)
        {
            Ray ray = m_camera.ScreenPointToRay(m_curMousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "ColorItem" || hit.transform.tag == "ColorDrag")
                {
                    return;
                }
            }
            Vector3 offSet = m_lastMousePosition - m_curMousePosition;
            pPixelManage.pPixelFillingModel.MoveCreateParent(offSet * Time.deltaTime * -0.4f);
            m_lastMousePosition = m_curMousePosition;
        }

    }

    private void SetClickDownType(ClickDownType _type)
    {
        m_fClickDownTime = 0;
        m_clickDownType = _type;
        if (m_clickDownType == ClickDownType.None)
        {
            m_bIsClickDown = false;
            m_bIsLastClickDown = false;
            m_bIsClickDrag = false;
        }
    }

    /// <summary>
    /// Creates one helper object with a RectTransform under CreateParent the first time, then
    /// reuses it. It is moved to each world hit point so its anchored position can be read.
    /// </summary>
    private void CreatePos(Vector3 _pos)
    {
        if (m_createPos == null)
        {
            Transform rootTrans = UIManage.Instance.pCamera2D.transform.GetChild(0).Find("CreateParent");
            m_createPos = new GameObject("CreatePos");
            m_createPos.transform.SetParent(rootTrans);
            m_createPos.transform.localScale = Vector3.one;
            m_createPos.SetActive(true);
            m_createPosRT = m_createPos.AddComponent<RectTransform>();
        }
        m_createPos.transform.position = _pos;
    }

    #region 交互事件
    /// <summary>
    /// 鼠标点下时响应
    /// </summary>
    public void OnFingerDown()
    {
        // Both flags are set: m_bIsClickDown tracks the finger now, and m_bIsLastClickDown stays
        // set until the release has been processed.
        m_bIsClickDown = true;
        m_bIsLastClickDown = true;
        m_curSelectPixelModelItem = null;

        m_curMousePosition = Input.GetTouch(0).position;
        // The drag start equals the press point, so the first pan offset is zero.
        m_lastMousePosition = m_curMousePosition;
        // Pressing on the picture itself tells the colour panel to start its return-drag handling;
        // OnFingerUp always turns this off.
        if (RayCheck(m_curMousePosition))
        {
            pPixelManage.pColorPanel.IsReturnDrag(true);
        }

    }

    /// <summary>
    /// 鼠标下鼠标抬起时响应
    /// </summary>
    public void OnFingerUp()
    {
        pPixelManage.pColorPanel.IsReturnDrag(false);
        m_bIsClickDown = false;
    }

    /// <summary>
    /// 鼠标点下后手指移动拖拽屏幕事件
    /// </summary>
    public void OnDrag(DragGesture gesture)
    {
        if (gesture.Phase == ContinuousGesturePhase.Started)
        {
            // Re-basing last position on drag start stops the first pan step from jumping.
            m_lastMousePosition = gesture.Position;
            m_bIsClickDrag = true;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Ended)
        {
            m_bIsClickDrag = false;
        }
        else if (gesture.Phase == ContinuousGesturePhase.Updated)
        {

        }
        // Every phase updates the current position, which the pan code in Update reads.
        m_curMousePosition = gesture.Position;
    }

    /// <summary>
    /// 3D模型点击特效
    /// </summary>
    private void On3DClickEffest(Vector3 pos , Color _color)
    {
        // Deactivating and then activating re-runs the effect's enable logic even when it is
        // already showing.
        clickEffest.SetActive(false);
        clickEffest.SetActive(true);
        // Lifted 0.2 units above the hit point.
        clickEffest.transform.localPosition = pos + (Vector3.up * 0.2f);
        m_particle.color = _color;
    }

    /// <summary>
    /// 判断 是否点击了 2D 模板图片
    /// </summary>
    private bool RayCheck(Vector3 _pos)
    {
        bool result = false;
        Ray ray = UIManage.Instance.pCamera2D.ScreenPointToRay(_pos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            if (hit.transform.tag == "Pixel")
            {
                result = true;
            }
        }

        return result;
    }
    #endregion

}
