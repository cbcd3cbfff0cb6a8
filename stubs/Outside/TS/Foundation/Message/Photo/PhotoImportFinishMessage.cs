// Stand-in for the maker's TS.Foundation.Message.Photo.PhotoImportFinishMessage (not published): the counts of a finished photo import.

namespace TS.Foundation.Message.Photo
{
    public class PhotoImportFinishMessage
    {
        public long ImportedSuccess { get; set; }
        public long ImportedFail { get; set; }
    }
}
