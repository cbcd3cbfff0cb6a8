using CommonRegister.Views.ParentWindows;
using CommonRegister.Views.ViewControls;
using System.Windows;

namespace CommonRegister.HelpersInternal
{
    /// <summary>
    /// Shows the library's views modally in a DialogBase window over the host's main window.
    /// </summary>
    static class DialogHelper
    {
        private static DialogBase singtonDialog;

        public static void ShowNoTransparencyDialog(BrowserViewBase view, int width, string title)
        {
            Show(new DialogBase(view) { Width = width, SizeToContent = SizeToContent.Height, Title = title });
        }

        public static void ShowDialog(ViewControlBase view, int width)
        {
            Show(new DialogBase(view) { Width = width, SizeToContent = SizeToContent.Height });
        }

        /// <summary>
        /// Only one such dialog is open at a time: an open one is closed first.
        /// </summary>
        public static void ShowSingtonDialog(ViewControlBase view, double height)
        {
            singtonDialog?.Close();
            var dialog = new DialogBase(view) { Height = height, SizeToContent = SizeToContent.Width };
            singtonDialog = dialog;
            Show(dialog);
            if (singtonDialog == dialog)
            {
                singtonDialog = null;
            }
        }

        private static void Show(DialogBase dialog)
        {
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible && owner != dialog)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            dialog.ShowDialog();
        }
    }
}
