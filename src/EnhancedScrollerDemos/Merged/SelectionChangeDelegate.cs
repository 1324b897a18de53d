namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// Raised by a thumbnail cell with its data and whether it is now selected (or opened).
    /// </summary>
    public delegate void SelectionChangeDelegate(Data data, bool isSelected);
}
