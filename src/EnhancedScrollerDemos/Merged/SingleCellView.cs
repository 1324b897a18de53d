/*
 * A scroller cell that shows one RowData item. SetData binds the item, hides the container when
 * there is none, shows the video marker for items that are not images and sets the toggle from the
 * item's selection flag. ShowImage loads the thumbnail only when the bound item changed, using a
 * coroutine that reads the file into one Texture2D that the cell keeps and reuses for later items.
 * While the cell is enabled, toggle and open-button events are forwarded through the two delegates
 * with the bound item, and the texture is destroyed with the cell.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    ///     A gallery cell view showing a thumbnail image with a selection toggle.
    /// </summary>
    public class SingleCellView : MonoBehaviour
    {
        public GameObject _videoIndicator;
        public Button _open;
        public RawImage _image;
        public GameObject container;
        public Toggle _toggle;

        /// <summary>
        /// Created on the first load at that item's ImageSize, reused for every later item and
        /// released in OnDestroy.
        /// </summary>
        private Texture2D _texture;
        /// <summary>
        /// Kept so that a new load can stop the one still running before it writes an older image.
        /// </summary>
        private Coroutine _load;
        private RowData _data;

        /// <summary>
        /// Set by SetData when it binds a different item, so that ShowImage skips reloading the
        /// same thumbnail.
        /// </summary>
        private bool _updateTexture;
        private int _groupIndex;
        private int _dataIndex;

        public SelectionChangeDelegate SelectionChangeDelegate;
        public SelectionChangeDelegate OpenDelegate;

        private void OnEnable()
        {
            _open.onClick.AddListener(Open);
            _toggle.onValueChanged.AddListener(OnSelectionChanged);
        }

        private void OnDisable()
        {
            _open.onClick.RemoveListener(Open);
            _toggle.onValueChanged.RemoveListener(OnSelectionChanged);
        }

        private void Open()
        {
            // Sends the bound item, which is null when the cell has no RowData.
            if (OpenDelegate != null) OpenDelegate(_data,true);
        }


        private void OnDestroy()
        {
            SelectionChangeDelegate = null;
            OpenDelegate = null;
            Destroy(_texture);
            _texture = null;
        }

        public void SetData(Data data, int groupIndex, int cellIndex)
        {
            _groupIndex = groupIndex;
            _dataIndex = cellIndex;

            // The container follows data, not the cast: a Data that is not a RowData leaves the
            // container visible while _data is null.
            container.SetActive(data != null);
            var rowData = data as RowData;
            // The comparison is by reference, so rebinding the same item keeps the flag false and
            // the current texture stays as it is.
            _updateTexture = _data != rowData;
            _data = rowData;

            if(_videoIndicator != null)
                _videoIndicator.SetActive(_data != null && _data.IsImage == false);

            // Setting isOn raises onValueChanged when the value differs, so OnSelectionChanged
            // writes the same state back and notifies SelectionChangeDelegate. With no data it
            // has nothing to write or report.
            _toggle.isOn = _data != null && _data.IsSelected;
        }

        public void ShowImage(bool value)
        {
            // The flag is not cleared here, so a second ShowImage(true) without a new SetData
            // loads the image again.
            if (!value || _data == null || !_updateTexture) return;

            LoadWWW(_data);
        }

        private void OnSelectionChanged(bool isOn)
        {
            if (_data == null) return;
            _data.IsSelected = isOn;
            if (SelectionChangeDelegate != null) SelectionChangeDelegate(_data, isOn);
        }

        private void OnLoaded()
        {
            _image.texture = _texture;
        }

        private void LoadImage(RowData rowData)
        {
            // The size only seeds the texture, and LoadImage then replaces its contents with the
            // decoded file.
            if (_texture == null) _texture = new Texture2D(rowData.ImageSize, rowData.ImageSize);
            _texture.LoadImage(System.IO.File.ReadAllBytes(rowData.ImagePath));
            _texture.name = "Thumb - " + rowData.ImageName;
            _image.texture = _texture;
        }

        private void LoadWWW(RowData rowData)
        {
            if (_load != null) StopCoroutine(_load);
            _load = StartCoroutine(LoadWWWRoutine(rowData));
        }

        private IEnumerator LoadWWWRoutine(RowData rowData)
        {
            // The first item's ImageSize sizes the shared texture; later items load into that same
            // object.
            if(_texture == null)
                _texture = new Texture2D(rowData.ImageSize, rowData.ImageSize);

            using (var www = new WWW("file:///" + rowData.ImagePath))
            {
                while (!www.isDone) yield return null;
                www.LoadImageIntoTexture(_texture);
                DestroyImmediate(www.texture);
            }

            _texture.name = "Thumb - " + rowData.ImageName;
            _image.texture = _texture;
        }

        private void LoadSplitBytes(RowData rowData)
        {
            if (_load != null) StopCoroutine(_load);
            _load = StartCoroutine(LoadSplitBytesRoutine(rowData));
        }

        private IEnumerator LoadSplitBytesRoutine(RowData rowData)
        {
            if (_texture == null)
                _texture = new Texture2D(rowData.ImageSize, rowData.ImageSize);

            // The whole file is read at once, and decoding waits one frame after the read.
            var bytes = File.ReadAllBytes(rowData.ImagePath);

            yield return null;
            _texture.LoadImage(bytes);
            _image.texture = _texture;
        }
    }
}
