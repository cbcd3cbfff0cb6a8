/*
 * A confirmation dialog that shows one of two explanatory panels, chosen by a flag, and reports
 * the user's choice through DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlWAMergeTransferTypeTips : ViewsBase
    {
        public CtlWAMergeTransferTypeTips(bool isWhatsApp = false)
        {
            InitializeComponent();
            // Exactly one panel is visible: true shows spWhatsApp, and the default false shows
            // spWhatsAppBusiness.
            spWhatsApp.Visibility       = isWhatsApp ? Visibility.Visible : Visibility.Collapsed;
            spWhatsAppBusiness.Visibility = !isWhatsApp ? Visibility.Visible : Visibility.Collapsed;
        }

        #region PublicProperty
        /// <summary>
        /// True for OK, false for Cancel, and null if the window closes without either button.
        /// </summary>
        public bool? DialogResult { get; private set; }
        #endregion

        private void Tb_Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            CloseParentWindow();
        }

        private void Tb_OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            CloseParentWindow();
        }
    }
}
