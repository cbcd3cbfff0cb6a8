// Stand-in for the maker's TS.Common.Helper.WebSiteHelper (not published): opens an address in the
// default browser.
using System.Diagnostics;

namespace TS.Common.Helper
{
    public static class WebSiteHelper
    {
        public static void OpenWebSite(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }
    }
}
