// Stand-in for the maker's TS.Foundation.Message.Package.DownloadProgressMessage (not published): progress of a package download.

namespace TS.Foundation.Message.Package
{
    public class DownloadProgressMessage
    {
        public long DownloadSize { get; set; }
        public long TotalSize { get; set; }
    }
}
