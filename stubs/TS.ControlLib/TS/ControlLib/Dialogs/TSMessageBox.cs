// Stand-in for the maker's TS.ControlLib.Dialogs.TSMessageBox (not published): a modal message window with
// a text, an optional detail, link and content, and one or two buttons; returns the button clicked
// (None when closed otherwise).
using System;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;

namespace TS.ControlLib.Dialogs
{
    public class TSMessageBox : TSWindow
    {
        private EnumMessageButton _clicked = EnumMessageButton.None;

        public static EnumMessageButton ShowOneButtonMessageBox(string message, string buttonContent, string title = "", string detailDescription = "",
            string hyperlinkTip = "", string hyperlinkRichText = "", string hyperlinkAddress = "", Action actlinkClick = null, EnumMessageImage image = EnumMessageImage.PlainText)
        {
            return ShowMessageBox(message, null, EnumMessageButton.OK, image, title, detailDescription, hyperlinkTip, hyperlinkRichText, hyperlinkAddress, actlinkClick, buttonContent);
        }

        public static EnumMessageButton ShowTwoButtonMessageBox(string message, string btnOKContent, string btnCancelContent, EnumMessageImage image = EnumMessageImage.PlainText,
            string title = "", string detailDescription = "", string hyperlinkTip = "", string hyperlinkRichText = "", string hyperlinkAddress = "", Action actlinkClick = null)
        {
            return ShowMessageBox(message, null, EnumMessageButton.OK | EnumMessageButton.Cancel, image, title, detailDescription, hyperlinkTip, hyperlinkRichText,
                hyperlinkAddress, actlinkClick, btnOKContent, null, btnCancelContent);
        }

        public static EnumMessageButton ShowContentMessageBox(string message, Window owner, object detailContent, string title, EnumMessageButton buttons,
            string buttonContent1, EnumMessageImage image)
        {
            return ShowMessageBox(message, owner, buttons, image, title, null, null, null, null, null, buttonContent1, null, null, detailContent);
        }

        public static EnumMessageButton ShowMessageBox(string message, Window owner, EnumMessageButton buttons, EnumMessageImage image,
            string title = "", string detailDescription = "", string hyperlinkTip = "", string hyperlinkRichText = "", string hyperlinkAddress = "",
            Action actlinkClick = null, string buttonContent1 = "Yes", string buttonContent2 = "No", string buttonContent3 = "Cancel", object detailContent = null)
        {
            var result = EnumMessageButton.None;
            DispatcherHelper.OnUIThread(() =>
            {
                var box = new TSMessageBox
                {
                    Title = title ?? string.Empty,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    MaxWidth = 600,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ShowInTaskbar = false,
                };
                var mainWindow = Application.Current.MainWindow;
                box.Owner = owner ?? (mainWindow != null && mainWindow.IsLoaded ? mainWindow : null);

                var panel = new StackPanel { Margin = new Thickness(20) };
                panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
                if (!string.IsNullOrEmpty(detailDescription))
                {
                    panel.Children.Add(new TextBlock { Text = detailDescription, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 10, 0, 0) });
                }
                if (detailContent != null)
                {
                    panel.Children.Add(new ContentControl { Content = detailContent, Margin = new Thickness(0, 10, 0, 0) });
                }
                if (!string.IsNullOrEmpty(hyperlinkTip) || !string.IsNullOrEmpty(hyperlinkRichText))
                {
                    var link = new Button { Content = string.IsNullOrEmpty(hyperlinkRichText) ? hyperlinkTip : hyperlinkRichText, HorizontalAlignment = HorizontalAlignment.Left, Margin = new Thickness(0, 10, 0, 0) };
                    link.Click += (s, e) =>
                    {
                        if (actlinkClick != null)
                        {
                            actlinkClick();
                        }
                        else if (!string.IsNullOrEmpty(hyperlinkAddress))
                        {
                            WebSiteHelper.OpenWebSite(hyperlinkAddress);
                        }
                    };
                    panel.Children.Add(link);
                }
                var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 20, 0, 0) };
                if ((buttons & EnumMessageButton.OK) == EnumMessageButton.OK)
                {
                    buttonPanel.Children.Add(box.NewButton(buttonContent1, EnumMessageButton.OK));
                }
                if ((buttons & EnumMessageButton.Cancel) == EnumMessageButton.Cancel)
                {
                    buttonPanel.Children.Add(box.NewButton(buttonContent3, EnumMessageButton.Cancel));
                }
                panel.Children.Add(buttonPanel);
                box.Content = panel;
                box.ShowDialog();
                result = box._clicked;
            });
            return result;
        }

        private Button NewButton(string content, EnumMessageButton value)
        {
            var button = new Button { Content = content, MinWidth = 80, Margin = new Thickness(10, 0, 0, 0) };
            button.Click += (s, e) =>
            {
                _clicked = value;
                Close();
            };
            return button;
        }
    }
}
