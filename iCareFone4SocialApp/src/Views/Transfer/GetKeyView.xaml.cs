/*
 * Runs the verification page that must pass before a backup can be decrypted and converted. The
 * user proves the account in one of two ways. One is a phone number plus country code, which leads
 * to an SMS, voice or old-code request, an optional graphic captcha, and then a 6-digit code. The
 * other is a 64-character key, typed by hand or read by OCR from a device screenshot. Requests go
 * to the view model inside CheckDeviceRunViewModel, and results come back through OnViewShowResult
 * and OnViewProcessEnded, which branch on _currentOperate. A successful result reaches
 * CryptAndRestroe, which starts data conversion. Under lock(ViewData) the report helpers share
 * three pieces of state: PendingVerifyTypes, IsVerifyPending and DecryptVerifyType.
 * ReportVerifyStarted must run before a failure can be reported, and BeginVerifyStep must run
 * before ReportVerifyStepResult forwards anything.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Assets.Cnotrol;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TS.Common;
using TS.Common.Helper;
using TS.ControlLib;
using TS.ControlLib.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.File;
using TS.Foundation.Enums;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// GetKeyView.xaml 的交互逻辑
    /// </summary>
    public partial class GetKeyView : ViewsBase
    {
        /// <summary>
        /// Numeric result codes. Only ERR_CRYPT12_ORDER_NOTEXIST (9) and ERR_CRYPT12_ORDER_LIMIT
        /// (10) are compared against iresult in OnViewShowResult, where they turn the failure label
        /// into "NotBuy" and "Limit".
        /// </summary>
        const int ERR_CRYPT12_NONE = 0;
        const int ERR_CRYPT12_NETWORK = 1;
        const int ERR_CRYPT12_INIT = 2;
        const int ERR_CRYPT12_HANDSHAKE_INIT = 3;
        const int ERR_CRYPT12_CONNECT_WHATSAPP = 4;
        const int ERR_CRYPT12_HANDSHAKE_START = 5;
        const int ERR_CRYPT12_HANDSHAKE_SECOND_RECV = 6;
        const int ERR_CRYPT12_DECRYPT_KEY_ERROR = 7;
        const int ERR_CRYPT12_WRITE_KEYFILE = 8;
        const int ERR_CRYPT12_ORDER_NOTEXIST = 9;
        const int ERR_CRYPT12_ORDER_LIMIT = 10;
        /// <summary>
        /// Country chosen on the phone-number tab, written only through SetSelectedCountry. Null
        /// means no valid country, which makes Button_Click fail with E100003 and changes the phone
        /// hint in OnViewUpdateUI.
        /// </summary>
        private CountryCode _selectedCountry = null;
        /// <summary>
        /// Country chosen for the phone entry on the key tab, used by BtnNext_Click. It is kept
        /// apart from _selectedCountry so each tab keeps its own selection.
        /// </summary>
        private CountryCode _selectedEndToEndCountry = null;

        /// <summary>
        /// View model behind the page. Besides supplying ViewData it is cast to
        /// IMergeDatabaseViewModel, INeedConvertViewModel, ProcessViewModelBase and
        /// AppBaseViewModel wherever merge matching, conversion, step reporting or backup refresh
        /// is needed.
        /// </summary>
        private IWhatsappKeyViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> _viewModel = null;
        /// <summary>
        /// Stream holding the decoded captcha image. It is kept as a field because the BitmapImage
        /// built from it reads StreamSource, and InitMS or the finalizer closes the previous one.
        /// </summary>
        private MemoryStream ms;
        /// <summary>
        /// Number of OCR failures that only showed a toast. OCR64keyError switches to the
        /// manual-or-backup-again dialog once this reaches 2, and the count is reset on Loaded and
        /// when the user declines the screenshot decrypt dialog.
        /// </summary>
        private int ocrFailNum = 0;

        /// <summary>
        /// 在OCR抓取端到端密钥前是否需要先进行重新备份，以保证备份的文件可以解密
        /// 重新备份完成此变量恢复false
        /// </summary>
        private bool _checkBackupBeforeOCR = false;

        /// <summary>
        /// Lifetime of the optional backup refresh that can run before OCR starts.
        /// It is cancelled as soon as the verification view leaves.
        /// </summary>
        private CancellationTokenSource _backupRefreshCancellation = null;

        /// <summary>
        /// 智能按钮OCR一直无法识别，让用户重新备份
        /// 进行Retry前先进行备份
        /// </summary>
        public Action ActionOCRBackupAgaine = null;

        /// <summary>
        /// True while SetSelectedCountry writes the country-code box. TxtCountryCode_TextChanged
        /// returns at once in that state, so a programmatic write does not repeat the lookup or
        /// reopen the popup.
        /// </summary>
        private bool isSettingCode = false;
        /// <summary>
        /// Set by CheckGraphicCode when the last process result asked for a captcha. While true,
        /// GetGraphicValidation results show the captcha panel, and OnViewProcessEnded skips
        /// UpdateButtonTime.
        /// </summary>
        private bool IsGraphicsValidation = false;
        /// <summary>
        /// Resource key of the verify button caption. It becomes "try_again_button" after a failed
        /// request and returns to "verify_button" in ShowOrHiddenVerifyCode.
        /// </summary>
        private string _btnVertifyKey = "verify_button";
        /// <summary>
        /// Resource key of the busy text attached to the verify button. It is switched between
        /// "Verifying_button" and "verify_button" depending on which request started.
        /// </summary>
        private string _btnVertifingKey = "Verifying_button";
        /// <summary>
        /// OCR view model for the 64-character key. Its ViewData is the DataContext of gd_Auto, and
        /// OnViewShowResult recognises its results because arg2.Obj is this object rather than the
        /// main view data.
        /// </summary>
        private PaddleOCRSharpLibraryViewModel<TransferViewData> _ocrVm = new PaddleOCRSharpLibraryViewModel<TransferViewData>();
        /// <summary>
        /// Placeholder image shown when no captcha image was received or it could not be decoded,
        /// and while a new captcha is being requested.
        /// </summary>
        private BitmapImage bi_graphicCodeFailed = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/graphic_error.png", UriKind.RelativeOrAbsolute));

        /// <summary>
        /// Releases the last captcha stream if the view is collected before InitMS replaced it.
        /// </summary>
        ~GetKeyView()
        {
            if (ms != null)
            {
                ms.Close();
                ms.Dispose();
            }
        }
        /// <summary>
        /// The whole view binds to the main view model's data, while the OCR panel binds to the
        /// separate OCR view data, so progress from either side updates only its own controls.
        /// </summary>
        public GetKeyView(IWhatsappKeyViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> viewMode)
        {
            InitializeComponent();
            this._viewModel = viewMode;
            //注册到ControlBase中的DataContext
            this.DataContext = this.ViewData;
            gd_Auto.DataContext = _ocrVm.ViewData;
        }

        ///<summary>
        ///WhatsApp App ViewModel
        /// </summary>
        public TransferViewData ViewData => _viewModel.ViewData;

        /// <summary>
        /// Opens a verification step. ReportVerifyStepResult does nothing until this flag is set,
        /// so each opened step forwards at most one result. It takes the same ViewData lock as the
        /// other report helpers.
        /// </summary>
        private void BeginVerifyStep()
        {
            lock (ViewData)
            {
                ViewData.IsVerifyPending = true;
            }
        }

        /// <summary>
        /// Sends one Start event per verify type. It returns without sending when the type is
        /// already pending, when the current function is neither Backup nor Transfer, or when no
        /// core function name exists. Adding the type to PendingVerifyTypes is what later lets
        /// ReportVerifyResultFailure send the matching Cancel.
        /// </summary>
        private void ReportVerifyStarted(string verifyType)
        {
            lock (ViewData)
            {
                FunctionTypes funType = SocialAppsHelper.CurrentFunType;
                if (ViewData.PendingVerifyTypes.Contains(verifyType)
                    || (funType != FunctionTypes.Backup && funType != FunctionTypes.Transfer))
                {
                    return;
                }

                EnumCoreFuncNameType coreFunc = SocialAppsHelper.GetAppCoreFuncName();
                if (coreFunc == EnumCoreFuncNameType.None)
                {
                    return;
                }

                var customParams = new Dictionary<string, string>()
                {
                    {"Label1", verifyType},
                    {"Label2", funType == FunctionTypes.Transfer ? "Transfer" : "Backup"}
                };
                GAHelper.CoreFuncReportAsyn(EnumCategoryType.CoreFunction, coreFunc, EnumActionType.Start, customParams);
                ViewData.PendingVerifyTypes.Add(verifyType);
            }
        }

        /// <summary>
        /// Sends a Cancel event for a type that is pending and removes it from the pending set. It
        /// does nothing for a type that never started or for a success code, so callers may close
        /// "SMS" and "Key64" freely.
        /// </summary>
        private void ReportVerifyResultFailure(int? code, string verifyType = "SMS")
        {
            lock (ViewData)
            {
                if (!ViewData.PendingVerifyTypes.Contains(verifyType) || code == (int)EnumOperateOrderType.Success)
                {
                    return;
                }

                FunctionTypes funType = SocialAppsHelper.CurrentFunType;
                EnumCoreFuncNameType coreFunc = SocialAppsHelper.GetAppCoreFuncName();
                if (coreFunc == EnumCoreFuncNameType.None)
                {
                    return;
                }

                if (funType != FunctionTypes.Backup && funType != FunctionTypes.Transfer)
                {
                    return;
                }

                // E00019 is reported as a stop and every other code as a failure. For example,
                // E00019 gives "Stop_Null", code 7 gives "Fail_7", and a null code gives
                // "Fail_Null".
                string caseStr = code == (int)EnumErrorType.E00019 ? "Stop" : "Fail";
                string labelStr = code.HasValue && code != (int)EnumErrorType.E00019 ? code.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "Null";
                var customParams = new Dictionary<string, string>()
                {
                    {"Label1", verifyType},
                    {"Label2", funType == FunctionTypes.Transfer ? "Transfer" : "Backup"},
                    {"Label3", (caseStr + "_" + labelStr)}
                };
                GAHelper.CoreFuncReportAsyn(EnumCategoryType.CoreFunction, coreFunc, EnumActionType.Cancel, customParams);
                // Removing the type makes a second call for the same type a no-op until
                // ReportVerifyStarted adds it again.
                ViewData.PendingVerifyTypes.Remove(verifyType);
            }
        }

        /// <summary>
        /// Closes the report of the other verification type before decrypting
        /// and remembers which verification type leads to the decrypt.
        /// </summary>
        private void PrepareVerifyResultForDecrypt(string verifyType)
        {
            // Before decrypting, closes the other verify type as a stop ("Key64" closes "SMS" and
            // the reverse) and records which type led to the decrypt. The nested lock in
            // ReportVerifyResultFailure is taken on the same thread, which C# lock allows.
            lock (ViewData)
            {
                string oppositeType = verifyType == "Key64" ? "SMS" : "Key64";
                ReportVerifyResultFailure((int)EnumErrorType.E00019, oppositeType);
                ViewData.DecryptVerifyType = verifyType;
            }
        }

        /// <summary>
        /// Uses up the IsVerifyPending flag and forwards ri to OnStepCompleted("Verify") when the
        /// view model is a ProcessViewModelBase. The flag is cleared first, so later results for
        /// the same step are ignored.
        /// </summary>
        private void ReportVerifyStepResult(RunInfo ri)
        {
            lock (ViewData)
            {
                if (!ViewData.IsVerifyPending)
                {
                    return;
                }

                ViewData.IsVerifyPending = false;
                if (_viewModel is ProcessViewModelBase<TransferViewData> processViewModel)
                {
                    processViewModel.OnStepCompleted("Verify", ri);
                }
            }
        }

        /// <summary>
        /// Leaves verification to run a new backup. It closes the step and both verify types as
        /// E00019 and clears DecryptVerifyType before invoking ActionOCRBackupAgaine. It does
        /// nothing at all when no action is assigned.
        /// </summary>
        private void RestartBackupFromVerification()
        {
            // Copied into a local so that the null check and the call use the same delegate.
            Action restartAction = ActionOCRBackupAgaine;
            if (restartAction == null)
            {
                return;
            }

            // This path deliberately leaves verification.
            ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
            ReportVerifyResultFailure((int)EnumErrorType.E00019);
            ReportVerifyResultFailure((int)EnumErrorType.E00019, "Key64");
            lock (ViewData)
            {
                ViewData.DecryptVerifyType = null;
            }

            restartAction();
        }

        /// <summary>
        /// On load it clears the refresh-before-OCR flag, fills both country lists, preselects a
        /// country from the current region, sets the tabs and focus, and resets the OCR failure
        /// count.
        /// </summary>
        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            _checkBackupBeforeOCR = false;
            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104015);
            // Both country lists start on one shared ListCollectionView.
            // TSTextBox_Search_TextChanged later replaces each list's ItemsSource on its own.
            ListCollectionView lcv = new ListCollectionView(CountryCode.AllCountryCodes);
            lb.ItemsSource = lcv;
            lb_EndToEnd.ItemsSource = lcv;

            var ccList = new List<string>();
            foreach (CountryCode cc in CountryCode.AllCountryCodes)
            {
                if (!ccList.Contains(cc.Code))
                {
                    ccList.Add(cc.Code);
                }
            }


            // A country matches when its Name equals the upper-cased region name, or when its
            // English or local name equals any of the region's English, native or display names,
            // ignoring case. The first match wins. Both tabs use the same predicate, so they start
            // on the same country.
            RegionInfo ri = RegionInfo.CurrentRegion;
            if (ri != null)
            {
                string name = ri.Name;
                string nativename = ri.NativeName;
                string englishName = ri.EnglishName;
                string displayName = ri.DisplayName;
                LogHelper.WriteLog("CurrentRegion:name=" + name + ",nativename=" + nativename + ",englishName=" + englishName + ",displayName=" + displayName);
                _selectedCountry = CountryCode.AllCountryCodes.FirstOrDefault(x =>
                    x.Name == name.ToUpper()
                 || x.EnglishName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase)
                 || x.EnglishName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase)
                 || x.EnglishName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase)
                 || x.LocalName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase)
                 || x.LocalName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase)
                 || x.LocalName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase));

                _selectedEndToEndCountry = CountryCode.AllCountryCodes.FirstOrDefault(x =>
                   x.Name == name.ToUpper()
                || x.EnglishName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase)
                || x.EnglishName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase)
                || x.EnglishName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase)
                || x.LocalName.Equals(displayName, StringComparison.CurrentCultureIgnoreCase)
                || x.LocalName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase)
                || x.LocalName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase));




            }


            // isInvalid is left false, so when the region matched no country the boxes are emptied
            // instead of showing error text.
            SetSelectedCountry(_selectedCountry);
            SetSelectedCountry(_selectedEndToEndCountry, false, true);


            // Focus goes to the phone number when a country was found and to the country box
            // otherwise, each with a 1500 delay passed to SetFocus.
            if (_selectedCountry != null)
            {
                AppViewHelper.SetFocus(txtPhoneNum, 1500);
            }
            else
            {
                AppViewHelper.SetFocus(txtCountry, 1500);
            }

            ShowKeyEntryTabs();
            ocrFailNum = 0;
        }

        /// <summary>
        /// Chooses the visible tabs and entry mode. The key tab appears only for crypt15 backups
        /// and is selected whenever it appears. The phone tab appears only for IsGBWhatsApp. The
        /// manual-key panel versus the auto OCR button then depends on the backup source and the
        /// process bitness.
        /// </summary>
        public void ShowKeyEntryTabs()
        {
            this.keyDescript.Visibility = string.IsNullOrWhiteSpace(ViewData.KeyDescriptString) ? Visibility.Collapsed : Visibility.Visible;
            tabItemKey.Visibility = ViewData.IsBackupCrypt15 ? Visibility.Visible : Visibility.Collapsed;

            if (SocialAppsHelper.IsGBWhatsApp)
            {
                tabItemPhoneNum.Visibility = Visibility.Visible;
                // For IsGBWhatsApp the phone tab is selected only when the backup is not crypt15;
                // otherwise the key tab below takes the selection.
                tabItemPhoneNum.IsSelected = !ViewData.IsBackupCrypt15 ? true : false;
            }
            else
            {
                tabItemPhoneNum.Visibility = Visibility.Collapsed;
                tabItemPhoneNum.IsSelected = false;
            }

            tabItemKey.IsSelected = ViewData.IsBackupCrypt15 ? true : false;
            ((BackupViewData)ViewData).AppName = SocialAppsHelper.GetAppName();
            // Merge transfers in either direction hide the end-to-end section, and in the else
            // branch below they show the extra phone-number panel for the key tab.
            spEndtoEndEncryption.Visibility = ((ViewData.TransferType == "WAMergeTransfer_AtoiOS") || (ViewData.TransferType == "WAMergeTransfer_iOStoA")) ? Visibility.Collapsed : Visibility.Visible;
            // Manual key entry is forced for IsGBWhatsApp, the "WA_iCloudBackup" type and
            // IsBackupingGoogle, and the auto button and the end-to-end phone panel are hidden for
            // them.
            if (SocialAppsHelper.IsGBWhatsApp || ViewData.TransferType == "WA_iCloudBackup" || SocialAppsHelper.IsBackupingGoogle)
            {
                bd_Manual.Visibility = Visibility.Visible;
                btnAuto.Visibility = Visibility.Collapsed;
                sp_EndToEndPhoneNum.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (((ViewData.TransferType == "WAMergeTransfer_AtoiOS") || (ViewData.TransferType == "WAMergeTransfer_iOStoA")))
                {
                    sp_EndToEndPhoneNum.Visibility = Visibility.Visible;
                    // A 64-bit process gets the auto OCR button with the manual panel hidden. A
                    // 32-bit process gets only manual entry.
                    bd_Manual.Visibility = Environment.Is64BitProcess ? Visibility.Collapsed : Visibility.Visible;
                    btnAuto.Visibility = Environment.Is64BitProcess ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    sp_EndToEndPhoneNum.Visibility = Visibility.Collapsed;
                    bd_Manual.Visibility = Environment.Is64BitProcess ? Visibility.Collapsed : Visibility.Visible;
                    btnAuto.Visibility = Environment.Is64BitProcess ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            // For crypt15 backups, reports which of the two entry modes was shown.
            if (ViewData.IsBackupCrypt15)
            {
                if (bd_Manual.Visibility == Visibility.Visible)
                {
                    GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104106);
                }
                else
                {
                    GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104105);
                }
            }

        }

        /// <summary>
        ///  UI 绑定显示多语言
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            // Re-applies the localized texts. OnViewShowResult also calls this after any non-None
            // result, which re-runs SetSelectedCountry with isInvalid true so a missing country
            // now shows error text.
            btnVertify.Content = AppViewHelper.GetAppResourceStr(this._btnVertifyKey);
            unReceivedTxt.Text = AppViewHelper.GetAppResourceStr("not_received_verification_code") + AppViewHelper.GetSpaceString();
            lableOrTxt.Text = AppViewHelper.GetAppResourceStr("label_or") + AppViewHelper.GetSpaceString();
            AttachedHelper.SetText(btnVertify, AppViewHelper.GetAppResourceStr(_btnVertifingKey));
            // When the last two digits of the account number are known, both phone boxes show them
            // as a hint.
            if (!string.IsNullOrEmpty(ViewData.LastTwoDigits))
            {
                AttachedHelper.SetText(txtPhoneNum, string.Format(AppViewHelper.GetAppResourceStr("last_two_digits"), ViewData.LastTwoDigits));
                AttachedHelper.SetText(txt_EndToEndPhoneNum, string.Format(AppViewHelper.GetAppResourceStr("last_two_digits"), ViewData.LastTwoDigits));
            }

            // With isInvalid true, a null selection turns the country box into orange error text
            // instead of leaving it empty.
            SetSelectedCountry(_selectedCountry, true);
            SetSelectedCountry(_selectedEndToEndCountry, true, true);


            //两步验证相关
            string closeTxt = AppViewHelper.GetAppResourceStr("close_two_vertify_retry");
            string helpTxt = AppViewHelper.GetAppResourceStr("how_two_close_two_vertify");
            // The button shows the retry text and the help text together, and its Tag carries the
            // help part on its own.
            btnTwoVertify.Content = closeTxt + AppViewHelper.GetSpaceString() + helpTxt;
            btnTwoVertify.Tag = helpTxt;

            if (_selectedCountry != null)
            {
                // The invalid-number hint names the selected country when there is one, and
                // otherwise asks for both country code and number.
                phoneNum.BBCode = String.Format(AppViewHelper.GetAppResourceStr("phone_number_not_legal"), _selectedCountry.LocalName);
            }
            else
            {
                phoneNum.BBCode = String.Format(AppViewHelper.GetAppResourceStr("Please_enter_country_code_and_phone_number"));
            }



            UpdateVerificationTitle();
            // The key description is set only for crypt15 backups. ShowKeyEntryTabs collapses
            // keyDescript when this string is blank.
            ViewData.KeyDescriptString = this.ViewData.IsBackupCrypt15 ? String.Format(AppViewHelper.GetAppResourceStr("64_bit_key_authentication_is_more_secure_and_fast_with_95_of_users_choosing_this_method")) : "";

            // The old-code request button is hidden for merge transfers and otherwise shown only
            // when SocialAppsHelper.IsWhatsApp is true.
            if (ViewData.TransferType == "WAMergeTransfer_AtoiOS" || ViewData.TransferType == "WAMergeTransfer_iOStoA")
            {
                tbWaOldCode.Visibility = Visibility.Collapsed;
            }
            else
            {
                tbWaOldCode.Visibility = SocialAppsHelper.IsWhatsApp ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Crypt15 backups ask the user to pick a method. For the IsWhatsApp or IsWhatsAppBusiness
        /// variants on "WATransfer_AtoiOS", "WAMergeTransfer_AtoiOS" or "WABackupAndroid", the
        /// account-verification title is used even for crypt15.
        /// </summary>
        private void UpdateVerificationTitle()
        {
            string titleKey = this.ViewData.IsBackupCrypt15 ? "Please_select_the_verification_method" : "verify_whatsApp_backup_account";
            if (SocialAppsHelper.IsWhatsApp || SocialAppsHelper.IsWhatsAppBusiness)
            {
                if (ViewData.TransferType == "WATransfer_AtoiOS" || ViewData.TransferType == "WAMergeTransfer_AtoiOS" || ViewData.TransferType == "WABackupAndroid")
                {
                    titleKey = "verify_whatsApp_backup_account";
                }
            }
            tbTitle.BBCode = AppViewHelper.GetAppResourceStr(titleKey);
        }

        /// <summary>
        /// Leaving the page cancels a running backup refresh, closes both verify types and the step
        /// as E00019, and stops OCR. OnMainWindowCloseConfirmed reuses this with a null argument,
        /// which the body never reads.
        /// </summary>
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            _backupRefreshCancellation?.Cancel();
            ReportVerifyResultFailure((int)EnumErrorType.E00019);
            ReportVerifyResultFailure((int)EnumErrorType.E00019, "Key64");
            ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
            _ocrVm.Stop();
        }

        /// <summary>
        /// Cancelling here makes PrepareBackupForOCRAsync return false after its refresh, so OCR
        /// does not start on a view that is gone.
        /// </summary>
        protected override void OnviewUnloaded()
        {
            _backupRefreshCancellation?.Cancel();
            base.OnviewUnloaded();
        }

        protected override void OnMainWindowCloseConfirmed()
        {
            OnClickMainWindowGoBackButton(null);
        }

        /// <summary>
        /// 打开区号列表
        /// </summary>
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the country popup of the selected tab. Its search box is emptied first, which
            // makes the search handler restore the full country list.
            if (this.tabItemPhoneNum.IsSelected)
            {
                Popup pp = this.popup;
                if (pp != null)
                {
                    txtSearch.Text = "";
                    pp.IsOpen = true;
                }
            }
            else if (this.tabItemKey.IsSelected)
            {
                Popup pp = this.popup_EndToEnd;
                if (pp != null)
                {
                    txt_EndToEndSearch.Text = "";
                    pp.IsOpen = true;
                }
            }
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Preselects and scrolls to the tab's current country. A null country simply leaves
            // nothing selected.
            if (this.tabItemPhoneNum.IsSelected)
            {
                this.lb.SelectedItem = this._selectedCountry;
                this.lb.ScrollIntoView(this._selectedCountry);
            }
            else if (this.tabItemKey.IsSelected)
            {
                this.lb_EndToEnd.SelectedItem = this._selectedEndToEndCountry;
                this.lb_EndToEnd.ScrollIntoView(this._selectedEndToEndCountry);
            }

        }

        private void StackPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //判断是否处于地区选择中
            if (this.tabItemPhoneNum.IsSelected)
            {
                // A mouse-down outside the popup grid closes the popup of the selected tab. Clicks
                // inside reach Border_MouseDown instead.
                if (!ApplicationHelper.IsMouseDownAtElement(gridPop, e))
                {
                    popup.IsOpen = false;
                }
            }
            else if (this.tabItemKey.IsSelected)
            {
                if (!ApplicationHelper.IsMouseDownAtElement(gridPop_EndToEnd, e))
                {
                    popup_EndToEnd.IsOpen = false;
                }
            }


        }

        private void tb_CountryCodePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any non-digit is rejected by marking the event handled. The
            // leading "+" is added by TxtCountryCode_TextChanged rather than typed.
            Regex reg = new Regex("[^0-9]+");
            e.Handled = reg.IsMatch(e.Text);
        }

        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same digit-only filter for the phone-number boxes.
            Regex reg = new Regex("[^0-9]+");
            e.Handled = reg.IsMatch(e.Text);
        }



        //设置已选择的国家
        //isInvalid：当区号无效时是否显示错误信息
        private void SetSelectedCountry(CountryCode cc, bool isInvalid = false, bool isEndToEnd = false)
        {
            // Stores cc as the selection for the chosen tab, then writes its local name and code
            // into that tab's two boxes.
            TSTextBox tb = txtCountry;
            TSTextBox tb2 = txtCountryCode;
            if (isEndToEnd)
            {
                this._selectedEndToEndCountry = cc;
                tb = this.txt_EndToEndCountry;
                tb2 = txt_EndToEndCountryCode;
            }
            else
            {
                this._selectedCountry = cc;
                tb = this.txtCountry;
                tb2 = txtCountryCode;
            }

            // The normal colour is restored first, so an earlier orange error does not stay on a
            // valid entry.
            BrushConverter bc = new BrushConverter();
            tb.Foreground = (Brush)bc.ConvertFrom("#6B7C93");
            if (cc != null)
            {
                tb.Text = cc.LocalName;
                // Wrapped in isSettingCode, so writing the code does not start another lookup in
                // TxtCountryCode_TextChanged.
                isSettingCode = true;
                tb2.Text = cc.Code;
                isSettingCode = false;
            }
            else
            {
                // For a null country the code box keeps what the user typed. Only the name box
                // shows the error or is cleared.
                if (isInvalid)
                {
                    tb.Text = AppViewHelper.GetAppResourceStr("error_invalid_country_code");
                    tb.Foreground = (Brush)bc.ConvertFrom("#FF841B");
                }
                else
                {
                    tb.Text = "";
                }
            }
        }

        /// <summary>
        /// 更改区号后，需要改变列表显示的内容
        /// </summary>
        private void TxtCountryCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Country-code boxes of both tabs share this handler. The selected tab, not the
            // sender, decides which popup, code box and search box are used.
            if (isSettingCode)
            {
                return;
            }

            Popup pp = popup;
            TSTextBox tb = txtCountryCode;
            TSTextBox txtAllCountry = txtSearch;
            bool isEndtoEnd = false;
            if (this.tabItemPhoneNum.IsSelected)
            {
                pp = this.popup;
                tb = this.txtCountryCode;
                txtAllCountry = this.txtSearch;
                isEndtoEnd = false;
            }
            else if (this.tabItemKey.IsSelected)
            {
                pp = popup_EndToEnd;
                tb = this.txt_EndToEndCountryCode;
                txtAllCountry = this.txt_EndToEndSearch;
                isEndtoEnd = true;
            }


            //弹出框关闭
            pp.IsOpen = false;
            string num = tb.Text.Trim();
            // Adds a missing "+". For example, typing "44" sets the text to "+44". That assignment
            // raises this event again, the nested call does the lookup, and this call returns with
            // the caret moved to the end.
            if (num != "" && !num.StartsWith("+"))
            {
                num = "+" + num;
                tb.Text = num;
                tb.SelectionStart = num.Length;
                return;
            }
            if (num.Length > 0 && num[0] != '+')
            {
                num = "+" + num;
            }

            //确认国家代码列表中是否存在此代码
            if (CountryCode.AllCountryCodes.FirstOrDefault(x => x.Code.Contains(num)) == null)
            {
                // The existence check uses substring containment, so "+4" passes because it is
                // part of "+44". Only text found in no code reaches this branch, which shows the
                // orange error and reports the typed value. Empty text is contained in every code,
                // so it also passes.
                SetSelectedCountry(null, true, isEndtoEnd);
                GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104017, num.ToString());
                return;
            }
            // 当输入的区号可能存在多个国家，需弹出下拉列表
            List<CountryCode> ccList = (from x in CountryCode.AllCountryCodes
                                        where x.Code == num
                                        select x).ToList<CountryCode>();
            // Exact matches only. "+4" or empty text finds none and clears the name without error.
            // One match is selected. Several countries sharing a code, such as "+1", select the
            // first and open the popup filtered by that code.
            if (ccList.Count > 0)
            {
                //选择第一个国家
                SetSelectedCountry(ccList[0], false, isEndtoEnd);
                if (ccList.Count > 1)
                {
                    txtAllCountry.Text = num;
                    pp.IsOpen = true;
                }
            }
            else
            {
                SetSelectedCountry(null, false, isEndtoEnd);
            }
        }


        /// <summary>
        /// 搜索国家
        /// </summary>
        private void TSTextBox_Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Filters case-insensitively on local name, or on code substring, and sorts the result
            // by local name. Blank text restores the full unsorted list. The sender's Name decides
            // which list receives the result.
            TSTextBox tb = sender as TSTextBox;
            IEnumerable<CountryCode> codes = CountryCode.AllCountryCodes;
            string searchText = tb.Text.Trim().ToLower();
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                codes = codes.Where(x =>
                    x.LocalName.ToLower().Contains(searchText)
                    || x.Code.Contains(searchText));
                codes = codes.OrderBy(x => x.LocalName);
            }

            if (tb.Name == "txtSearch")
            {
                this.lb.ItemsSource = codes;
            }
            else
            {
                this.lb_EndToEnd.ItemsSource = codes;
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {

            // The clicked row's CountryCode goes to the phone tab when that tab is selected,
            // otherwise to the key-tab selection when the key tab is enabled. Both popups are then
            // closed whatever was clicked.
            if (sender is FrameworkElement fe && fe.DataContext is CountryCode cc)
            {
                if (tabItemPhoneNum.IsSelected)
                {
                    this.SetSelectedCountry(cc);
                }
                else if (tabItemKey.IsEnabled)
                {
                    this.SetSelectedCountry(cc, false, true);
                }
            }

            if (this.popup.IsOpen)
            {
                this.popup.IsOpen = false;
            }

            if (this.popup_EndToEnd.IsOpen)
            {
                this.popup_EndToEnd.IsOpen = false;
            }
        }


        /// <summary>
        /// 是否显示验证码
        /// </summary>
        /// <param name="isShow"></param>
        private void ShowOrHiddenVerifyCode(bool isShow)
        {
            // Switches between phone entry and code entry. The code box and button caption are
            // reset, and the animation grid moves to the panel now in view. It is removed from the
            // old panel before being added, because an element can have only one parent. Any
            // exception is swallowed.
            try
            {
                this.spPhoneNum.IsEnabled = !isShow;
                this.spCode.Visibility = isShow ? Visibility.Visible : Visibility.Collapsed;
                txtVertifyCode.Text = "";
                _btnVertifyKey = "verify_button";
                btnVertify.Content = AppViewHelper.GetAppResourceStr(_btnVertifyKey);
                var grid = isShow ? spErrorParent : spPhoneNum;
                (!isShow ? spErrorParent : spPhoneNum).Children.Remove(gridAnimation);
                grid.Children.Add(gridAnimation);
                StopAnimation();
            }
            catch
            {
            }
        }

        private void btnEnterAnother_Click(object sender, RoutedEventArgs e)
        {
            // Returns to phone entry: the previous result is cleared, the code panel is hidden,
            // and the verify button's wait goes to 0 so it can be pressed again.
            ViewData.ResultValue = (int)EnumErrorType.None;

            ShowOrHiddenVerifyCode(false);
            this.btnVertify.SetWaitTime(0);

            AppViewHelper.SetFocus(txtPhoneNum, 500);
        }

        /// <summary>
        /// 验证码格式验证
        /// </summary>
        /// <param name="Verifycode"></param>
        /// <returns></returns>
        public static bool IsVerifycode(string Verifycode)
        {
            // Spaces are removed before testing for exactly six digits. For example, "123 456"
            // passes, while "12345" or "12a456" fail.
            if (String.IsNullOrEmpty(Verifycode))
            {
                return false;
            }
            Verifycode = Verifycode.Replace(" ", "");
            Regex regex = new Regex("^\\d{6}$");
            return regex.IsMatch(Verifycode);
        }

        /// <summary>
        /// 禁用短信、语音、老WhatsApp按钮
        /// </summary>
        private void DisableButtons()
        {
            // A wait of -1 disables the three code-request buttons until UpdateButtonTime or a
            // captcha success sets new waits.
            tbSMS.SetWaitTime(-1);
            tbVoice.SetWaitTime(-1);
            tbWaOldCode.SetWaitTime(-1);
        }

        private void TbSMS_Click(object sender, RoutedEventArgs e)
        {
            // The request buttons are disabled at once, and the step opens and the "SMS" report
            // starts only inside CheckDeviceRunViewModel, just before the request is sent.
            AppViewHelper.TSButtonClicked(tbSMS, () =>
            {
                DisableButtons();
                CheckDeviceRunViewModel(() =>
                {
                    BeginVerifyStep();
                    ReportVerifyStarted("SMS");
                    _viewModel.GetSMSVerificationCode();
                }, true);
                _btnVertifingKey = "verify_button";
                AttachedHelper.SetText(btnVertify, AppViewHelper.GetAppResourceStr(_btnVertifingKey));
            });
        }

        private void TbVoice_Click(object sender, RoutedEventArgs e)
        {
            // Voice requests are reported under the same "SMS" type as text messages.
            AppViewHelper.TSButtonClicked(tbVoice, () =>
            {
                DisableButtons();
                CheckDeviceRunViewModel(() =>
                {
                    BeginVerifyStep();
                    ReportVerifyStarted("SMS");
                    _viewModel.GetVoiceVerificationCode();
                }, true);
            });
        }

        private void TbWaOldCode_Click(object sender, RoutedEventArgs e)
        {
            // Old-code requests also open under "SMS". When they succeed, OnViewShowResult sends
            // them to CryptAndRestroe as "Key64".
            AppViewHelper.TSButtonClicked(tbWaOldCode, () =>
            {
                DisableButtons();
                CheckDeviceRunViewModel(() =>
                {
                    BeginVerifyStep();
                    ReportVerifyStarted("SMS");
                    _viewModel.GetWAOldVerificationCode();
                }, true);
            });
        }
        #region 32位进程操作 OCR 64key 相关


        public static bool CheckKeyIsMatch(string keystr)
        {
            // Spaces are removed, and the key must then be exactly 64 ASCII letters or digits. For
            // example, 16 groups of 4 characters separated by spaces pass, but 63 characters or
            // one "-" fail.
            keystr = keystr.Replace(" ", "");
            if (keystr.Length != 64)
            { return false; }
            Regex regex = new Regex("^[A-Za-z0-9]+$");
            return regex.IsMatch(keystr);
        }
        #endregion


        //点击auto获取验证码动画
        #region 开始验证码动画
        private void StartAnimation()
        {
            // Two lines slide across the grid in the same 5-second endless loop. The second starts
            // 2500 ms later through a background wait and a UI-thread dispatch, so the lines run
            // half a period apart. translate2 is parked at the start offset until then.
            gridAnimation.Visibility = Visibility.Visible;
            TimeSpan ts = new TimeSpan(0, 0, 5);
            double from = -lineAnimation.ActualWidth;
            double to = gridAnimation.ActualWidth;
            translate2.X = from;
            AnimationHelper.StartDoubleAnimation(translate, TranslateTransform.XProperty, from, to, ts, RepeatBehavior.Forever);
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(2500);
                DispatcherHelper.OnUIThread(() =>
                {
                    AnimationHelper.StartDoubleAnimation(translate2, TranslateTransform.XProperty, from, to, ts, RepeatBehavior.Forever);
                });
            });
        }
        #endregion

        #region 停止验证码动画
        private void StopAnimation()
        {

            // Hides the grid and stops both loops, including the second one even when its delayed
            // start has not fired yet.
            gridAnimation.Visibility = Visibility.Collapsed;
            AnimationHelper.StopDoubleAnimation(translate, TranslateTransform.XProperty);
            AnimationHelper.StopDoubleAnimation(translate2, TranslateTransform.XProperty);
        }
        #endregion

        private int VerifyMergeAccount()
        {
            // Picks the device to match against: DeviceID2 normally, and DeviceID1 for
            // "WAMergeTransfer_iOStoA".
            string checkDeviceId = ViewData.DeviceID2;
            if (ViewData.TransferType == "WAMergeTransfer_iOStoA")
            {
                checkDeviceId = ((BackupViewData)ViewData).DeviceID1;
            }
            // A device that is not connected gives E00020, which callers treat as a silent stop.
            // Otherwise MatchAccount receives country code plus number, for example "44" and
            // "7000" as "447000". E00000 means the account matched.
            if (!IOSDeviceViewHelper.CheckConnectMode(checkDeviceId))
            {
                return (int)EnumErrorType.E00020;
            }
            VerifyIOSBackupfolder(checkDeviceId);
            return ((_viewModel as IMergeDatabaseViewModel<TransferViewData>).MatchAccount(checkDeviceId, ViewData.PhoneCountryCode + ViewData.PhoneNumber));
        }

        /// <summary>
        /// 验证迁移合并账户的的iOS备份文件夹是否属于目标设备，验证客户反馈的保存文件夹和设备id不匹配异常问题
        /// </summary>
        /// <param name="deviceid"></param>
        private void VerifyIOSBackupfolder(string deviceid)
        {
            // Reports "yes" or "no" depending on whether the stored iOS backup folder path
            // contains the device's unique id. Any exception, including a null id reaching
            // Contains, is reported as "catch" instead.
            try
            {
                string uniqueDeviceID = DeviceHelper.GetIOSDeviceContext(deviceid)?.Property?.UniqueDeviceID;
                string state = ((BackupViewData)ViewData).IOSBackupfolder.Contains(uniqueDeviceID) ? "yes" : "no";
                GAHelper.ReportGAAsyn("develop", "tag_IOSBackupFolder_Contain_UniqueDeviceID", state);
            }
            catch
            {
                GAHelper.ReportGAAsyn("develop", "tag_IOSBackupFolder_Contain_UniqueDeviceID", "catch");
            }
        }

        //加密auto验证码
        #region 验证码验证 Auto Vertify

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while the view model runs. It also runs only for IsGBWhatsApp, or for a
            // crypt15 backup with the key tab selected.
            if (ViewData.IsRunning || (!SocialAppsHelper.IsGBWhatsApp && !(ViewData.IsBackupCrypt15 && tabItemKey.IsSelected)))
            {
                return;
            }
            AppViewHelper.TSButtonClicked(btnVertify, () =>
            {
                _btnVertifingKey = "Verifying_button";

                //启用android密钥验证加密备份
                if (tabItemKey.IsSelected)
                {
                    // Key branch: the entered key must pass CheckKeyIsMatch, otherwise the result
                    // is E100037. A valid key goes to GenerateWhatsAppKey with spaces removed.
                    // This branch opens no step and no "Key64" report.
                    GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104107);
                    var _keyStr = tbxKeyCode.GetKeyCode();
                    if (!CheckKeyIsMatch(_keyStr))
                    {
                        ViewData.ResultValue = (int)EnumErrorType.E100037;
                        return;
                    }
                    CheckDeviceRunViewModel(() =>
                   {
                       var isVaildVal = _keyStr.Replace(" ", "");
                       _viewModel.GenerateWhatsAppKey(isVaildVal);
                   }, true);
                    return;
                }
                // Phone branch: the step and "SMS" report open before any checks, so each
                // rejection below closes both with its own error code.
                BeginVerifyStep();
                ReportVerifyStarted("SMS");
                AttachedHelper.SetText(btnVertify, AppViewHelper.GetAppResourceStr(_btnVertifingKey));
                ViewData.ResultValue = (int)EnumErrorType.None;
                // A missing country or blank number gives E100003.
                if (_selectedCountry == null || String.IsNullOrWhiteSpace(txtPhoneNum.Text))
                {
                    ViewData.ResultValue = (int)EnumErrorType.E100003;
                    ReportVerifyResultFailure(ViewData.ResultValue);
                    ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                    return;
                }
                else
                {
                    string num = txtPhoneNum.Text.Trim();
                    // Country code without "+" joined to the typed number. For example, "+44" and
                    // "7000" give "447000". For "WA_iCloudBackup" this must equal the saved
                    // DeviceName1.
                    string PhoneNum = _selectedCountry.Code.Substring(1) + num;
                    //判断手机号与上次保存的是否相同
                    if (ViewData.TransferType == "WA_iCloudBackup" && ((BackupViewData)ViewData).DeviceName1 != PhoneNum)
                    {
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "NotMatch");
                        ViewData.ResultValue = (int)EnumErrorType.E100019;
                        ReportVerifyResultFailure(ViewData.ResultValue);
                        ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                        return;
                    }
                    // 对于Backup方式的备份删除，手机号后两位不符合也不允许验证，但是重新备份后的信息就不会有区别
                    if (SocialAppsHelper.IsBackupingGoogle && !((BackupViewData)ViewData).DeviceName1.EndsWith(num))
                    {
                        // Reached for IsBackupingGoogle when the saved DeviceName1 does not end
                        // with the typed number.
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "NotMatch");
                        ViewData.ResultValue = (int)EnumErrorType.E100019;
                        ReportVerifyResultFailure(ViewData.ResultValue);
                        ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                        return;
                    }
                    // When the last two digits are known, the typed number must end with them. For
                    // example, with "42" the number "…1242" passes and "…1243" gives E100019.
                    if (!string.IsNullOrEmpty(ViewData.LastTwoDigits) && !num.EndsWith(ViewData.LastTwoDigits))
                    {
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "NotMatch");
                        ViewData.ResultValue = (int)EnumErrorType.E100019;
                        ReportVerifyResultFailure(ViewData.ResultValue);
                        ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                        return;
                    }
                    else
                    {
                        // The country code is stored without its "+" next to the number, and the
                        // view model reads both from here.
                        ViewData.PhoneCountryCode = _selectedCountry.Code.Substring(1);
                        ViewData.PhoneNumber = num;
                        // A hidden code panel means the first press, which sends a request. A
                        // visible panel means the user is submitting a received code.
                        if (spCode.Visibility == Visibility.Collapsed)
                        {
                            //合并迁移获取验证码前先判断合并账号存不存在原来的备份账号需要合并的账号
                            if (ViewData.TransferType == "WAMergeTransfer_AtoiOS" || ViewData.TransferType == "WAMergeTransfer_iOStoA")
                            {
                                // Merge transfers check the account before anything is requested.
                                // E00020 (device not connected) returns without setting
                                // ResultValue, and any other non-success shows E100034.
                                int merge = VerifyMergeAccount();
                                if (merge != (int)EnumErrorType.E00000)
                                {
                                    ReportVerifyResultFailure(merge);
                                    ReportVerifyStepResult(new RunInfo(merge));
                                    if (merge != (int)EnumErrorType.E00020)
                                    {
                                        ViewData.ResultValue = (int)EnumErrorType.E100034;
                                    }
                                    return;
                                }
                            }
                            GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104016, _selectedCountry.Name);
                            //手机号验证通过先判断本地已有的暂存key,有则直接使用,无查后台
                            if (_viewModel.CheckLocalExistWhatsAppKey().Code == (int)EnumOperateOrderType.Success)
                            {
                                //已经存在本地无需验证码
                                GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "Exist");
                                //通过密钥处理消息（Decypt消息）直接显示备份模式的选择界面
                                CryptAndRestroe();
                                // A key already stored locally skips both the dialogs and the code
                                // request. CryptAndRestroe closes the step as success and starts
                                // conversion.
                                return;
                            }
                            else
                            {
                                // Two confirmation dialogs in turn, the second warning about being
                                // logged out. Declining either closes the report and the step as
                                // E00019.
                                string _phoneAndCountry = AppViewHelper.GetColorText("+" + ViewData.PhoneCountryCode + AppViewHelper.GetSpaceString() + num, "#06CFC8");

                                string closeTxt = string.Format(AppViewHelper.GetAppResourceStr("close_two_vertify_tip"), _phoneAndCountry);
                                string helpTxt = AppViewHelper.GetAppResourceStr("how_two_close_two_vertify");
                                if (EnumMessageButton.OKButton == TSMessageBox.ShowTwoButtonMessageBox(closeTxt, AppViewHelper.GetAppResourceStr("decrypt_continue_button"), AppViewHelper.GetAppResourceStr("cancel_button"), EnumMessageImage.Question, "", "", helpTxt, helpTxt, twoVertifyUrl, null))
                                {
                                    //接收短信时可能会登出WhatsApp提示
                                    string _msgAgain = AppViewHelper.GetAppResourceStr("send_text_message_tip");
                                    _msgAgain = string.Format(_msgAgain, _phoneAndCountry);
                                    string logOutTips = AppViewHelper.GetColorText(AppViewHelper.GetAppResourceStr("may_be_logged_out"), "#FF841B");
                                    if (EnumMessageButton.OKButton == TSMessageBox.ShowTwoButtonMessageBox(_msgAgain, AppViewHelper.GetAppResourceStr("decrypt_continue_button"), AppViewHelper.GetAppResourceStr("cancel_button"), EnumMessageImage.Warning, "", logOutTips, "", "", "", null))
                                    {
                                        var regModel = CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo;
                                        string _email = regModel?.email;
                                        // A registered user with an email is required before the
                                        // key request. Otherwise the result is E100005.
                                        if (ComRegisterHelper.IsRegisted == false || String.IsNullOrWhiteSpace(_email))
                                        {
                                            ViewData.ResultValue = (int)EnumErrorType.E100005;
                                            ReportVerifyResultFailure(ViewData.ResultValue);
                                            ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                                            return;
                                        }
                                        if (ViewData.IsBackupCrypt15)
                                        {
                                            // For crypt15 backups the password dialog must return
                                            // true. Closing it any other way counts as a stop.
                                            bool? isOK = CryptPwdDialog();
                                            if (isOK != true)
                                            {
                                                ReportVerifyResultFailure((int)EnumErrorType.E00019);
                                                ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
                                                return;
                                            }
                                        }
                                        // The key check result arrives later in OnViewShowResult
                                        // under CheckWhatsAppKey, which also stops the animation.
                                        StartAnimation();
                                        CheckDeviceRunViewModel(() =>
                                        {
                                            _viewModel.CheckWhatsAppKey();
                                        }, true);
                                    }
                                    else
                                    {
                                        ReportVerifyResultFailure((int)EnumErrorType.E00019);
                                        ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
                                    }
                                }
                                else
                                {
                                    ReportVerifyResultFailure((int)EnumErrorType.E00019);
                                    ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
                                }
                            }
                            return;
                        }
                        else
                        {
                            // The second press submits either the 6-digit SMS code or, when the
                            // SMS panel is hidden, the captcha text. An empty or malformed value
                            // gives E100.
                            bool IsSMSCode = (spSMSCode.Visibility == Visibility.Visible);
                            if (IsSMSCode)
                            {
                                if (String.IsNullOrWhiteSpace(txtVertifyCode.Text) || !IsVerifycode(txtVertifyCode.Text))
                                {
                                    ViewData.ResultValue = (int)EnumErrorType.E100;
                                    ReportVerifyResultFailure(ViewData.ResultValue);
                                    ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                                    return;
                                }
                            }
                            if (!IsSMSCode && string.IsNullOrWhiteSpace(txtGraphicsCode.Text.Trim()))
                            {
                                ViewData.ResultValue = (int)EnumErrorType.E100;
                                ReportVerifyResultFailure(ViewData.ResultValue);
                                ReportVerifyStepResult(new RunInfo(ViewData.ResultValue));
                                return;
                            }
                            else
                            {
                                StartAnimation();
                                CheckDeviceRunViewModel(() =>
                                {
                                    // IsSMSCode was captured before the request, so a panel switch
                                    // during the request does not change which call is made.
                                    if (IsSMSCode)
                                    {
                                        _viewModel.RegistWhatsAppKey(txtVertifyCode.Text.Trim());
                                    }
                                    else
                                    {
                                        _viewModel.SendGraphicCode(txtGraphicsCode.Text.Trim());
                                    }
                                }, true);

                            }
                        }
                    }
                }
            });
        }

        public bool? CryptPwdDialog()
        {
            // Shows the crypt15 password dialog modally on the UI thread and returns its
            // DialogResult. The caller treats only true as confirmation.
            CtlAndroidDecrypt _ctlAndroid = new CtlAndroidDecrypt(_viewModel);
            DispatcherHelper.OnUIThread(() =>
            {
                WinDialog.ShowDialog(_ctlAndroid, 560, "", true, ResizeMode.NoResize);
            });
            return (_ctlAndroid.DialogResult);
        }


        private void CryptAndRestroe(string verifyType = "SMS")
        {
            // For "SMS" the step closes as success at once. For "Key64" it closes as E00019 inside
            // the callback, because the key route ends the phone verification step as a stop.
            if (verifyType == "SMS")
            {
                ReportVerifyStepResult(new RunInfo());
            }
            //通过密钥处理消息（Decypt消息）直接显示备份模式的选择界面
            CheckDeviceRunViewModel(() =>
            {
                if (verifyType == "Key64")
                {
                    ReportVerifyStepResult(new RunInfo((int)EnumErrorType.E00019));
                }
                // Closes the other verify type and records DecryptVerifyType before
                // StartConvertData, so conversion starts with a single open report.
                PrepareVerifyResultForDecrypt(verifyType);
                GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104019);
                (this._viewModel as INeedConvertViewModel<TransferViewData>).StartConvertData();
            }, true);
        }
        #endregion

        #region 响应业务层命令
        //公有属性变更通知处理
        protected override void OnViewCommunicate(EventArgs obj)
        {
            // E100024 from the view model means a code is now required: the code panel is shown,
            // the request buttons are disabled, and focus goes to the code box.
            base.OnViewCommunicate(obj);
            VMArg<EnumErrorType, bool> vmArg = obj as VMArg<EnumErrorType, bool>;
            if (vmArg != null && vmArg.ParaObj == EnumErrorType.E100024)
            {
                GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "NeedCaptcha");
                DispatcherHelper.OnUIThread(() =>
                {
                    ShowOrHiddenVerifyCode(true);
                    DisableButtons();
                    AppViewHelper.SetFocus(txtVertifyCode, 1500);
                });
            }
        }



        //收到业务层的操作结果处理
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            // OCR results are handled first. They carry the OCR view data as Obj, and
            // _currentOperate tells the first capture from the repeat capture.
            if (arg2.Obj == _ocrVm?.ViewData)
            {
                EnumOperateType_Transfer operateType = _currentOperate;
                switch (operateType)
                {
                    case EnumOperateType_Transfer.Recognition_EndToEnd_64Key:
                        // A failed first capture closes the "Key64" report. The toast or
                        // escalation dialog appears only while the Android device is still
                        // connected.
                        if (arg2.Code != 0)
                        {
                            ReportVerifyResultFailure(arg2.Code, "Key64");
                            if (AndroidDeviceViewHelper.CheckConnectMode(GetVerificationAndroidDeviceId()))
                            {
                                OCR64keyError();
                            }
                        }
                        break;
                    case EnumOperateType_Transfer.Recognition_EndToEnd_64Key_Agane:
                        // A repeat capture that produced a key passes it through ReversalArab into
                        // the main view data, then checks it with GenerateCheckWhatsAppKey.
                        // Success decrypts straight away.
                        if (arg2.Code == 0 && !string.IsNullOrEmpty(_ocrVm.ViewData.AndroidWAEndToEnd64Key))
                        {
                            this._viewModel.ViewData.AndroidWAEndToEnd64Key = AppViewHelper.ReversalArab(_ocrVm.ViewData.AndroidWAEndToEnd64Key);
                            RunInfo ri2 = _viewModel.GenerateCheckWhatsAppKey(EnumOperateType_Transfer.EndtoEnd_64Key_Restroe, _viewModel.ViewData.AndroidWAEndToEnd64Key);
                            if (ri2.Code == (int)EnumOperateOrderType.Success)
                            {
                                GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104120);
                                GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104122);
                                //检查成功 直接解密
                                CryptAndRestroe("Key64");
                            }
                            else
                            {
                                // A rejected key offers a screenshot review dialog. True decrypts.
                                // False sets _checkBackupBeforeOCR so the next OCR refreshes the
                                // backup first, hides manual entry, resets the failure count and
                                // clears the captured key and image path.
                                ReportVerifyResultFailure(ri2.Code, "Key64");
                                GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104115);
                                DispatcherHelper.OnUIThread(() =>
                                {
                                    //弹框 If automatic verification failed, please view the screenshots to check the last 5 digits of phone number.
                                    string tips = "the_automatic_verification_failed";
                                    string btnTips = "see_screenshots";
                                    if (TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr(tips), AppViewHelper.GetAppResourceStr(btnTips), "", "", "", "", "", null, EnumMessageImage.Error) == EnumMessageButton.OKButton)
                                    {
                                        CtlEndToEndDecryptView _decryptView = new CtlEndToEndDecryptView(_viewModel);
                                        WinDialog.ShowDialog(_decryptView, 780, "", true, ResizeMode.NoResize);
                                        if (_decryptView.DialogResult == true)
                                        {
                                            GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104120);
                                            GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104123);
                                            CryptAndRestroe("Key64");
                                        }
                                        else if (_decryptView.DialogResult == false)
                                        {
                                            _checkBackupBeforeOCR = true;
                                            bd_Manual.Visibility = Visibility.Collapsed;
                                            ocrFailNum = 0;
                                            ViewData.AndroidWAEndToEnd64Key = string.Empty;
                                            ViewData.AndroidWAEndToEndImagePath = string.Empty;
                                        }
                                    }
                                });
                            }

                        }
                        else
                        {
                            // A zero code with no key is reported as -1 rather than zero, so
                            // ReportVerifyResultFailure labels it "Fail_-1" instead of skipping it
                            // as a success.
                            ReportVerifyResultFailure(arg2.Code == 0 ? -1 : arg2.Code, "Key64");
                            OCR64keyError();
                        }
                        break;
                }



                // Re-enables the tab switching that BtnOCR_Click disabled when capture started.
                tabGetKeyType.IsEnabled = true;
            }

            // Everything below handles main view model results only. OCR results, whose Obj is the
            // separate OCR view data, end here.
            if (arg2.Obj != _viewModel?.ViewData) { return; }


            // Any non-None result refreshes the texts, which turns a missing country into visible
            // error text.
            if (iresult != (int)EnumErrorType.None)
            {
                OnViewUpdateUI();
            }
            ViewData.ResultValue = iresult;
            switch (iresult)
            {
                case (int)EnumErrorType.None:
                    break;

                case (int)EnumErrorType.E100024:

                case (int)EnumErrorType.E100040:
                    break;

                default:
                    // Failures other than E100038 and E100039 close the "SMS" report and the step,
                    // but only for the listed request operations. None, E100024 and E100040 close
                    // nothing.
                    if (iresult != (int)EnumErrorType.E100038 && iresult != (int)EnumErrorType.E100039)
                    {
                        EnumOperateType_Transfer operateType = _currentOperate;
                        if (operateType == EnumOperateType_Transfer.GetGraphicValidation || operateType == EnumOperateType_Transfer.OrderInfo || operateType == EnumOperateType_Transfer.CheckWhatsAppKey
                                || operateType == EnumOperateType_Transfer.SMSVerificationCode || operateType == EnumOperateType_Transfer.GetGraphicVerificationCode || operateType == EnumOperateType_Transfer.SendGraphicVerificationCode)
                        {
                            ReportVerifyResultFailure(arg2.Code);
                            ReportVerifyStepResult(arg2);
                        }
                    }
                    break;

            }

            EnumOperateType_Transfer operationType = _currentOperate;
            switch (operationType)
            {
                case EnumOperateType_Transfer.GetGraphicValidation:
                    // Queued on the UI thread, so IsGraphicsValidation is read when the queued
                    // call runs. If set, the captcha panel shows the placeholder and a new captcha
                    // is requested; otherwise the SMS code panel is shown.
                    DispatcherHelper.UIThreadBeginInvoke(() =>
                    {
                        if (IsGraphicsValidation)
                        {
                            spSMSCode.Visibility = Visibility.Collapsed;
                            spGraphicsCode.Visibility = Visibility.Visible;
                            img_graphicsCode.Source = bi_graphicCodeFailed;
                            _viewModel.GetGraphicCode();
                        }
                        else
                        {
                            spSMSCode.Visibility = Visibility.Visible;
                            spGraphicsCode.Visibility = Visibility.Collapsed;
                        }
                    });
                    break;
                case EnumOperateType_Transfer.OrderInfo:
                case EnumOperateType_Transfer.CheckWhatsAppKey:
                case EnumOperateType_Transfer.SMSVerificationCode:
                case EnumOperateType_Transfer.OrderInfoNotOrder:
                case EnumOperateType_Transfer.WAOldVerificationCode:
                case EnumOperateType_Transfer.GetGraphicVerificationCode:
                case EnumOperateType_Transfer.SendGraphicVerificationCode:
                    if (iresult == (int)EnumErrorType.E00000)
                    {
                        if (_currentOperate == EnumOperateType_Transfer.WAOldVerificationCode)
                        {
                            GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104120);
                            GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104121);
                        }
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, "Success");
                        // Success routes to decryption. OrderInfoNotOrder and
                        // WAOldVerificationCode count as "Key64", and the other listed operations
                        // as "SMS".
                        bool isKey64 = (_currentOperate == EnumOperateType_Transfer.OrderInfoNotOrder)
                          || (_currentOperate == EnumOperateType_Transfer.WAOldVerificationCode);
                        CryptAndRestroe(isKey64 ? "Key64" : "SMS");
                    }
                    else
                    {
                        //Retry
                        _btnVertifyKey = "try_again_button";
                        btnVertify.Content = AppViewHelper.GetAppResourceStr(_btnVertifyKey);
                        // Maps the failure to an analytics label. For example, E100005 gives
                        // "NoEmail", 9 gives "NotBuy", 1 or E100023 gives "NetError", and -7 gives
                        // "NotDecrypt". An unlisted code whose Obj is AuthWhatsAppKeyJson with a
                        // Reason becomes that reason joined by "-" to the registered email.
                        string type = iresult.ToString();
                        if (iresult == (int)EnumErrorType.E100005)
                        {
                            type = "NoEmail";
                        }
                        else if (iresult == ERR_CRYPT12_ORDER_NOTEXIST)
                        {
                            type = "NotBuy";
                        }
                        else if (iresult == ERR_CRYPT12_ORDER_LIMIT)
                        {
                            type = "Limit";
                        }
                        else if (iresult == (int)EnumErrorType.E100008)
                        {
                            type = "NumInvalid";
                        }
                        else if (iresult == (int)EnumErrorType.E100025)
                        {
                            type = "CaptchaIncorrect";
                        }
                        else if (iresult == (int)EnumErrorType.E100023 || iresult == 1)
                        {
                            type = "NetError";
                        }
                        else if (iresult == -7)
                        {
                            type = "NotDecrypt";
                        }
                        else if (iresult == (int)EnumErrorType.E100019)
                        {
                            type = "NotMatch";
                        }
                        else
                        {
                            type = "UnkownException:" + iresult;
                            if (arg2.Obj != null)
                            {
                                if (arg2.Obj is AuthWhatsAppKeyJson json)
                                {
                                    if (!string.IsNullOrWhiteSpace(json.Reason))
                                    {
                                        var regModel = CommonRegister.Helpers.NewRegisterBuyHelper.UserInfo;
                                        string _email = regModel?.email;
                                        type = json.Reason + "-" + _email;
                                    }
                                }
                            }

                        }
                        GAHelper.ReportTransferGA(_viewModel.ViewData.TransferType, GAHelper.BP104018, type);
                    }
                    break;
                default:
                    break;
            }

            // The animation is stopped after every main result, and focus goes to the code box,
            // captcha box or phone box, whichever panel is showing.
            StopAnimation();
            if (spCode.Visibility == Visibility.Visible)
            {
                if (spSMSCode.Visibility == Visibility.Visible)
                {
                    AppViewHelper.SetFocus(txtVertifyCode, 1500);
                }
                else
                {
                    AppViewHelper.SetFocus(txtGraphicsCode, 1500);
                }
            }
            else
            {
                AppViewHelper.SetFocus(txtPhoneNum, 1500);
            }
        }


        //收到业务层的操作结果处理
        protected override void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            // Routes the end of each process. Captcha fetch and captcha check have their own
            // handlers, and the OCR screenshot path is copied over. Every operation not listed
            // updates the captcha flag and then the button waits.
            switch (arg1)
            {
                case EnumOperateType_Transfer.GetGraphicVerificationCode:
                    //图型验证码 显示
                    DisplaysGraphicCaptcha(arg2);
                    break;
                case EnumOperateType_Transfer.SendGraphicVerificationCode:
                    //图型验证码 校验
                    GraphicCaptchaVerifyResults(arg2);
                    break;
                case EnumOperateType_Transfer.Recognition_EndToEnd_64Key:
                    // The OCR screenshot path is copied only when the capture succeeded and the
                    // file exists, so the review dialog is not given a missing image.
                    if (arg2.Code == 0 && File.Exists(_ocrVm.ViewData.AndroidWAEndToEndImagePath))
                    {

                        this._viewModel.ViewData.AndroidWAEndToEndImagePath = _ocrVm.ViewData.AndroidWAEndToEndImagePath;
                    }
                    break;
                case EnumOperateType_Transfer.EndtoEnd_64Key_Restroe:
                case EnumOperateType_Transfer.Recognition_EndToEnd_64Key_Agane:
                    break;
                default:
                    // CheckGraphicCode runs first, so a captcha checkpoint result skips the wait
                    // timers.
                    CheckGraphicCode(arg2);
                    if (!IsGraphicsValidation)
                    {
                        UpdateButtonTime(arg2);
                    }
                    break;
            }
        }
        #region 64key OCR识别
        private void OCR64keyError()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                // The first two failures show a toast for 2 seconds (ocrFailNum 0 to 1, then 1 to
                // 2). The third failure opens the dialog that offers manual entry or a new backup.
                int ocrLimitFailNum = 2;
                if (ocrFailNum < ocrLimitFailNum)
                {
                    ocrFailNum++;
                    this.toastPopup.IsOpen = true;
                    // A fresh timer per toast closes the popup and stops itself on its first tick.
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(2);
                    timer.Tick += (object s, EventArgs args) =>
                    {
                        this.toastPopup.IsOpen = false;
                        timer.Stop();
                    };
                    timer.Start();
                    GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104111);
                }
                else
                {
                    GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104114);

                    //提示手动显示 TryFurther
                    string tips = "if_the_64_bit_key_is_not_scanned_check_whether_the_screenshot_corresponds";
                    string btnTips = "manual_entry";
                    // OK shows manual key entry and Cancel restarts the backup. Any other dialog
                    // result leaves the page unchanged.
                    var buttonResult = TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr(tips), AppViewHelper.GetAppResourceStr(btnTips), AppViewHelper.GetAppResourceStr("back_up_again"), EnumMessageImage.Warning, null, null, null, "", "", null);
                    if (buttonResult == EnumMessageButton.OKButton)
                    {
                        GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104112);
                        bd_Manual.Visibility = Visibility.Visible;
                    }
                    else if (buttonResult == EnumMessageButton.CancleButton)
                    {
                        GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104113);
                        RestartBackupFromVerification();
                    }
                }
            });
        }




        #endregion



        #region 图型验证码
        private void DisplaysGraphicCaptcha(RunInfo ri)
        {
            // An image is shown only when Status is "sent" and Image_blob holds base64 data. The
            // bytes are decoded into ms on the calling thread and the bitmap is built on the UI
            // thread. Any other case falls back to the placeholder without reporting an error.
            bool isImg = false;
            if (ri.Obj != null)
            {
                if (ri.Obj is AuthWhatsAppKeyJson json)
                {
                    //图型验证码图片数据有延迟的问题，所以获取失败不能提示错误 Status: Sent
                    if (json.Status.ToLower() == "sent")
                    {
                        if (!string.IsNullOrWhiteSpace(json.Image_blob))
                        {
                            try
                            {
                                InitMS(Convert.FromBase64String(json.Image_blob));
                                DispatcherHelper.OnUIThread(() =>
                                {
                                    var bmp = new BitmapImage();
                                    bmp.BeginInit();
                                    bmp.StreamSource = ms;
                                    bmp.EndInit();
                                    img_graphicsCode.Source = bmp;
                                });
                                isImg = true;
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Error($"Convert.FromBase64String :{ex}");
                            }
                        }
                        else
                        {
                            LogHelper.Error("WhatsApp json Image_blob： " + json.Image_blob);
                        }
                    }
                }
            }

            if (!isImg)
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    img_graphicsCode.Source = bi_graphicCodeFailed;
                });
            }
        }


        public void InitMS(byte[] bytes)
        {
            // The previous captcha stream is closed before being replaced, so only the newest
            // image's stream stays open.
            if (ms != null)
            {
                ms.Close();
                ms.Dispose();
            }
            ms = new MemoryStream(bytes);
        }
        public void GraphicCaptchaVerifyResults(RunInfo ri)
        {
            // A Status of "ok" or "verified", compared in lower case, shows a success message,
            // returns to the SMS code panel, clears the captcha flag and sets all four button
            // waits to 0. Anything else keeps the captcha panel visible.
            bool isOK = false;
            if (ri.Obj != null)
            {
                if (ri.Obj is AuthWhatsAppKeyJson json)
                {
                    if (json.Status?.ToLower() == "ok" || json.Status?.ToLower() == "verified")
                    {
                        DispatcherHelper.OnUIThread(() =>
                        {
                            TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("graphic_captcha_verification_successful_"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, EnumMessageImage.Right);
                            spSMSCode.Visibility = Visibility.Visible;
                            spGraphicsCode.Visibility = Visibility.Collapsed;
                            IsGraphicsValidation = false;
                            btnVertify.SetWaitTime(0);
                            tbSMS.SetWaitTime(0);
                            tbVoice.SetWaitTime(0);
                            tbWaOldCode.SetWaitTime(0);
                        });
                        isOK = true;
                    }

                }
            }
            if (!isOK)
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    spSMSCode.Visibility = Visibility.Collapsed;
                    spGraphicsCode.Visibility = Visibility.Visible;
                });
            }
        }

        //通过进程返回值检查是否存在 图形格式
        private void CheckGraphicCode(RunInfo ri)
        {
            // The flag becomes true only for a JSON result with status "fail" and reason
            // "code_checkpoint". Any other JSON result clears it, and a non-JSON result leaves it
            // unchanged.
            if (ri.Obj != null)
            {
                if (ri.Obj is AuthWhatsAppKeyJson json)
                {
                    if (json.Status.ToLower() == "fail" && json.Reason.ToLower() == "code_checkpoint")
                    {
                        IsGraphicsValidation = true;
                    }
                    else
                    {
                        IsGraphicsValidation = false;
                    }

                }
            }
        }

        //验证码60秒无响应Time
        private void UpdateButtonTime(RunInfo ri)
        {
            // For a JSON result after CheckWhatsAppKey, the verify button waits Retry_after and
            // its busy text is reset. After other operations, each request button takes its own
            // wait (Sms_wait, Voice_wait, Wa_old_wait). A non-JSON result clears the captcha flag
            // and sets all waits to 0.
            if (ri.Obj != null)
            {
                if (ri.Obj is AuthWhatsAppKeyJson json)
                {
                    //仅在CheckWhatsAppKey情况下会出现else效果
                    if (_currentOperate == EnumOperateType_Transfer.CheckWhatsAppKey)
                    {
                        btnVertify.SetWaitTime(json.Retry_after);
                        DispatcherHelper.UIThreadBeginInvoke(() =>
                        {
                            _btnVertifingKey = "verify_button";
                            AttachedHelper.SetText(btnVertify, AppViewHelper.GetAppResourceStr(_btnVertifingKey));
                        });
                    }
                    else
                    {
                        tbSMS.SetWaitTime(json.Sms_wait);
                        tbVoice.SetWaitTime(json.Voice_wait);
                        tbWaOldCode.SetWaitTime(json.Wa_old_wait);
                    }

                    return;
                }
            }
            IsGraphicsValidation = false;
            btnVertify.SetWaitTime(0);
            tbSMS.SetWaitTime(0);
            tbVoice.SetWaitTime(0);
            tbWaOldCode.SetWaitTime(0);
        }
        #endregion
        #endregion



        private void FeedBack_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(TSCommon.ProductLinkType.FeedBack);
        }

        private void TxtVertifyCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Strips spaces while keeping the caret in place. For example, "12 34" with the caret
            // at 5 has one space before it, so the text becomes "1234" with the caret at 4.
            string value = txtVertifyCode.Text;
            if (value.Contains(" "))
            {
                int selectStart = txtVertifyCode.SelectionStart;
                int num = System.Text.RegularExpressions.Regex.Matches(value.Substring(0, selectStart), " ").Count;
                selectStart -= num;
                txtVertifyCode.Text = value.Replace(" ", "");
                txtVertifyCode.SelectionStart = selectStart >= txtVertifyCode.Text.Length ? txtVertifyCode.Text.Length : selectStart;
            }
        }

        /// <summary>
        /// Help page for two-step verification, opened by the help button and passed to the first
        /// confirmation dialog in Button_Click.
        /// </summary>
        string twoVertifyUrl = "https://www.peldabex.com/faq/how-to-disable-two-step-verification-for-whatsapp.html";
        private void TSButtonTwoVertify_HelpClick(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite(twoVertifyUrl);
        }

        string firewallUrl = "https://support.microsoft.com/zh-cn/windows/%E6%89%93%E5%BC%80%E6%88%96%E5%85%B3%E9%97%AD-microsoft-defender-%E9%98%B2%E7%81%AB%E5%A2%99-ec0844f7-aebd-0583-67fe-601ecf5d774f";
        private void TbFirewall_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite(firewallUrl);
        }

        string proxyUrl = "https://answers.microsoft.com/zh-hans/windows/forum/all/win10%E6%89%8B%E5%8A%A8%E8%AE%BE%E7%BD%AE%E4%BB%A3/6406e949-d180-4b3c-874c-ce2e4a37e136";
        private void BtProxy_Click(object sender, RoutedEventArgs e)
        {
            WebSiteHelper.OpenWebSite(proxyUrl);
        }

        private void TbGetKeyCode_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("WhatsappForgotEncryptionKey");
        }
        private void TabGetKeyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Analytics only for the "WA_iCloudBackup" type, with a different event for the phone
            // tab and the key tab.
            if (this._viewModel == null)
            {
                return;
            }
            if (this._viewModel.ViewData.TransferType == "WA_iCloudBackup")
            {
                if (tabItemPhoneNum.IsSelected)
                {
                    GAHelper.ReportTransferGA(this._viewModel.ViewData.TransferType, GAHelper.BP105056, "");
                }
                else
                {
                    GAHelper.ReportTransferGA(this._viewModel.ViewData.TransferType, GAHelper.BP105049, "");
                }
            }
        }
        private void btnVraphicSCode_Click(object sender, RoutedEventArgs e)
        {
            // Captcha requests open the step and the "SMS" report before asking the view model for
            // a new image.
            AppViewHelper.TSButtonClicked(btnVraphicSCode, () =>
            {
                BeginVerifyStep();
                ReportVerifyStarted("SMS");
                _viewModel.GetGraphicCode();
            });
        }


        #region  64key OCR


        private string GetVerificationAndroidDeviceId()
        {
            // The Android side is DeviceID2 for "WAMergeTransfer_iOStoA" and DeviceID1 for every
            // other type.
            if (ViewData.TransferType == "WAMergeTransfer_iOStoA")
            {
                return ViewData.DeviceID2;
            }

            return ((BackupViewData)ViewData).DeviceID1;
        }

        /// <summary>
        /// Refreshes the Android backup before OCR when a fresh backup is required.
        /// Returns false when the view left, the refresh was cancelled or it failed.
        /// </summary>
        private async Task<bool> PrepareBackupForOCRAsync(string serialNum)
        {
            // No refresh is needed for IsGBWhatsApp, or when no earlier key check demanded one, so
            // OCR proceeds at once.
            if (SocialAppsHelper.IsGBWhatsApp || !_checkBackupBeforeOCR)
            {
                return true;
            }

            // The source is published in _backupRefreshCancellation so back navigation and
            // unloading can cancel it. The token is copied into a local so it can still be checked
            // after the field is cleared and the source disposed.
            var refreshCancellation = new CancellationTokenSource();
            CancellationToken refreshCancellationToken = refreshCancellation.Token;
            _backupRefreshCancellation = refreshCancellation;

            // Marking the OCR view data as running makes BtnOCR_Click ignore clicks while the
            // refresh runs.
            _ocrVm.ViewData.IsRunning = true;
            RunInfo refreshResult;
            try
            {
                long currentTimeStamp = ViewData.AndroidBackupTimeStamp;
                var backupViewModel = (AppBaseViewModel<TransferViewData>)_viewModel;
                // The refresh runs on a worker thread with the stored backup timestamp and the
                // token, and the await resumes here for the checks below.
                refreshResult = await Task.Run(() => backupViewModel.RefreshAndroidBackup(
                    serialNum,
                    currentTimeStamp,
                    refreshCancellationToken));
                // The flag is cleared only for E00000 with a FileInfo result, so a failed or
                // unexpected result still forces a refresh on the next attempt.
                if (refreshResult.Code == (int)EnumErrorType.E00000
                    && refreshResult.Obj is TS.Foundation.Data.File.FileInfo)
                {
                    _checkBackupBeforeOCR = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Prepare verification backup refresh", ex);
                // Any exception during the refresh becomes E100021 and is handled like other
                // failures below.
                refreshResult = new RunInfo((int)EnumErrorType.E100021);
            }
            finally
            {
                _backupRefreshCancellation = null;
                _ocrVm.ViewData.IsRunning = false;
                refreshCancellation.Dispose();
            }

            // A view that has left, a cancelled token or an E00019 result stops silently. E00000
            // allows OCR. Any other code closes the "Key64" report and shows a recovery message.
            if (!IsLoaded || refreshCancellationToken.IsCancellationRequested ||
                refreshResult.Code == (int)EnumErrorType.E00019)
            {
                return false;
            }

            if (refreshResult.Code == (int)EnumErrorType.E00000)
            {
                return true;
            }

            ReportVerifyResultFailure(refreshResult.Code, "Key64");

            ShowBackupRefreshError(refreshResult.Code);
            return false;
        }

        /// <summary>
        /// Translates verification-time failures into specific recovery instructions.
        /// </summary>
        private void ShowBackupRefreshError(int errorCode)
        {
            string message;
            // None and E00019 show nothing, and E100002 opens the device authorization dialog.
            // E00033 names the drive root of the temp folder and the minimum space formatted by
            // ToStorage. The other codes map to fixed messages, with unknown codes getting a
            // generic one.
            switch ((EnumErrorType)errorCode)
            {
                case EnumErrorType.None:
                case EnumErrorType.E00019:
                    return;
                case EnumErrorType.E00033:
                    string tempFolder = DirectoryHelper.GetTempFolder(ViewData);
                    message = string.Format(
                        AppViewHelper.GetAppResourceStr("free_up_space"),
                        DirectoryHelper.GetPathRoot(tempFolder, false),
                        (((BackupViewData)ViewData).MinRequiredSpace).ToStorage());
                    break;
                case EnumErrorType.E00020:
                    message = AppViewHelper.GetAppResourceStr("replug_or_feedback");
                    break;
                case EnumErrorType.E100002:
                    WinDialog.ShowDialog(new CtlAdroidAuthor(GetVerificationAndroidDeviceId()), 810, "", true, ResizeMode.NoResize);
                    return;
                case EnumErrorType.E100023:
                    message = AppViewHelper.GetAppResourceStr("network_error");
                    break;
                case EnumErrorType.E100012:
                    message = AppViewHelper.GetAppResourceStr("please_try_again");
                    break;
                default:
                    message = AppViewHelper.GetAppResourceStr("unknown_error_occured");
                    break;
            }

            TSMessageBox.ShowOneButtonMessageBox(
                message,
                AppViewHelper.GetAppResourceStr("ok_button"),
                "", "", "", "", "",
                null,
                EnumMessageImage.Question);
        }

        /// <summary>
        /// 按钮OCR重新抓取64KEY
        /// </summary>
        private async void BtnOCR_Click(object sender, RoutedEventArgs e)
        {
            // Ignored while OCR or its backup refresh is running, and unless the backup is crypt15
            // with the key tab selected.
            if (_ocrVm.ViewData.IsRunning || !ViewData.IsBackupCrypt15 || !tabItemKey.IsSelected) { return; }

            // "Key64" is reported as started before the device check, so the disconnected branch
            // below can close it with a reason.
            ReportVerifyStarted("Key64");
            GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104108);
            string deviceId = GetVerificationAndroidDeviceId();
            //先判定手机连接状态
            if (AndroidDeviceViewHelper.CheckConnectMode(deviceId))
            {
                // Tab switching stays disabled until OnViewShowResult receives the OCR result, or
                // until the backup refresh fails.
                tabGetKeyType.IsEnabled = false;
                string _androidSerialNum = DeviceHelper.GetAndroidSerialNum(deviceId);
                if (!await PrepareBackupForOCRAsync(_androidSerialNum))
                {
                    tabGetKeyType.IsEnabled = true;
                    return;
                }

                // Starts screenshot capture with OCR on the device. The result returns through
                // OnViewShowResult and OnViewProcessEnded.
                _ocrVm.ScreencapToPCOCR(_androidSerialNum);
                return;
            }


            IAndroidContext androidContext = DeviceHelper.GetAndroidContext(deviceId);
            // A device with no context, or in Lost or StartADB mode, is reported as E00020. Any
            // other disconnected state is reported as E100002.
            bool isLost = (androidContext == null) ||
               androidContext.ConnectMode == AndroidDeviceConnectMode.Lost ||
               androidContext.ConnectMode == AndroidDeviceConnectMode.StartADB;
            ReportVerifyResultFailure(isLost ? (int)EnumErrorType.E00020 : (int)EnumErrorType.E100002, "Key64");
        }


        #endregion

        private void BtnManual_Click(object sender, RoutedEventArgs e)
        {
            // Automatic 64-bit-key capture was cancelled by the user.
            ReportVerifyResultFailure((int)EnumErrorType.E00019, "Key64");
            GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104109);
            bd_Manual.Visibility = Visibility.Visible;
        }

        private void btnAuto_Click(object sender, RoutedEventArgs e)
        {
            GAHelper.ReportGA(ViewData.TransferType, GAHelper.BP104110);
            // Returning to automatic mode only hides the manual panel. A new "Key64" report starts
            // when BtnOCR_Click runs.
            bd_Manual.Visibility = Visibility.Collapsed;
        }

        private void BtnNext_Click(object sender, RoutedEventArgs e)
        {
            if (ViewData.IsRunning)
            {
                return;
            }
            AppViewHelper.TSButtonClicked(btnNext, () =>
            {
                // Phone entry on the key tab exists for merge transfers. The number must be
                // present and end with any known last two digits before the account is matched.
                if (this.tabItemKey.IsSelected)
                {
                    string num = txt_EndToEndPhoneNum.Text.Trim();
                    ViewData.ResultValue = (int)EnumErrorType.None;
                    if (_selectedEndToEndCountry == null || String.IsNullOrWhiteSpace(txt_EndToEndPhoneNum.Text))
                    {
                        ViewData.ResultValue = (int)EnumErrorType.E1000003;
                        return;//键入空号码
                    }
                    else if (!string.IsNullOrEmpty(ViewData.LastTwoDigits) && !num.EndsWith(ViewData.LastTwoDigits))
                    {
                        ViewData.ResultValue = (int)EnumErrorType.E1000019;
                        return;
                    }
                    ViewData.PhoneCountryCode = _selectedEndToEndCountry.Code.Substring(1);
                    ViewData.PhoneNumber = num;

                    //合并迁移获取验证码前先判断合并账号存不存在原来的备份账号需要合并的账号
                    if (ViewData.TransferType == "WAMergeTransfer_AtoiOS" || ViewData.TransferType == "WAMergeTransfer_iOStoA")
                    {
                        int merge = VerifyMergeAccount();
                        // A matched account hides the phone panel so the key can be entered.
                        // E00020 (device not connected) returns silently, and any other result
                        // shows E1000034.
                        if (merge == (int)EnumErrorType.E00000) //匹配成功
                        {
                            this.sp_EndToEndPhoneNum.Visibility = Visibility.Collapsed;
                        }
                        else if (merge == (int)EnumErrorType.E00020)
                        {
                            return;
                        }
                        else
                        {
                            ViewData.ResultValue = (int)EnumErrorType.E1000034;
                            return;
                        }
                    }

                }
            });

        }
    }
}
