// Stand-in for the maker's UpdateCom.Helpers.UpdaterHelper (not published): the update checker. No
// network and no update: a check finds nothing and shows no window.
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace UpdateCom.Helpers
{
    public static class UpdaterHelper
    {
        public static void CheckUpdateWithAutoCheck(CultureInfo language, int pid, Window owner)
        {
        }

        public static void CheckUpdateWithMenu(CultureInfo language, int pid, Window owner)
        {
        }

        public static void SetFontFamily(FontFamily fontFamily)
        {
        }
    }
}
