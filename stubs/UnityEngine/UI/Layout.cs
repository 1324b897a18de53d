// Stand-in for Unity: UnityEngine.UI layout and scroll components — AspectRatioFitter, HorizontalLayoutGroup, ScrollRect.
// Enabled fitters on active objects resize their RectTransform after the frame's updates
// (Host.AfterUpdate) and on Canvas.ForceUpdateCanvases, as a canvas layout pass does.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class AspectRatioFitter : MonoBehaviour
    {
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth,
            FitInParent,
            EnvelopeParent,
        }

        private static readonly List<AspectRatioFitter> _enabled = new List<AspectRatioFitter>();

        /// <summary>Width over height.</summary>
        public float aspectRatio { get; set; } = 1f;
        public AspectMode aspectMode { get; set; }

        private void OnEnable()
        {
            _enabled.Add(this);
        }

        private void OnDisable()
        {
            _enabled.Remove(this);
        }

        internal static void ApplyAll()
        {
            foreach (AspectRatioFitter fitter in _enabled.ToArray())
            {
                if (fitter != null)
                {
                    fitter.Apply();
                }
            }
        }

        internal static void Clear()
        {
            _enabled.Clear();
        }

        private void Apply()
        {
            RectTransform rt = transform as RectTransform;
            RectTransform parent = rt.parent as RectTransform;
            Vector2 parentSize = parent == null ? Vector2.zero : parent.rect.size;
            switch (aspectMode)
            {
                case AspectMode.WidthControlsHeight:
                    SetHeight(rt, parentSize, rt.rect.width / aspectRatio);
                    break;
                case AspectMode.HeightControlsWidth:
                    SetWidth(rt, parentSize, rt.rect.height * aspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                    float width = parentSize.x;
                    float height = width / aspectRatio;
                    if (aspectMode == AspectMode.FitInParent ? height > parentSize.y : height < parentSize.y)
                    {
                        height = parentSize.y;
                        width = height * aspectRatio;
                    }
                    rt.anchorMin = Vector2.zero;
                    rt.anchorMax = Vector2.one;
                    rt.anchoredPosition = Vector2.zero;
                    rt.sizeDelta = new Vector2(width - parentSize.x, height - parentSize.y);
                    break;
            }
        }

        private static void SetWidth(RectTransform rt, Vector2 parentSize, float width)
        {
            rt.sizeDelta = new Vector2(width - parentSize.x * (rt.anchorMax.x - rt.anchorMin.x), rt.sizeDelta.y);
        }

        private static void SetHeight(RectTransform rt, Vector2 parentSize, float height)
        {
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, height - parentSize.y * (rt.anchorMax.y - rt.anchorMin.y));
        }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing { get; set; }
    }

    /// <summary>
    /// A drag (the host side calls the handlers, or a child forwards its drag) moves the content with the
    /// pointer on the enabled axes, in screen pixels; no inertia, elasticity or clamping.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private bool _dragging;
        private Vector2 _pointerStart;
        private Vector2 _contentStart;

        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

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
            content.anchoredPosition = new Vector2(horizontal ? _contentStart.x + moved.x : _contentStart.x, vertical ? _contentStart.y + moved.y : _contentStart.y);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }
    }
}
