// Stand-in for the maker's TS.Foundation.Data.Media.ProgressInfo (not published): the upload progress of one media file.

namespace TS.Foundation.Data.Media
{
    public class ProgressInfo
    {
        public int Number { get; set; }
        public int Percent { get; set; }
        public long TotalSize { get; set; }
        public long UploadSize { get; set; }
    }
}
