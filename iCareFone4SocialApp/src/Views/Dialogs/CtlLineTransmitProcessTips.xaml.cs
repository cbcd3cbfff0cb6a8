/*
 * A tip dialog whose only action sets DialogResult to true and closes the hosting window;
 * DialogResult stays null if the window is closed any other way.
 */
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlLineTransmitProcessTips : AndroidViewBase
    {
        public CtlLineTransmitProcessTips()
        {
            InitializeComponent();
        }


        #region PublicProperty
        public bool? DialogResult { get; private set; }
        #endregion


        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            CloseParentWindow();
        }
    }
}
