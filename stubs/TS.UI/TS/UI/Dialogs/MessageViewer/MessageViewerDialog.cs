// Stand-in for the maker's TS.UI.Dialogs.MessageViewer.MessageViewerDialog (not published): a
// modal message with one or two buttons captioned by the caller; it answers the button pressed.
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;

namespace TS.UI.Dialogs.MessageViewer
{
    /// <summary>
    /// Builds a modal window with the message and one button, or two unless the button kind is OK;
    /// YesNo answers Yes or No, the others OK or Cancel. A null button text shows the result's
    /// name, the image argument is ignored, and closing without a button answers None.
    /// </summary>
    public class MessageViewerDialog : ModernWindow
    {
        private readonly StackPanel _Buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };

        private MessageViewerDialog(Window owner, string caption, string message, MessageViewerImage image, MessageViewerButton button, string button1, string button2)
        {
            Title = caption;
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            bool yesNo = button == MessageViewerButton.YesNo;
            AddButton(button1, yesNo ? MessageViewerResult.Yes : MessageViewerResult.OK);
            if (button != MessageViewerButton.OK)
            {
                AddButton(button2, yesNo ? MessageViewerResult.No : MessageViewerResult.Cancel);
            }
            var panel = new StackPanel { Margin = new Thickness(20), MaxWidth = 480 };
            panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 16) });
            panel.Children.Add(_Buttons);
            Content = panel;
        }

        private MessageViewerResult Result { get; set; }

        public static MessageViewerResult Show(Window owner, string caption, string message, MessageViewerImage image, MessageViewerButton button, string button1, string button2 = null)
        {
            MessageViewerDialog dialog;
            return Show(owner, caption, message, image, button, button1, button2, out dialog);
        }

        public static MessageViewerResult Show(string caption, string message, MessageViewerImage image, MessageViewerButton button, string button1, string button2)
        {
            return Show(null, caption, message, image, button, button1, button2);
        }

        /// <summary>
        /// The dialog is handed out before it opens, so the caller can close it while it shows.
        /// </summary>
        public static MessageViewerResult Show(Window owner, string caption, string message, MessageViewerImage image, MessageViewerButton button, string button1, string button2, out MessageViewerDialog dialog)
        {
            dialog = new MessageViewerDialog(owner, caption, message, image, button, button1, button2);
            var shown = dialog;
            shown.ShowDialog();
            return shown.Result;
        }

        private void AddButton(string text, MessageViewerResult result)
        {
            var button = new Button { Content = text ?? result.ToString(), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0) };
            button.Click += (s, e) =>
            {
                Result = result;
                Close();
            };
            _Buttons.Children.Add(button);
        }
    }
}
