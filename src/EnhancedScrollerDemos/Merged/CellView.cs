using EnhancedUI.EnhancedScroller;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// Base of the gallery's cell views, so headers and rows come back from the scroller as one
    /// type. Only headers show HeaderData; rows take theirs through CellViewRow.SetData.
    /// </summary>
    public class CellView : EnhancedScrollerCellView
    {
        public virtual void SetData(HeaderData data)
        {
        }
    }
}
