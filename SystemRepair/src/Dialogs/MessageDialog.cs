using System.Windows;

namespace SystemRepair.Dialogs
{
    /// <summary>
    /// A plain message box, owned by the window given when there is one.
    /// </summary>
    public static class MessageDialog
    {
        public static MessageBoxResult ShowMessage(string text, string caption, TS.UI.Controls.MessageBoxButton button, MessageBoxImage image, Window owner)
        {
            var buttons = (System.Windows.MessageBoxButton)(int)button;
            return owner == null ? MessageBox.Show(text, caption, buttons, image) : MessageBox.Show(owner, text, caption, buttons, image);
        }
    }
}
