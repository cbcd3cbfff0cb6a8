// Stand-in for the maker's TS.Foundation.Data.Media.MediaDetailInfo (not published): a thumbnail of a device media file.

namespace TS.Foundation.Data.Media
{
    public class MediaDetailInfo
    {
        public byte[] Data { get; set; }
        public int Rotation { get; set; }
    }
}
