using System;
using System.Globalization;
using System.IO;

namespace EnhancedScrollerDemos.Merged
{
    /// <summary>
    /// One saved selfie or time-lapse, found by its thumbnail "name_thumbnail.jpg". The full-size
    /// file is "name.jpg" beside it, or "name.mp4" when only the video exists.
    /// </summary>
    public class RowData : Data
    {
        private const string ThumbnailSuffix = "_thumbnail.jpg";
        private const string DateFormat = "yyyyMMdd-HHmmss";

        public DateTime Date;
        public string ImagePath;
        public string FullSizeImagePath;
        public string ImageName;
        public int ImageSize;
        public bool IsImage;

        /// <summary>
        /// Date comes from a name in SelfieController's "yyyyMMdd-HHmmss" form, else from the
        /// thumbnail file's last write time.
        /// </summary>
        public RowData(string thumbnailPath, int size)
        {
            ImagePath = thumbnailPath;
            ImageSize = size;

            string basePath = thumbnailPath.Substring(0, thumbnailPath.Length - ThumbnailSuffix.Length);
            ImageName = Path.GetFileName(basePath);

            string videoPath = basePath + ".mp4";
            IsImage = File.Exists(basePath + ".jpg") || !File.Exists(videoPath);
            FullSizeImagePath = IsImage ? basePath + ".jpg" : videoPath;

            if (!DateTime.TryParseExact(ImageName, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out Date))
            {
                Date = File.GetLastWriteTime(thumbnailPath);
            }
        }
    }
}
