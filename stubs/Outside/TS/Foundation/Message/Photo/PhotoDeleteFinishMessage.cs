// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoDeleteFinishMessage (not published): the counts of a finished photo deletion.

namespace TS.Foundation.Message.Photo
{
    public class PhotoDeleteFinishMessage
    {
        public long DeletedSuccess { get; set; }
        public long DeletedFail { get; set; }
    }
}
