// Stand-in for the maker's TS.ControlLib.Helpers.WindowsHelper (not published): closes open windows of a
// type, or the open dialogs other than a given window.
using System.Linq;
using System.Windows;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;

namespace TS.ControlLib.Helpers
{
    public static class WindowsHelper
    {
        public static void CloseAllWindow<T>() where T : Window
        {
            DispatcherHelper.OnUIThread(() =>
            {
                foreach (var window in Application.Current.Windows.OfType<T>().ToList())
                {
                    window.Close();
                }
            });
        }

        public static void CloseDialogWindows(EnumCloseOthers closeOthers, Window keep)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                foreach (var window in Application.Current.Windows.OfType<TSWindow>().Where(w => w.IsDialog && w != keep).ToList())
                {
                    window.Close();
                }
            });
        }
    }
}
