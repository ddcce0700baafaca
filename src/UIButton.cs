/*
 * Forwards Unity EventSystem pointer down, up and click events to one delegate each. Each delegate
 * receives this button's GameObject, so a shared handler can tell buttons apart.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButton : MonoBehaviour, IPointerDownHandler,IPointerUpHandler,IPointerClickHandler,IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);
    
    public VoidDelegate                     onClick;
    public VoidDelegate                     onDown;
    public VoidDelegate                     onUp;

    private bool _needAnimate = true;
    public bool NeedAnimate
    {
        get
        {
            return _needAnimate;
        }

        set
        {
            _needAnimate = value;
        }
    }
    void OnEnable()
    {
        OperationScale(true);
    }

    private bool Animateinited = false;

    void OperationScale(bool _front)
    {
        
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // When no delegate is bound, the press is ignored.
        if(onDown != null)
        {
            onDown(gameObject);
        }

        if(_needAnimate)OperationScale(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }

        if (_needAnimate) OperationScale(false);
    }

    /// <summary>
    /// The EventSystem raises click after pointer up, and only when the release lands on the same
    /// object as the press.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }

        if (_needAnimate) OperationScale(false);
    }

    public virtual void OnPointerExit(PointerEventData eventData)
    {
         
    }


    /// <summary>
    /// Binding assigns rather than adds, so a second OnBindEventClick replaces the first handler;
    /// only one handler per event runs.
    /// </summary>
    public virtual void OnBindEventClick(VoidDelegate vd)
    {
        onClick = vd;
    }
    public virtual void OnBindEventDown(VoidDelegate vd)
    {
        onDown = vd;
    }
    public virtual void OnBindEventUp(VoidDelegate vd)
    {
        onUp = vd;
    }
}
