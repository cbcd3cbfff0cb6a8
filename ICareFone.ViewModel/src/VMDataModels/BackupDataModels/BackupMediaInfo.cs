/*
 * A file item over a device media record. Name, duration, format, size and thumbnail path are all
 * computed from Info on every read, so Info must be set first. Size text comes from the
 * FormattedSize helper.
 */
using TS.Foundation.Data.Media;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupMediaInfo : BackupFileInfo
    {
        /// <summary>
        /// Bit set of the media types that may use the file itself as a thumbnail.
        /// </summary>
        private const int ThumbnailMediaTypeMask = 0x3F0000;

        private DeviceMediaItem _Info;
        public DeviceMediaItem Info
        {
            get { return _Info; }
            set { _Info = value; OnPropertyChanged("Info"); }
        }

        public override string Name
        {
            get => Info.Title;
        }
        /// <summary>
        /// hh:mm:ss
        /// </summary>
        public override string Duration
        {
            get
            {
                string duration = null;
                // TimeLen is in milliseconds: 90500 ms gives d = 90.5, which formats as 00:01:30.
                // A non-positive length gives null.
                if (Info.TimeLen > 0)
                {
                    double d = 1.0 * Info.TimeLen / 1000;
                    duration = string.Format(
                        "{0:D2}:{1:D2}:{2:D2}",
                        (int)(d / 3600),
                        (int)(d % 3600 / 60),
                        (int)(d % 60));
                }
                return duration;
            }            
        }
        public override string Format
        {
            get
            {
                string s = null;
                // Upper-cases the extension, so "mp3" shows as "MP3". A blank extension gives
                // null.
                if (!string.IsNullOrWhiteSpace(Info.FileExtend))
                    s = Info.FileExtend.ToUpper();
                return s;
            }
        }
        public override string Size
        {
            get
            {
                return FormattedSize(Info.FileSize);
            }
        }
        public override string ThumbnailPath
        {
            get
            {
                string path = string.Empty;
                // OR-ing with the mask leaves the mask unchanged only when MediaType has no bits
                // outside it. A type of 0x10000 or 0 passes and uses FilePath; 0x1 fails and gives
                // an empty path.
                if (((int)Info.MediaType | ThumbnailMediaTypeMask) == ThumbnailMediaTypeMask)
                {
                    path = Info.FilePath;
                }
                return path;
            }
        }

        public override long FileSize => Info.FileSize;
    }
}
