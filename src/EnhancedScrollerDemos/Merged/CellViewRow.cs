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
        /// Cell i shows thumbnails[startIndex + i], or nothing past the end of the month. A cell's
        /// toggle listener writes the toggle into its bound item and reports it, so when a recycled
        /// cell's toggle has to change for its new item, the cell is bound while inactive, with the
        /// listener detached: rebinding is not taken as the user's choice, and an empty slot has no
        /// item to write into.
        /// </summary>
        public void SetData(int groupIndex, ref List<Data> thumbnails, int startIndex, SelectionChangeDelegate selectionChanged, SelectionChangeDelegate selected)
        {
            for (int i = 0; i < _cells.Length; i++)
            {
                int dataIndex = startIndex + i;
                SingleCellView cell = _cells[i];
                Data data = dataIndex < thumbnails.Count ? thumbnails[dataIndex] : null;
                bool toggleChanges = cell._toggle.isOn != (data != null && data.IsSelected);

                if (toggleChanges)
                {
                    cell.gameObject.SetActive(false);
                }

                cell.SetData(data, groupIndex, dataIndex);
                cell.SelectionChangeDelegate = selectionChanged;
                cell.OpenDelegate = selected;

                if (toggleChanges)
                {
                    cell.gameObject.SetActive(true);
                }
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
