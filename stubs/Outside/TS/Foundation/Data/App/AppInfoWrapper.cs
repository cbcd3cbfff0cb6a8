// Stand-in for the maker's TS.Foundation.Data.App.AppInfoWrapper (not published): an app in a backup.
namespace TS.Foundation.Data.App
{
    public class AppInfoWrapper
    {
        public string Identifier { get; set; }

        public string Version { get; set; }

        public long Size { get; set; }

        public long DocumentSize { get; set; }
    }
}
