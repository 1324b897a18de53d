/*
 * Value types behind the gallery scroller: DataGroup pairs a month header with its thumbnails,
 * GroupedDate is the month key files are grouped by, ThumbnailID orders cells by group then
 * position, and LookupData maps one scroller row to a group's header or to a row of thumbnails.
 */
using System;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// Data for our row our group of cells.
    /// </summary>
    public class DataGroup
    {
        /// <summary>
        /// Data for a header cell view.
        /// </summary>
        public HeaderData Header;

        /// <summary>
        /// Data that gets sent to a row cell view.
        /// </summary>
        public System.Collections.Generic.List<Data> Thumbnails;
    }

    public struct GroupedDate
    {
        public int Year;
        public int Month;
        /// <summary>
        /// A Month outside 1 to 12 makes the DateTime constructor throw.
        /// </summary>
        public override string ToString() => new DateTime(Year, Month, 1).ToString("MMMM yyyy");
    }

    public struct ThumbnailID : IComparable
    {
        public int DataIndex;
        public int GroupIndex;

        public ThumbnailID(int group, int cell)
        {
            GroupIndex = group;
            DataIndex = cell;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // FNV-1 style mix; unchecked lets the multiplications wrap instead of throwing on
                // overflow.
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ GroupIndex;
                hash = (hash * 16777619) ^ DataIndex;
                return hash;
            }
        }

        public int CompareTo(object obj)
        {
            if (obj == null) { return 1; }

            ThumbnailID otherThumb = (ThumbnailID)obj;
            if (GroupIndex == otherThumb.GroupIndex && DataIndex == otherThumb.DataIndex) { return 0; }

            // Orders by GroupIndex first, then DataIndex, so (1,5) sorts before (2,0).
            if (GroupIndex > otherThumb.GroupIndex || (GroupIndex == otherThumb.GroupIndex && DataIndex > otherThumb.DataIndex))
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }
    }

    public struct LookupData
    {
        public int GroupIndex;
        public bool IsHeader;
        public int StartOfRowIndex;

        /// <summary>
        /// Headers keep the default -1; rows store their first thumbnail index, so with 4 cells per
        /// row the third row of a group starts at 8.
        /// </summary>
        public LookupData(int group, bool isHeader, int startOfRow = -1)
        {
            GroupIndex = group;
            IsHeader = isHeader;
            StartOfRowIndex = startOfRow;
        }
    }
}
