// Stand-in for the maker's TS.Common.Helper.DowmloadHelper (not published): the download helper;
// only the setting of the folder it keeps its temporary files in is called; nothing downloads here.
namespace TS.Common.Helper
{
    public static class DowmloadHelper
    {
        public static void SetTempPath(string path)
        {
        }
    }
}
