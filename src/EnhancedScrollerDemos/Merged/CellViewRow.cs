using System.Collections.Generic;
using UnityEngine;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// One row of the grid: CellCount thumbnail cells showing consecutive items of one month.
    /// </summary>
    public class CellViewRow : CellView
    {
        [SerializeField] private SingleCellView[] _cells;

        public int CellCount
        {
            get { return _cells.Length; }
        }

        /// <summary>
        /// Cell i shows thumbnails[startIndex + i], or nothing past the end of the month. The
        /// selection delegate is handed on only after the cell is bound, so rebinding a recycled
        /// cell to an item with another selection state is not reported as a user's change.
        /// </summary>
        public void SetData(int groupIndex, ref List<Data> thumbnails, int startIndex, SelectionChangeDelegate selectionChanged, SelectionChangeDelegate selected)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                int dataIndex = startIndex + i;
                SingleCellView cell = _cells[i];

                cell.SelectionChangeDelegate = null;
                cell.SetData(dataIndex < thumbnails.Count ? thumbnails[dataIndex] : null, groupIndex, dataIndex);
                cell.SelectionChangeDelegate = selectionChanged;
                cell.OpenDelegate = selected;
            }
        }

        public void ShowImage(bool value)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                _cells[i].ShowImage(value);
            }
        }
    }
}
