// Stand-in for Unity: UnityEngine.UI layout and scroll components — AspectRatioFitter, HorizontalLayoutGroup, ScrollRect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Keeps the ratio the scripts set; no aspect mode is ever chosen here, so it resizes nothing.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : MonoBehaviour
    {
        /// <summary>Width over height.</summary>
        public float aspectRatio { get; set; } = 1f;
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }

    /// <summary>
    /// A drag (the host side calls the handlers, or a child forwards its drag) moves the content with the
    /// pointer, vertically and (if horizontal) horizontally, in screen pixels; no inertia, elasticity or clamping.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector2 _contentStart;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!enabled || content == null)
            {
                return;
            }
            _dragging = true;
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !enabled || content == null)
            {
                return;
            }
            Vector2 moved = eventData.position - _pointerStart;
            content.anchoredPosition = _contentStart + new Vector2(horizontal ? moved.x : 0f, moved.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }
}
