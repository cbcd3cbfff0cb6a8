// Stand-in for the maker's TS.Service.UtilFunc.UtilFunc (not published): opens a link in the
// default browser.
using System.Diagnostics;

namespace TS.Service.UtilFunc
{
    public static class UtilFunc
    {
        public static void OpenWebSite(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
