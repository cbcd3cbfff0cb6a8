// Stand-in for the maker's TS.Common.Helper.MusicInfoV2 (not published): one song of the media index a backup scan writes.
using System.Collections.Generic;

namespace TS.Common.Helper
{
    public class MusicInfoV2
    {
        public long ID { get; set; }

        public string title { get; set; }

        public string FileFullPath { get; set; }

        public string FileExtendName { get; set; }

        public long size { get; set; }

        public double Duration { get; set; }

        public int media_type { get; set; }

        public string Album { get; set; }

        public string Artist { get; set; }

        public List<long> PlayListID { get; set; }
    }
}
