/*
 * Pages a horizontal scroll view by touch. Finger callbacks store pointer positions in fields.
 * Each Update, DragMove moves any raycast-hit object tagged ColorDrag by part of the finger's
 * horizontal travel, and the page index m_iDragID follows the content's x position. When no drag
 * is in progress, ResetContentPos eases the content toward the current page each frame, or back
 * inside the first and last pages if it has overshot. Page n sits at x = n * -m_fWidth.
 * m_iMaxDragID is the last page; AddMaxDragID raises it and ResetData sets it back to 1.
 */
using UnityEngine;

public class ColorDrag : MonoBehaviour, InFingerEvent {
    Camera m_camera;
    RectTransform m_content;

    //拖动范围
    public float m_fWidth = 720;
    /// <summary>
    /// Current page index; DragMove derives it from m_content's x, and ResetContentPos eases x back
    /// toward it.
    /// </summary>
    int m_iDragID = 1;
    public int pDragID {  
        get { return m_iDragID; } 
    }

    /// <summary>
    /// Highest page index; ResetContentPos never lets the content settle beyond -m_iMaxDragID *
    /// m_fWidth.
    /// </summary>
    int m_iMaxDragID = 1;

    bool m_bIsDrag;//是否拖动
    /// <summary>
    /// Page at finger down; DragMove restarts from it every frame, so one gesture moves the page by
    /// at most one step from where it began.
    /// </summary>
    int m_iDragTempID;
    public float m_fDragOffsetValue = 50f;//小于该值松开会回到当前拖动ID的位置
    public bool m_bIsScale;
    Transform CreateParentScale;

    bool m_bIsLastClickDown;
    bool m_bIsClickDown;//是否按下
    bool m_bIsClickDrag;//是否点中要拖动的对像
    Vector3 m_curMousePosition;
    Vector3 m_lastMousePosition;

    public bool pIsReturnDrag {
        get;
        set;
    }
    void Start ()
    {
        // Hands this object to the InputFingerEvent instance for down, up and drag; this class
        // implements InFingerEvent through OnFingerDown, OnFingerUp and OnDrag.
        GameObject go = Instantiate(Resources.Load("InputFingerEvent")) as GameObject;
        go.transform.SetParent(transform);

        InputFingerEvent eventResponse = go.GetComponent<InputFingerEvent>();
        eventResponse.Init();
        eventResponse.SetFingerDown(gameObject);
        eventResponse.SetFingerUp(gameObject);
        eventResponse.SetFingerDrag(gameObject);
        m_content = transform.Find("Viewport/Content").GetComponent<RectTransform>();
        m_camera = GameObject.Find("UICamera").GetComponent<Camera>();
        CreateParentScale = GameObject.Find("CreateParent").transform;

        pIsReturnDrag = false;
    }
    void OnEnable()
    {
        
    }

    void Update ()
    {
        DragMove();
        // Easing runs only while m_bIsDrag is false: after the finger lifts, or while pressed
        // before any tagged object has been hit, so it does not fight the finger.
        if(!m_bIsDrag)
            ResetContentPos();
    }


    void DragMove()
    {
        if(m_bIsClickDown && !pIsReturnDrag)
        {
            Ray ray = m_camera.ScreenPointToRay(m_curMousePosition);
            RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue);
            foreach(RaycastHit hit in hits)
            {
                if(hit.transform.tag == "ColorDrag")
                {
                    // Takes 0.4 of the horizontal finger movement since the last frame; a finger
                    // moving 100 pixels right moves the hit object 40 units right.
                    Vector3 pos = m_lastMousePosition - m_curMousePosition;
                    pos.y = pos.z = 0;
                    pos.x *= -0.4f;
                    hit.transform.localPosition += pos;
                    m_bIsDrag = true;
                    m_iDragID = m_iDragTempID;
                    

                    // With width 720, offset 50 and start page 1, the target is -720: x above -670
                    // steps to page 0, x below -770 steps to page 2 (clamped to m_iMaxDragID), and
                    // anything between keeps page 1.
                    if(m_content.anchoredPosition.x > m_iDragID * -m_fWidth + m_fDragOffsetValue)
                    {
                        m_iDragID--;
                        if(m_iDragID < 0)
                        {
                            m_iDragID = 0;
                        }
                    }
                    else if(m_content.anchoredPosition.x < m_iDragID * -m_fWidth - m_fDragOffsetValue)
                    {
                        m_iDragID++;
                        if(m_iDragID > m_iMaxDragID)
                        {
                            m_iDragID = m_iMaxDragID;
                        }
                    }

                }
                

            }
            // Consumed here so the next frame's delta counts only new movement.
            m_lastMousePosition = m_curMousePosition;
        }
    }
    public void AddMaxDragID()
    {
        m_iMaxDragID++;
    }
    public void ResetData()
    {
        m_iMaxDragID = 1;
        m_iDragID = 1;
        SetContentPos(m_iDragID);
    }
    public void SetDragID(int _id)
    {
        m_iDragID = _id;
    }
    public void InitDragPos(int _id)
    {
        m_iDragID = _id;
        SetContentPos(m_iDragID);
    }
    void SetContentPos(int _id)
    {
        if(m_content != null)
        {
            Vector3 v = m_content.anchoredPosition;
            m_content.anchoredPosition = new Vector2(_id * -m_fWidth, v.y);
        }
    }
    /// <summary>
    /// Lerp by Time.deltaTime * 10 closes about a sixth of the gap per frame at 60 fps and snaps
    /// once within 0.05. A positive x is pulled to 0, x past the last page is pulled to maxPos, and
    /// anything else goes to the current page.
    /// </summary>
    void ResetContentPos()
    {
        Vector3 v = m_content.anchoredPosition;
        float maxPos = -m_iMaxDragID * m_fWidth;
        float newX = 0;
        if(m_content.anchoredPosition.x > 0)
        {
            newX = m_content.anchoredPosition.x;
            newX = Mathf.Lerp(newX, 0, Time.deltaTime * 10);
            if(Mathf.Abs(newX) < 0.05f)
                newX = 0;
        }
        else if(m_content.anchoredPosition.x < maxPos)
        {
            newX = m_content.anchoredPosition.x;
            newX = Mathf.Lerp(newX, maxPos, Time.deltaTime * 10);
            if(Mathf.Abs(newX - maxPos) < 0.05f)
                newX = maxPos;
        }
        else
        {
            float p = m_iDragID * -m_fWidth;
            newX = m_content.anchoredPosition.x;
            newX = Mathf.Lerp(newX, p, Time.deltaTime * 10);
            if(Mathf.Abs(newX - p) < 0.05f)
                newX = p;
        }
        m_content.anchoredPosition = new Vector2(newX, v.y);
    }

    public void OnFingerDown()
    {
        m_bIsClickDown = true;
        m_bIsLastClickDown = true;
        // Both positions start equal so the first DragMove adds no movement.
        m_iDragTempID = m_iDragID;
        m_curMousePosition = Input.GetTouch(0).position;
        m_lastMousePosition = m_curMousePosition;
    }
    public void OnFingerUp()
    {
        m_bIsClickDown = false;
        m_bIsDrag = false;
    }
    public void OnDrag(DragGesture gesture)
    {
        m_curMousePosition = gesture.Position;
    }




}
