// Stand-in for Unity: RectTransform — a Transform placed by anchors, pivot and size inside its parent's rect.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private float _z;

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        /// <summary>The pivot's place relative to the anchor point (the anchors' box at the pivot's fraction).</summary>
        public Vector2 anchoredPosition { get; set; }

        /// <summary>Lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get { return anchoredPosition - sizeDelta * pivot; }
            set
            {
                Vector2 change = value - offsetMin;
                sizeDelta -= change;
                anchoredPosition += change * (Vector2.one - pivot);
            }
        }

        /// <summary>Upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * (Vector2.one - pivot); }
            set
            {
                Vector2 change = value - offsetMax;
                sizeDelta += change;
                anchoredPosition += change * pivot;
            }
        }

        /// <summary>The rect in local space: size = parent size * (anchorMax - anchorMin) + sizeDelta, origin at -pivot * size.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = ParentRect().size * (anchorMax - anchorMin) + sizeDelta;
                return new Rect(-(pivot * size), size);
            }
        }

        private Rect ParentRect()
        {
            return parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);
        }

        private Vector2 AnchorPoint()
        {
            Rect p = ParentRect();
            return p.position + p.size * (anchorMin + (anchorMax - anchorMin) * pivot);
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 at = AnchorPoint() + anchoredPosition;
            return new Vector3(at.x, at.y, _z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            anchoredPosition = (Vector2)value - AnchorPoint();
            _z = value.z;
        }
    }
}
