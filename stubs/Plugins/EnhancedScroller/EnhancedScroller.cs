// Replacement for the EnhancedScroller plug-in: a vertical list that asks its delegate for the cell
// count, sizes and views, keeps only the cells in view, and recycles the others.
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);

    /// <summary>
    /// The cells are laid out top-down along the scroller's own height (its rect is the viewport); a cell
    /// is in view when it overlaps [ScrollPosition, ScrollPosition + height]. Views come from the delegate,
    /// which takes them from GetCellView(prefab); views that leave the viewport are deactivated and kept
    /// for reuse. Cell views are children of the scroller.
    /// </summary>
    public class EnhancedScroller : MonoBehaviour
    {
        public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;

        private IEnhancedScrollerDelegate _delegate;
        private bool _reloadPending;
        private float _scrollPosition;
        private readonly List<float> _offsets = new List<float>();
        private readonly List<float> _sizes = new List<float>();
        private readonly Dictionary<int, EnhancedScrollerCellView> _activeViews = new Dictionary<int, EnhancedScrollerCellView>();
        private readonly List<EnhancedScrollerCellView> _recycledViews = new List<EnhancedScrollerCellView>();
        private readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> _prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();

        /// <summary>Setting it reloads the data on the scroller's next update.</summary>
        public IEnhancedScrollerDelegate Delegate
        {
            get { return _delegate; }
            set
            {
                _delegate = value;
                _reloadPending = true;
            }
        }

        /// <summary>Index of the last cell in view (-1 before the first layout).</summary>
        public int EndCellViewIndex { get; private set; } = -1;

        /// <summary>Distance in pixels from the top of the list to the top of the viewport, kept within the list.</summary>
        public float ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                _scrollPosition = Mathf.Clamp(value, 0f, Mathf.Max(0f, TotalSize - ViewportSize));
                RefreshActiveCells();
            }
        }

        private float ViewportSize
        {
            get { return ((RectTransform)transform).rect.height; }
        }

        private float TotalSize
        {
            get { return _sizes.Count == 0 ? 0f : _offsets[_offsets.Count - 1] + _sizes[_sizes.Count - 1]; }
        }

        private void Update()
        {
            if (_reloadPending)
            {
                ReloadData();
            }
        }

        /// <summary>Recycles every view, asks the delegate again for the count and sizes, and shows the top of the list.</summary>
        public void ReloadData()
        {
            _reloadPending = false;
            foreach (int cellIndex in new List<int>(_activeViews.Keys))
            {
                Recycle(cellIndex);
            }
            _offsets.Clear();
            _sizes.Clear();
            int count = _delegate == null ? 0 : _delegate.GetNumberOfCells(this);
            float offset = 0f;
            for (int i = 0; i < count; i++)
            {
                float size = _delegate.GetCellViewSize(this, i);
                _offsets.Add(offset);
                _sizes.Add(size);
                offset += size;
            }
            ScrollPosition = 0f;
        }

        /// <summary>A recycled view made from this prefab (active again), else a new copy of the prefab under the scroller.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            EnhancedScrollerCellView view = _recycledViews.Find(recycled => _prefabOf[recycled] == cellPrefab);
            if (view != null)
            {
                _recycledViews.Remove(view);
                view.gameObject.SetActive(true);
                return view;
            }
            GameObject copy = Instantiate(cellPrefab.gameObject, transform);
            view = copy.GetComponent<EnhancedScrollerCellView>();
            _prefabOf[view] = cellPrefab;
            return view;
        }

        private void RefreshActiveCells()
        {
            float top = _scrollPosition;
            float bottom = _scrollPosition + ViewportSize;
            int start = 0;
            int end = -1;
            for (int i = 0; i < _offsets.Count; i++)
            {
                if (_offsets[i] + _sizes[i] > top && _offsets[i] < bottom)
                {
                    start = end < 0 ? i : start;
                    end = i;
                }
            }
            foreach (int cellIndex in new List<int>(_activeViews.Keys))
            {
                if (cellIndex < start || cellIndex > end)
                {
                    Recycle(cellIndex);
                }
            }
            for (int cellIndex = start; cellIndex <= end; cellIndex++)
            {
                if (!_activeViews.TryGetValue(cellIndex, out EnhancedScrollerCellView view))
                {
                    view = _delegate.GetCellView(this, cellIndex, cellIndex);
                    view.gameObject.SetActive(true);
                    view.active = true;
                    _activeViews[cellIndex] = view;
                    cellViewVisibilityChanged?.Invoke(view);
                }
                RectTransform rect = (RectTransform)view.transform;
                rect.anchorMin = new Vector2(0f, 1f);
                rect.anchorMax = new Vector2(1f, 1f);
                rect.pivot = new Vector2(0.5f, 1f);
                rect.sizeDelta = new Vector2(0f, _sizes[cellIndex]);
                rect.anchoredPosition = new Vector2(0f, _scrollPosition - _offsets[cellIndex]);
            }
            EndCellViewIndex = end;
        }

        private void Recycle(int cellIndex)
        {
            EnhancedScrollerCellView view = _activeViews[cellIndex];
            _activeViews.Remove(cellIndex);
            view.active = false;
            view.gameObject.SetActive(false);
            _recycledViews.Add(view);
            cellViewVisibilityChanged?.Invoke(view);
        }
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        /// <summary>True while the scroller shows this view, false once recycled.</summary>
        public bool active;
    }
}
