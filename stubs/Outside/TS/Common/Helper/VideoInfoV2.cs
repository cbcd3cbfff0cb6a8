// Stand-in for the maker's TS.Common.Helper.VideoInfoV2 (not published): one video of the media index a backup scan writes.
namespace TS.Common.Helper
{
    public class VideoInfoV2
    {
        public long ID { get; set; }

        public string title { get; set; }

        public string FileFullPath { get; set; }

        public string FileExtendName { get; set; }

        public long size { get; set; }

        public double Duration { get; set; }

        public int media_type { get; set; }
    }
}
