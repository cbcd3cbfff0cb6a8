// Stand-in for the maker's TS.Foundation.Message.Package.DownloadFailureMessage (not published): a package download failed.

namespace TS.Foundation.Message.Package
{
    public class DownloadFailureMessage
    {
        public uint Code { get; set; }
    }
}
