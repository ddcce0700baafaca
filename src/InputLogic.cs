using UnityEngine;
using DG.Tweening;

public class InputLogic : MonoBehaviour
{
    Vector3 lastMousePos;
    Transform remind;
    #region Unity周期方法
    void Start()
    {
        remind = GameObject.Find("UICanvas").transform.Find("remind");
    }
    #endregion
    #region 旋转地图
    void TouchRotate()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePos = Input.mousePosition;
        }
        if(Input.GetMouseButton(0))
        {
            // Checks touch 0, or the mouse's pointer id -1 when there is no touch; a drag that starts
            // on UI is ignored.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
            {
                return;
            }
            // The first drag fades the hint out over 1.5 seconds.
            remind.gameObject.GetComponent<UnityEngine.UI.Image>()
                .DOColor(new Color(0, 0, 0,0),1.5f);
            float delta = (Input.mousePosition - lastMousePos).x;
            // Half a degree per pixel of horizontal drag, turned the other way.
            transform.Rotate(0, -delta *0.5f, 0);
        }
    }
    #endregion
    #region Unity周期方法
    // Update is called once per frame
    void Update()
    {
        //死亡后旋转失效
        if (FreeFallManager.Instance.isDie)
        {
            return;
        }

        TouchRotate();
        // Updates every frame, so delta is frame to frame movement, not since press.
        lastMousePos = Input.mousePosition;
    }
    #endregion
}
