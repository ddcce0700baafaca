// Stands in for Unity's UI ScrollRect (UnityEngine.UI): keeps its horizontal position (0 left .. 1 right);
// a drag moves it by the finger's horizontal travel over the screen width.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public float horizontalNormalizedPosition { get; set; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            horizontalNormalizedPosition = Mathf.Clamp01(horizontalNormalizedPosition - eventData.delta.x / Screen.width);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
