// Stand-in for the maker's TS.Foundation.Message.Package.InstallProgressMessage (not published): progress of a package install.

namespace TS.Foundation.Message.Package
{
    public class InstallProgressMessage
    {
        public long CurrentProgress { get; set; }
        public long TotalProgress { get; set; }
    }
}
