// Stand-in for the maker's TS.Foundation.Data.PodcastsInfo (not published): one podcast of the media index a backup scan writes (media_type 6 is audio).
namespace TS.Foundation.Data
{
    public class PodcastsInfo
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
