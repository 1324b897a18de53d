// Stand-in for Unity: RectTransform — a Transform placed by anchors, pivot and size inside its parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 _pivot = new Vector2(0.5f, 0.5f);
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        private Vector2 _anchoredPosition;
        private float _z;

        public Vector2 anchorMin
        {
            get { return _anchorMin; }
            set { _anchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return _anchorMax; }
            set { _anchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return _pivot; }
            set { _pivot = value; }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>The pivot's place relative to the anchor point (the anchors' box at the pivot's fraction).</summary>
        public Vector2 anchoredPosition
        {
            get { return _anchoredPosition; }
            set { _anchoredPosition = value; }
        }

        /// <summary>Lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return _anchoredPosition - _sizeDelta * _pivot; }
            set
            {
                Vector2 change = value - offsetMin;
                _sizeDelta -= change;
                _anchoredPosition += change * (Vector2.one - _pivot);
            }
        }

        /// <summary>Upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return _anchoredPosition + _sizeDelta * (Vector2.one - _pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                _sizeDelta += change;
                _anchoredPosition += change * _pivot;
            }
        }

        /// <summary>The rect in local space: size = parent size * (anchorMax - anchorMin) + sizeDelta, origin at -pivot * size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = ParentRect().size * (_anchorMax - _anchorMin) + _sizeDelta;
                return new Rect(-(_pivot * size), size);
            }
        }

        private Rect ParentRect()
        {
            return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        private Vector2 AnchorPoint()
        {
            Rect p = ParentRect();
            return p.position + p.size * (_anchorMin + (_anchorMax - _anchorMin) * _pivot);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 at = AnchorPoint() + _anchoredPosition;
            return new Vector3(at.x, at.y, _z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            _anchoredPosition = (Vector2)value - AnchorPoint();
            _z = value.z;
        }
    }
}
