// Stand-in for the maker's TS.Foundation.Data.AppFile.AppFileInfo (not published): a file an app keeps in a backup.
namespace TS.Foundation.Data.AppFile
{
    public class AppFileInfo
    {
        public string AppDomainName { get; set; }

        public string ApplicationName { get; set; }

        public AppFileType FileType { get; set; }

        public string LocalPath { get; set; }

        public long Size { get; set; }

        public string Title { get; set; }
    }
}
