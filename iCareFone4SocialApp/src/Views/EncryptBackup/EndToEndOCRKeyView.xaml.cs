/*
 * Guides the user through three pages that end with the device's 64-digit end-to-end key on
 * screen, then captures the Android screen to the PC for OCR through _ocrVm. The page binds to the
 * OCR view model's data. When a process ends, the captured image path or the recognized key is
 * copied into the shared transfer view data; if that fails, a warning is shown. btnOCR has two
 * modes, held in its bool value. In "next" mode it advances a page and switches to "scan". In
 * "scan" mode it starts the screen capture if the device is connected.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TSCommon;
using System.IO;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.EncryptBackup
{
    /// <summary>
    /// EndToEndOCRKeyView.xaml 的交互逻辑
    /// </summary>
    public partial class EndToEndOCRKeyView : ViewsBase
    {
        #region ViewModel

        /// <summary>
        /// ViewModel
        /// </summary>
        private AppBaseViewModel<TransferViewData> _transferVM;

        /// <summary>
        /// Supplies the DataContext for this page, and OnViewProcessEnded reads its results back
        /// from it.
        /// </summary>
        private PaddleOCRSharpLibraryViewModel<TransferViewData> _ocrVm = new PaddleOCRSharpLibraryViewModel<TransferViewData>();

        #endregion ViewModel
        /// <summary>
        /// The transfer view model selects the device through DeviceID1 and receives the results,
        /// but bindings read from _ocrVm.ViewData, which is why AppName is set there.
        /// </summary>
        public EndToEndOCRKeyView(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            this._transferVM = viewModel;
            this.SetCurrentDeviceid(_transferVM.ViewData.DeviceID1);
            _ocrVm.ViewData.AppName = SocialAppsHelper.GetAppName();
            this.DataContext = this._ocrVm.ViewData;
        }
        /// <summary>
        /// Each load resets the page flow to page 1 and puts btnOCR back into "next" mode.
        /// </summary>
        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            CurPage = 1;
            btnOCR.SetBoolValue(true);
            btnOCR.Content = AppViewHelper.GetAppResourceStr("next");
        }
        /// <summary>
        /// After a language change, the button label is rebuilt from its mode: true shows "next"
        /// and false shows "scan".
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            LanguageFlag = AppViewHelper.LanguageService.GetCurrentLanguageFlag;
            btnOCR.Content = btnOCR.GetBoolValue() ? AppViewHelper.GetAppResourceStr("next") : AppViewHelper.GetAppResourceStr("scan");
        }
        #region DependencyProperty

        /// <summary>
        /// LanguageFlagProperty
        /// </summary>
        public static readonly DependencyProperty LanguageFlagProperty =
            DependencyProperty.Register("LanguageFlag", typeof(string),
            typeof(EndToEndOCRKeyView), new PropertyMetadata("en-US"));

        public static readonly DependencyProperty CurPageProperty =
            DependencyProperty.Register("CurPage", typeof(int),
            typeof(EndToEndOCRKeyView), new PropertyMetadata(1));

        #endregion DependencyProperty

        #region Properties
        /// <summary>
        /// LanguageFlag
        /// </summary>
        public string LanguageFlag
        {
            get { return (string)GetValue(LanguageFlagProperty); }
            set { SetValue(LanguageFlagProperty, value); }
        }

        public int CurPage
        {
            get { return (int)GetValue(CurPageProperty); }
            // Values outside 1 to 3 are dropped without error, so CurPage += 1 on page 3 or
            // CurPage -= 1 on page 1 leaves the page unchanged.
            set { if (1 <= value && value <= 3) { SetValue(CurPageProperty, value); } }
        }
        #endregion Properties

        #region Functions

        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            // Only the two OCR operation types are handled here; any other operation end is
            // ignored.
            switch (arg1)
            {
                case EnumOperateType_Transfer.WhatsAppEndToEndOCR:
                    // A success code is not enough on its own: the image file must also exist
                    // before its path is passed on. Otherwise the warning box appears, and
                    // pressing its single button reports a GA event.
                    if (arg2.Code == E_ErrorCode.Succeed_Code0 && File.Exists(_ocrVm.ViewData.AndroidWAEndToEndImagePath))
                    {
                        this._transferVM.ViewData.AndroidWAEndToEndImagePath = _ocrVm.ViewData.AndroidWAEndToEndImagePath;
                    }
                    else if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("failed_to_obtain_the_64_bit_key"), AppViewHelper.GetAppResourceStr("ok_button"),
                     "", "", "", "", "", null,
                     EnumMessageImage.warning) == EnumMessageButton.button1)
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104094);
                    }
                    break;
                case EnumOperateType_Transfer.WhatsAppEndToEndToken:
                    // The key must be non-empty as well as reported as successful. An empty result
                    // takes the same warning path as a failure.
                    if (arg2.Code == E_ErrorCode.Succeed_Code0 &&
                    !string.IsNullOrEmpty(_ocrVm.ViewData.AndroidWAEndToEnd64Key))
                    {
                        // The key is stored after passing through AppViewHelper.ReversalArab, not
                        // exactly as recognized.
                        this._transferVM.ViewData.AndroidWAEndToEnd64Key = AppViewHelper.ReversalArab(_ocrVm.ViewData.AndroidWAEndToEnd64Key);
                    }
                    else if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("failed_to_obtain_the_64_bit_key"), AppViewHelper.GetAppResourceStr("ok_button"),
                        "", "", "", "", "", null,
                        EnumMessageImage.warning) == EnumMessageButton.button1)
                    {
                        GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104094);
                    }
                    break;
            }
        }

        #endregion Functions
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Going back from the main window stops the OCR view model's work.
            _ocrVm.Stop();
        }
        #region Events
        /// <summary>
        /// Each page reports a different GA event: page 2 sends BP104090 tagged "L" and page 3
        /// sends BP104092. Page 1 returns before the decrement.
        /// </summary>
        private void BtnPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (CurPage == 2)
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104090, "L");
            }
            else if (CurPage == 3)
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104092);
            }
            else if (CurPage == 1)
            {
                return;
            }
            CurPage -= 1;
        }

        /// <summary>
        /// This mirrors the previous button: page 1 sends BP104088, page 2 sends BP104090 tagged
        /// "R", and page 3 returns without moving.
        /// </summary>
        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (CurPage == 1)
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104088);
            }
            else if (CurPage == 2)
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104090, "R");
            }
            else if (CurPage == 3)
            {
                return;
            }
            CurPage += 1;
        }

        private void BtnOCR_Click(object sender, RoutedEventArgs e)
        {
            // The "next" branch runs only once per load, because it flips the mode to false. Every
            // later click takes the scan branch until ViewsBase_Loaded resets the mode.
            if (btnOCR.GetBoolValue())
            {
                if (CurPage == 2)
                {
                    GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104091);
                }
                btnOCR.SetBoolValue(false);
                btnOCR.Content = AppViewHelper.GetAppResourceStr("scan");
                // The flip to "scan" happens before the page check, so even on page 3 the button
                // changes mode without moving.
                btnOCR.SetWaitTime(5);
                // For example, clicking on page 1 switches to "scan" and moves to page 2, while
                // clicking on page 2 first reports BP104091 and then moves to page 3.
                if (CurPage >= 3)
                {
                    return;
                }
                else
                {
                    CurPage += 1;
                }
            }
            else
            {
                GAHelper.ReportTransferGA(_transferVM.ViewData.TransferType, GAHelper.BP104093);
                // The connection is checked for CurrentDeviceID, but the serial number for the
                // capture comes from DeviceID1; both were set from the same value in the
                // constructor.
                if (AndroidDeviceViewHelper.CheckConnectMode(CurrentDeviceID, false))
                {
                    var sn = DeviceHelper.GetAndroidSerialNum(_transferVM.ViewData.DeviceID1);
                    _ocrVm.ScreencapToPCOCR(sn);
                }
            }
        }
		private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the product link for enabling end-to-end encryption.
            CBSHelper.JumpLink(ProductLinkType.WhatsApp_EnableEndToEnd);
        }
        #endregion Events
    }
}
