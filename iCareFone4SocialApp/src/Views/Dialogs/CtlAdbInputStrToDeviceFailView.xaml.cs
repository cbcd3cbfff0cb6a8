/*
 * Code-behind for a failure dialog: its only logic is a button handler that closes the window
 * hosting this view.
 */
using TS.ControlLib.Helpers;
using System.Windows;
using System.Windows.Interop;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CtlAdbInputStrToDeviceFailView.xaml
    /// </summary>
    public partial class CtlAdbInputStrToDeviceFailView : ViewsBase
    {
        public CtlAdbInputStrToDeviceFailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the hosting window without recording any result.
        /// </summary>
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();
        }
    }
}
