namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// Data for a month header: its title and how many thumbnails the month holds.
    /// </summary>
    public class HeaderData
    {
        public string Title;
        public int ItemCount;
    }
}
