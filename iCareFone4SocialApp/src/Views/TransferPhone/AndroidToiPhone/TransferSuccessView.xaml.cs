/*
 * Shows the end screen of a transfer. On load it reports a success event that matches the transfer
 * type in the static S_TransferType, and any other type reports nothing. Both the main window's
 * back button and the home button lead to the transfer home page. Another button reports a click
 * event and opens the link configured under the given key. The home address is read again each
 * time the UI updates.
 */
using System.Windows;
using System.Windows.Input;
using ICareFone.ViewModel.Helpers;
using DataEnums = ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Views.Menu;
using iCareFone4SocialApp.Views.TransferPhone.Home;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.iCloud;
using TS.MvvmLight.Common.Controls;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Dialogs.PhoneTransfer;
using TS.ControlLib.Enums;

namespace iCareFone4SocialApp.Views.TransferPhone.AndroidToiPhone
{
    /// <summary>
    /// 转入成功
    /// </summary>
    public partial class TransferSuccessView : ViewsBase
    {
        /// <summary>
        /// Public field set from the common helper on every OnViewUpdateUI; nothing else in this
        /// class reads it.
        /// </summary>
        public string GetHomeAddress;
        /// <summary>
        /// Passed in by the transfer view and stored by the constructor.
        /// </summary>
        ViewDataModels.TransferViewData _viewData;

        public TransferSuccessView(ViewDataModels.TransferViewData viewData)
        {
            InitializeComponent();
            this._viewData = viewData;
            btnJumpiCarefone.SetBoolValue(false);
        }

        /// <summary>
        /// 主窗口回退按钮操作
        /// </summary>
        /// <param name="obj"></param>
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            MainWindow.ChangeView(new PhoneToPhoneHomePageView(), false);
        }


        protected override void OnViewUpdateUI()
        {
           GetHomeAddress= TSCommon.CommonHelperRef.Instance().GetHomeAddressForAboutShow();
        }

        #region Button Click
        private void BtnBacktoHome_Click(object sender, RoutedEventArgs e)
        {
            // null is passed because the override does not read its argument.
            OnClickMainWindowGoBackButton(null);
        }

        private void BtnJumpiCarefone_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportGAAsyn("Flow", "Flow_iCareFoneClick", "");
            // Opens the link that CBSHelper has configured under this key.
            CBSHelper.JumpUserDefineLink("iCareFoneProductHome");
        }
        #endregion

        protected override void OnViewLoad()
        {
            if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSTransfer_Success", "");
            }
            else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoATransfer_Success", "");
            }
        }
    }
}
