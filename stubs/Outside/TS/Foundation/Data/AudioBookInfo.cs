// Stand-in for the maker's TS.Foundation.Data.AudioBookInfo (not published): one audiobook of the media index a backup scan writes.
namespace TS.Foundation.Data
{
    public class AudioBookInfo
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
