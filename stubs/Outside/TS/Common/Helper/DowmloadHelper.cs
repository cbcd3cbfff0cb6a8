// Stand-in for the maker's TS.Common.Helper.DowmloadHelper (not published): the download helper;
// only the folder it keeps its temporary files in is called.
namespace TS.Common.Helper
{
    public static class DowmloadHelper
    {
        public static string TempPath { get; private set; }

        public static void SetTempPath(string path)
        {
            TempPath = path;
        }
    }
}
