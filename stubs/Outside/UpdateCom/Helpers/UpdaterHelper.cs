// Stand-in for the maker's UpdateCom.Helpers.UpdaterHelper (not published): the update checker. No
// network and no update: each check asked for (language, product id, automatic or from the menu) is
// kept in Checks; the font for its window is kept as set.
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace UpdateCom.Helpers
{
    public static class UpdaterHelper
    {
        public static List<string> Checks { get; } = new List<string>();

        public static FontFamily FontFamily { get; private set; }

        public static void CheckUpdateWithAutoCheck(CultureInfo language, int pid, Window owner)
        {
            Checks.Add("auto|" + language?.Name + "|" + pid);
        }

        public static void CheckUpdateWithMenu(CultureInfo language, int pid, Window owner)
        {
            Checks.Add("menu|" + language?.Name + "|" + pid);
        }

        public static void SetFontFamily(FontFamily fontFamily)
        {
            FontFamily = fontFamily;
        }
    }
}
