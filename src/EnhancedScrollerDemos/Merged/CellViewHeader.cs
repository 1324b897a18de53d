using TMPro;
using UnityEngine;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// A month header showing its title and the number of thumbnails under it.
    /// </summary>
    public class CellViewHeader : CellView
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _count;

        public override void SetData(HeaderData data)
        {
            _title.SetText(data.Title);
            _count.SetText(data.ItemCount.ToString());
        }
    }
}
