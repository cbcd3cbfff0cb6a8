/*
 * Wraps any view in a fixed-size window. A DockPanel docks the close button at the top, and the
 * view, added last, fills the remaining space. The button closes the window. ShowCloseWindow
 * collapses it so the view takes its place. The window uses ResourceDictionaryHelper's font when
 * one is set.
 */
using CommonRegister.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace CommonRegister.Views.ParentWindows
{
    /// <summary>
    /// The window a view of this library is shown in: the view under an optional close button.
    /// </summary>
    public class DialogBase : Window
    {
        private readonly Button btnClose = new Button { Content = "X", HorizontalAlignment = HorizontalAlignment.Right, Padding = new Thickness(8, 2, 8, 2) };

        public DialogBase(UIElement view)
        {
            var panel = new DockPanel();
            DockPanel.SetDock(btnClose, Dock.Top);
            btnClose.Click += (s, e) => Close();
            panel.Children.Add(btnClose);
            panel.Children.Add(view);
            Content = panel;
            ResizeMode = ResizeMode.NoResize;
            // With no font set, the window keeps its inherited font.
            if (ResourceDictionaryHelper.FontFamily != null)
            {
                FontFamily = ResourceDictionaryHelper.FontFamily;
            }
        }

        public bool ShowCloseWindow
        {
            get { return btnClose.Visibility == Visibility.Visible; }
            // Collapsed rather than Hidden, so no empty strip is left above the view.
            set { btnClose.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}
