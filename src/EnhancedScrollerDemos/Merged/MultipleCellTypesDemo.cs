using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedScrollerDemos.Merged
{
    //
    // This view displays the saved selfies and time-lapses in a scroller view, grouped by month.
    // It shows multiple cell types, making it look like a grid, but uses the power of the scroller to make it dynamic and flexible.
    //
    public class MultipleCellTypesDemo : BaseView, IEnhancedScrollerDelegate
    {
        // This is the main data for the demo.
        // This is a very simple grouping class that has a header and a list of data.
        private List<DataGroup> _dataGroups;

        // Convenience/speed references
        public EnhancedScroller scroller;
        public EnhancedScrollerCellView headerCellViewPrefab;
        public EnhancedScrollerCellView rowCellViewPrefab;
        public EnhancedScrollerCellView footerCellViewPrefab;

        // This is just internal data for the example
        private int _numberOfCellsPerRow;
        private float _headerHeight;
        private float _thumbnailSize;

        private Dictionary<int, LookupData> _dataByRow = new Dictionary<int, LookupData>();

        public event Action<bool> OnSelectionToggle;
        public event Action<string> OnShowSelfie;

        private List<Data> _selectedData = new List<Data>();

        private Data _singleSelectedData;

        public Button _closeButton;
        private bool _hasNoData;

        public GameObject _noDataView;

        private bool HasNoData
        {
            get => _hasNoData;
            set
            {
                _hasNoData = value;
                AppData.HasNoPictures = value;
                ShowNoData(value);
            }
        }

        public event Action<bool> OnDeleteConfirmation;
        public GameObject _confirmPanel;
        public AlertPrompt _saveAlert;

        public float _duration = 0.2f;

        /// <summary>
        /// The view starts invisible and non-interactive. AnimateIn then sets alpha to 1 and moves
        /// it off-screen in the same frame, so it never flashes in place.
        /// </summary>
        private IEnumerator Start()
        {
            _canvasGroup.alpha = 0;

            SetCanvasGroup(false);

            ComputeSizes();
            LoadData();

            // With no files, _dataGroups stays null and UpdateLookup would throw. So the scroller
            // is disabled and never gets a delegate.
            if (_hasNoData)
            {
                scroller.enabled = false;
                AnimateIn();
                yield break;
            }

            scroller.Delegate = this;
            scroller.cellViewVisibilityChanged = CellViewVisibilityChanged;

            UpdateLookup();

            // The slide-in waits until the scroller has laid out at least two cells, so it doesn't
            // animate an empty grid.
            while (scroller.EndCellViewIndex <= 0)
            {
                yield return null;
            }

            AnimateIn();
        }

        private void ComputeSizes()
        {
            // Compute height of cell views.
            _headerHeight = (headerCellViewPrefab.transform as RectTransform).rect.height;

            // Grab a reference to the HorizontalLayoutGroup attached to the row View along with the spacing
            // between the game objects inside. This will help when calculating the width of the row view. 
            float spacing = rowCellViewPrefab.GetComponent<HorizontalLayoutGroup>().spacing;

            // Grab a reference to the CellViewRow component in order to get a count of how many prefabs
            // are being used for the row layout.
            int cellCount = rowCellViewPrefab.GetComponent<CellViewRow>().CellCount;

            // Calculate width.
            float scrollerWidth = (scroller.transform as RectTransform).rect.width;
            // Each row fills the scroller width with cellCount square thumbnails and cellCount - 1
            // gaps. For example, a width of 1000, spacing of 10 and 4 cells gives (1000 - 30) / 4
            // = 242.5.
            _thumbnailSize = (scrollerWidth - (spacing * (cellCount - 1))) / cellCount;
            _numberOfCellsPerRow = cellCount;
        }

        private void LoadData()
        {
            string[] files = Directory.GetFiles(Application.persistentDataPath, "*_thumbnail.jpg");

            if (files == null || files.Length == 0)
            {
                HasNoData = true;
                return;
            }

            HasNoData = false;

            // Paths are sorted descending as strings before grouping. GroupBy keeps the order in
            // which each key first appears, so both groups and thumbnails follow that order.
            // GroupedDate is a struct, so equal Year and Month values land in the same group.
            _dataGroups = (from filePath in files.OrderByDescending(f => f).Select(filePath => new RowData(filePath, 256))
                           group filePath by new GroupedDate() { Year = filePath.Date.Year, Month = filePath.Date.Month } into years
                           select new DataGroup() { Header = new HeaderData() { Title = years.Key.ToString(), ItemCount = years.Count() }, Thumbnails = years.Select(g => (Data)g).ToList() }
                          ).ToList();
        }

        /// <summary>
        /// Maps every scroller cell index, from 0 to Count - 1 with no gaps, to either a group
        /// header or one row of a group. GetNumberOfCells, GetCellViewSize and GetCellView all
        /// depend on this mapping. It must be rebuilt whenever _dataGroups changes.
        /// </summary>
        private void UpdateLookup()
        {
            // Clear the old lookup.
            _dataByRow.Clear();

            int dataType = 0;
            for (int i = 0; i < _dataGroups.Count; i++)
            {
                var group = _dataGroups[i];

                // Add header
                _dataByRow.Add(dataType, new LookupData(i, true));
                dataType++;

                // Add rows
                for (int j = 0; j < Mathf.CeilToInt((float)group.Thumbnails.Count / _numberOfCellsPerRow); j++)
                {
                    _dataByRow.Add(dataType, new LookupData(i, false, j * _numberOfCellsPerRow));
                    dataType++;
                }

                // The count is refreshed here because deletes shrink Thumbnails after LoadData set
                // the original count.
                _dataGroups[i].Header.ItemCount = _dataGroups[i].Thumbnails.Count;
            }

            // Once every group has been deleted, this switches the screen to the empty view.
            HasNoData = _dataByRow.Count == 0;
        }

        public override void AnimateIn()
        {
            float delay = _duration;

            // The previous tween is killed so an unfinished slide can't fight the new one.
            DOTween.Kill(_tweenId);

            _canvasGroup.alpha = 1;
            _rectTransform.anchoredPosition = new Vector2(_rectTransform.rect.width, _rectTransform.anchoredPosition.y);
            DOTween.Sequence()
                   .Insert(0f, _rectTransform.DOAnchorPosX(0f, delay))
                   .OnComplete(() => SetCanvasGroup(true))
                   .SetId(_tweenId);
        }

        public override void AnimateOut()
        {
            float delay = _duration;

            // Input is blocked first so nothing can be tapped during the slide-out. UnloadGallery
            // receives the same duration as the tween.
            SetCanvasGroup(false);

            DOTween.Kill(_tweenId);

            AppNavigation.Instance.UnloadGallery(delay);
            DOTween.Sequence()
                   .Insert(0f, _rectTransform.DOAnchorPosX(_rectTransform.rect.width, delay))
                   .SetId(_tweenId);
        }

        private void OnEnable()
        {
            _closeButton.onClick.AddListener(Close);
        }

        private void OnDisable()
        {
            _closeButton.onClick.RemoveListener(Close);
        }

        private void Close()
        {
            AnimateOut();
        }

        private void ShowNoData(bool value)
        {
            _noDataView.SetActive(value);
        }

        #region EnhancedScroller Handlers

        /// <summary>
        /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
        /// The scroller uses this to predetermine how far to jump when scrolling
        /// </summary>
        /// <param name="scroller">The scroller requesting the data size</param>
        /// <returns>The number of cells</returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _dataByRow.Count;
        }

        /// <summary>
        /// This tells the scroller what the size of a given cell will be. Cells can be any size and do
        /// not have to be uniform. For vertical scrollers the cell size will be the height. For horizontal
        /// scrollers the cell size will be the width.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell size</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting. This is NOT the cell</param>
        /// index. It may refer to a header or a row cell view.
        /// <returns>The size of the cell</returns>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            return _dataByRow[dataIndex].IsHeader ? _headerHeight : _thumbnailSize;
        }

        /// <summary>
        /// This gets called when the scroller is requesting a new cell view to recycle.
        /// </summary>
        /// <param name="scroller">The scroller requesting the cell</param>
        /// <param name="dataIndex">The index of the data that the scroller is requesting. This is NOT the cell</param>
        /// index. It may refer to a header or a row cell view.
        /// <param name="cellIndex"></param>
        /// The index of the cell in the scroller. This gets passed because in some cases you do not actually need
        /// the data index - just the cell index. For instance, if you have 5 different cell views that show random
        /// ads to the customer and just cycle through which cell views need to show which ads. This optimization
        /// allows you to not have to make a dataIndex lookup during the delegate method.
        /// <returns>The cell for the scroller to use</returns>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var thumbnailsRow = _dataByRow[dataIndex];
            CellView cellView;

            // Check to see whether it is a row or a header.
            if (thumbnailsRow.IsHeader)
            {
                // If it is a header, grab a new HeaderCellView from the scroller's recycled cell pool.
                // Notice how it just casts the view to a CellViewHeader. This is because it knows it already, and
                // this will fire for every single cell, so the processing speed of this method is important.
                cellView = scroller.GetCellView(headerCellViewPrefab) as CellViewHeader;

                cellView.name = "[Header " + dataIndex + "]";

                // Grab the header data, which holds the month title and the item count.
                var data = _dataGroups[thumbnailsRow.GroupIndex].Header;

                // Update the cell with the data
                cellView.SetData(data);
            }
            else
            {
                // Grab a new RowCellView from the scroller's recycled cell pool.
                // Notice how it just casts the view to a CellViewRow. This is because it knows it already, and
                // this will fire for every single cell, so the processing speed of this method is important.
                cellView = scroller.GetCellView(rowCellViewPrefab) as CellViewRow;

                cellView.name = "[Group: " + thumbnailsRow.GroupIndex + "] Cell " + thumbnailsRow.StartOfRowIndex + " to " + ((thumbnailsRow.StartOfRowIndex + _numberOfCellsPerRow) - 1);

                // Update the cell with the data that the row cell will display.
                (cellView as CellViewRow).SetData(thumbnailsRow.GroupIndex, ref _dataGroups[thumbnailsRow.GroupIndex].Thumbnails, thumbnailsRow.StartOfRowIndex, OnThumbnailSelectionChanged, OnThumbnailSelected);
            }

            // Returns the cell view to the scroller
            return cellView;
        }

        /// <summary>
        /// Recycled cells that go inactive hide their images. Only active rows show them.
        /// </summary>
        private void CellViewVisibilityChanged(EnhancedScrollerCellView cellView)
        {
            CellViewRow rowView = cellView as CellViewRow;
            if (rowView != null)
            {
                rowView.ShowImage(rowView.active);
            }
        }

        private void OnThumbnailSelectionChanged(Data data, bool isSelected)
        {
            int prevCount = _selectedData.Count;
            if (isSelected)
            {
                _selectedData.Add(data);
            }
            else
            {
                _selectedData.Remove(data);
            }

            // The options panel is toggled only when the selection goes from empty to non-empty or
            // back, not on every tap. Removing an item that isn't selected changes nothing.
            if (prevCount == 0 && _selectedData.Count > 0)
            {
                ShowOptionsForSelection(true);
            }
            else if(prevCount > 0 && _selectedData.Count == 0)
            {
                ShowOptionsForSelection(false);
            }
        }

        private void ShowOptionsForSelection(bool value)
        {
            OnSelectionToggle?.Invoke(value);
        }

        public void DeleteSelected()
        {
            // The list is cleared only after the loop, because changing it while enumerating would
            // throw. The lookup and reload run once for the whole batch.
            foreach (Data data in _selectedData)
            {
                DeleteSingleSelectedImage(data);
            }

            UpdateAfterDelete();

            _selectedData.Clear();
            ShowOptionsForSelection(false);
        }

        private void DeleteFile(string deleteImagePath)
        {
            try
            {
                File.Delete(deleteImagePath);
            }
            catch (SystemException ex)
            {
                Debug.Log(ex);
            }
        }

        private void DeleteSingleSelectedImage()
        {
            // The item is also dropped from the multi-selection, so the options panel and later
            // batch actions don't refer to a deleted file.
            if (_selectedData.Remove(_singleSelectedData))
            {
                if (_selectedData.Count == 0)
                {
                    ShowOptionsForSelection(false);
                }
            }

            DeleteSingleSelectedImage(_singleSelectedData);

            _singleSelectedData = null;

            UpdateAfterDelete();
        }

        /// <summary>
        /// The lookup must be rebuilt before ReloadData, because the reload asks the delegate for
        /// cell counts and sizes. ReloadData moves the scroll position, so it is saved and put
        /// back.
        /// </summary>
        private void UpdateAfterDelete()
        {
            UpdateLookup();
            float position = scroller.ScrollPosition;
            scroller.ReloadData();
            scroller.ScrollPosition = position;
        }

        private void DeleteSingleSelectedImage(Data data)
        {
            var delete = (RowData)data;
            // Set when the deleted item is the first thumbnail of the first group, which is the
            // first path in the descending sort. Later deletes keep it set until SelfieView has
            // reloaded its thumbnail.
            AppData.ShouldUpdateThumbnail |= (delete == _dataGroups[0].Thumbnails[0]);
            // Remove runs inside the predicate, so the search stops at the first group that
            // actually held the item, and the item is removed at most once.
            var datagroup = _dataGroups.FirstOrDefault(g => g.Thumbnails.Remove(delete));
            DeleteFile(delete.ImagePath);
            DeleteFile(delete.FullSizeImagePath);

            // An emptied group is dropped so no header is left without any rows.
            if (datagroup != null && datagroup.Thumbnails.Count == 0)
            {
                datagroup.Thumbnails = null;
                _dataGroups.Remove(datagroup);
            }
        }

        private void OnThumbnailSelected(Data data, bool isSelected)
        {
            _singleSelectedData = data;
            OnShowSelfie?.Invoke(((RowData)data).FullSizeImagePath);
        }

        public void UnselectSingleThumbnail()
        {
            _singleSelectedData = null;
        }

        public void NotifyDeleteIntention()
        {
            _confirmPanel.SetActive(true);
        }

        /// <summary>
        /// A previewed item takes priority over the multi-selection. The true event lets the
        /// preview close itself.
        /// </summary>
        public void ConfirmDelete()
        {
            if (_singleSelectedData != null)
            {
                DeleteSingleSelectedImage();
            }
            else
            {
                DeleteSelected();
            }

            OnDeleteConfirmation?.Invoke(true);
        }

        public void CancelDelete()
        {
            OnDeleteConfirmation?.Invoke(false);
        }

        public void IndividualShare()
        {
            RowData file = (RowData)_singleSelectedData;

            string pathToShare = file.FullSizeImagePath;
            new NativeShare().AddFile(pathToShare)
                    .Share();
        }

        public void MultipleShare()
        {
            NativeShare sharing = new NativeShare();
            // All selected files go into a single share sheet.
            _selectedData.ForEach(d => sharing.AddFile(((RowData)d).FullSizeImagePath));
            sharing.Share();
        }

        public void MultipleSave()
        {
            DoSave(DoMultipleSave);
        }

        public void IndividualSave()
        {
            DoSave(DoIndividualSave);
        }

        public void DoSave(Action saveAction)
        {
            var permission = NativeGallery.CheckPermission();
            switch (permission)
            {
                case NativeGallery.Permission.ShouldAsk:
                    // If the user refuses the request, nothing is saved and no message is shown.
                    if (NativeGallery.RequestPermission() == NativeGallery.Permission.Granted)
                    {
                        saveAction();
                    }

                    break;
                case NativeGallery.Permission.Denied:
                    ShowDeniedMessage();
                    break;
                case NativeGallery.Permission.Granted:
                    saveAction();
                    break;
            }
        }

        private void ShowDeniedMessage()
        {
            _saveAlert.Activate("Please enable Storage Permissions for this app in your device Settings.");
        }

        private void DoIndividualSave()
        {
            RowData file = (RowData)_singleSelectedData;
            if (file.IsImage)
            {
                NativeGallery.SaveImageToGallery(file.FullSizeImagePath, "Renvetra Gallery", "Selfie_{0}.jpg", SaveDone);
            }
            else
            {
                NativeGallery.SaveVideoToGallery(file.FullSizeImagePath, "Renvetra Gallery", "Timelapse_{0}.mp4", SaveDone);
            }
        }

        private int _multipleSaveCount = -1;
        private bool _hasSaveError;

        private void DoMultipleSave()
        {
            // The counter and error flag are reset before any save is issued, because each
            // completion callback increments them.
            _multipleSaveCount = 0;
            _hasSaveError = false;

            foreach (Data data in _selectedData)
            {
                RowData file = (RowData)data;
                if (file.IsImage)
                {
                    NativeGallery.SaveImageToGallery(file.FullSizeImagePath, "Renvetra Gallery", "Selfie_{0}.jpg", MultipleSaveDone);
                }
                else
                {
                    NativeGallery.SaveVideoToGallery(file.FullSizeImagePath, "Renvetra Gallery", "Timelapse_{0}.mp4", MultipleSaveDone);
                }
            }
        }

        /// <summary>
        /// A null or empty error string means the save succeeded.
        /// </summary>
        private void SaveDone(string error) => _saveAlert.Activate(string.IsNullOrEmpty(error) ? "Media saved to Gallery." : "An error occurred while saving to the Gallery.");


        private void MultipleSaveDone(string error)
        {
            _multipleSaveCount++;

            if (!string.IsNullOrEmpty(error))
            {
                _hasSaveError = true;
            }

            // One alert is shown after every callback has arrived. A single failure makes the
            // whole batch report an error. This assumes _selectedData doesn't change while saves
            // are pending.
            if (_multipleSaveCount == _selectedData.Count)
            {
                _saveAlert.Activate(!_hasSaveError ? "Media saved to Gallery." : "An error occurred while saving to the Gallery.");
            }
        }


        #endregion
    }
}
