/*
 * Dialog content shown when a feature needs a purchase. The ShowImport value given at construction
 * decides which button is visible and what the buttons do. For the two transfer directions the
 * continue-trial button is shown, and for None the unlock button. The buy button reports an event
 * tagged by direction and opens the buy-now link.
 */
using System.Windows;
using System.Windows.Controls;
using CommonRegister.Helpers;
using TSCommon;
using iCareFone4SocialApp.Enums;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Properties;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltShowNotPurchasedView.xaml 的交互逻辑
    /// </summary>
    public partial class CltShowNotPurchasedView : ViewsBase
    {
        /// <summary>
        /// Starts true and becomes false only when the unlock handler runs for a transfer
        /// direction, letting the caller tell that choice apart from any other close.
        /// </summary>
        public bool IsMualClosed { get; private set; }= true;
        private ShowImport _ShowImport;
        public CltShowNotPurchasedView(ShowImport showImport)
        {
            InitializeComponent();
            _ShowImport = showImport;
            // Any other ShowImport value leaves both buttons with the visibility set in XAML.
            if (showImport == ShowImport.AtoiOS || showImport == ShowImport.IOStoA)
            {
                btncontinue_trial.Visibility = Visibility.Visible;
                btnUnLock.Visibility = Visibility.Collapsed;
            }
            else if (showImport == ShowImport.None)
            {
                btncontinue_trial.Visibility=Visibility.Collapsed;
                btnUnLock.Visibility = Visibility.Visible;
            }
        }

        private void BtnUnLock_Click(object sender, RoutedEventArgs e)
        {
            // The window closes before the registration dialog opens, and that dialog is owned by
            // the main window.
            CloseParentWindow();
            if (_ShowImport == ShowImport.None)
            {
                RegisterHelper.ShowReigster(AppViewHelper.GetLanguageInfo(), CONST.PRODUCTNAME,Application.Current.MainWindow);
            }
            if (_ShowImport == ShowImport.AtoiOS || _ShowImport == ShowImport.IOStoA)
            {
                IsMualClosed = false;
            }
        }

        private void BtnBuy_Click(object sender, RoutedEventArgs e)
        {
            if (_ShowImport == ShowImport.None)
            {
                GAHelper.ReportGAAsyn("Buy", "Buy_Click", "FullVersion");
            }
            else if (_ShowImport == ShowImport.AtoiOS)
            {
                GAHelper.ReportGAAsyn("Buy", "Buy_Click", "AtoiOS");
            }
            else if (_ShowImport == ShowImport.IOStoA)
            {
                GAHelper.ReportGAAsyn("Buy", "Buy_Click", "iOStoA");
            }
            CBSHelper.JumpLink(ProductLinkType.BuyNow);
        }
    }
}
