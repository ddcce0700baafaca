// Stands in for FingerGestures (a touch-gesture plugin): detectors that read UnityEngine.Input touches each
// frame and SendMessage to their target: "OnFingerDown" (no argument) for each touch that began this frame,
// "OnFingerUp" (no argument) for each that ended, and "OnDrag" with a DragGesture for the first finger down:
// Started once it is 5 pixels from where it went down, Updated each frame it moves, Ended when it lifts.
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
    public Vector2 Position;
}

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class FingerDownDetector : MonoBehaviour
{
    public GameObject MessageTarget;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began && MessageTarget != null) MessageTarget.SendMessage("OnFingerDown");
        }
    }
}

public class FingerUpDetector : MonoBehaviour
{
    public GameObject MessageTarget;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            TouchPhase phase = Input.GetTouch(i).phase;
            if ((phase == TouchPhase.Ended || phase == TouchPhase.Canceled) && MessageTarget != null) MessageTarget.SendMessage("OnFingerUp");
        }
    }
}

public class DragRecognizer : MonoBehaviour
{
    public GameObject EventMessageTarget;
    int m_finger = -1;
    bool m_dragging;
    Vector2 m_start;

    void Update()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (m_finger < 0 && touch.phase == TouchPhase.Began)
            {
                m_finger = touch.fingerId;
                m_start = touch.position;
                m_dragging = false;
            }
            else if (touch.fingerId == m_finger)
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    if (m_dragging) Send(ContinuousGesturePhase.Ended, touch.position);
                    m_finger = -1;
                }
                else if (!m_dragging && (touch.position - m_start).magnitude >= 5f)
                {
                    m_dragging = true;
                    Send(ContinuousGesturePhase.Started, touch.position);
                }
                else if (m_dragging && touch.phase == TouchPhase.Moved)
                {
                    Send(ContinuousGesturePhase.Updated, touch.position);
                }
            }
        }
    }

    void Send(ContinuousGesturePhase phase, Vector2 position)
    {
        DragGesture gesture = new DragGesture();
        gesture.Phase = phase;
        gesture.Position = position;
        if (EventMessageTarget != null) EventMessageTarget.SendMessage("OnDrag", gesture);
    }
}
