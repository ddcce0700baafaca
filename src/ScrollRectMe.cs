/*
 * A ScrollRect that snaps to one of three horizontal stops when a drag ends; it also finds its
 * LockButton and UseButton children in Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectMe : ScrollRect
{
    GameObject lockButton;
    GameObject useButton;
    // Use this for initialization
    void Start()
    {
        lockButton = transform.Find("LockButton").gameObject;
        useButton = transform.Find("UseButton").gameObject;
    }
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        // A release below 0.3 snaps to 0, from 0.3 up to 0.75 to 0.45, and from 0.75 up to 0.9,
        // each over 0.3 s; e.g. 0.6 snaps to 0.45.
        if (horizontalNormalizedPosition < 0.3f)
        {
            DOTween.To(() => horizontalNormalizedPosition, x => horizontalNormalizedPosition = x, 0, 0.3f);
        }
        else if (horizontalNormalizedPosition >= 0.3 && horizontalNormalizedPosition < 0.75f)
        {
            DOTween.To(() => horizontalNormalizedPosition, x => horizontalNormalizedPosition = x, 0.45f, 0.3f);
        }
        else
        {
            DOTween.To(() => horizontalNormalizedPosition, x => horizontalNormalizedPosition = x, 0.9f, 0.3f);
        }
    }
}
