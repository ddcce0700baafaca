/*
 * Relays finger events to another GameObject. Init caches the down, up and drag detector
 * components that sit on this prefab. The Set methods then make each detector send its messages to
 * the given object.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class InputFingerEvent : MonoBehaviour
{

    private FingerDownDetector m_fingerDown;
    private FingerUpDetector m_fingerUp;
    private DragRecognizer m_fingerDrag;


    private void OnEnable()
    {
    }


    private void OnDisable()
    {
    }

    /// <summary>
    /// Must run before any Set method, because those write to the cached components.
    /// </summary>
    public void Init()
    {
        m_fingerDown = GetComponent<FingerDownDetector>();
        m_fingerUp = GetComponent<FingerUpDetector>();
        m_fingerDrag = GetComponent<DragRecognizer>();
    }

    public void SetFingerDown(GameObject _obj)
    {
        m_fingerDown.MessageTarget = _obj;
    }

    public void SetFingerUp(GameObject _obj)
    {
        m_fingerUp.MessageTarget = _obj;
    }

    public void SetFingerDrag(GameObject _obj)
    {
        m_fingerDrag.EventMessageTarget = _obj;
    }
}
