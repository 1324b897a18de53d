namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// Base data for a thumbnail. The selection lives on the data, so it survives cell recycling.
    /// </summary>
    public class Data
    {
        public bool IsSelected;
    }
}
