// Stand-in for the maker's TS.Foundation.Message.Package.InstallFailureMessage (not published): a package install failed.

namespace TS.Foundation.Message.Package
{
    public class InstallFailureMessage
    {
        public uint Code { get; set; }
        public string PackageFile { get; set; }
    }
}
