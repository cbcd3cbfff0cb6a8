/*
 * Shows a list of Google backups for the user to pick one, and reports the outcome of that pick to
 * a parent step model. On load it starts a query through its own GoogleFilesViewModel, binds the
 * results to the list box and preselects the first supported entry. Clicking Next runs the
 * registration, account-limit and disk-space checks, copies the chosen backup's details to the
 * parent model and starts its download. A pending flag marks that the parent step still awaits a
 * result. CompleteSelection clears that flag and reports a nonzero code once, so query or download
 * failures, going back and closing the window all report through it. Completions arrive through
 * RunCompleted and are handled on the UI thread.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Properties;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows.Media;
using TS.Common.Helper;
using ICareFone.ViewModel.Helpers;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// Interaction logic for GoogleBackups.xaml
    /// </summary>
    public partial class GoogleBackups : ViewsBase
    {
        public GoogleBackups()
        {
            InitializeComponent();
            // The view binds to the inner vm's data, not to the parent ViewModel, so list and
            // progress bindings follow the query and download that vm runs.
            this.DataContext = vm.ViewData;
            vm.RunCompleted += OnSelectionRunCompleted;
        }

        /// <summary>
        /// Set by the owner and may be null. CompleteSelection and OnViewUpdateUI check for null,
        /// but BtnNextStep_Click uses it directly, so it must be set before Next is clicked.
        /// </summary>
        public AppBaseViewModel<TransferViewData> ViewModel {get ;internal set;}

        /// <summary>
        /// Field initializers run before the constructor body, so vm already exists when the
        /// constructor subscribes to RunCompleted.
        /// </summary>
        GoogleFilesViewModel<GoogleBackupFileModel> vm = new GoogleFilesViewModel<GoogleBackupFileModel>();

        private void OnSelectionRunCompleted(EnumOperateType_Transfer operation, TS.Foundation.Data.RunInfo ri)
        {
            // RunCompleted may be raised off the UI thread, so the handling is posted to the
            // dispatcher before it touches the flag or calls the parent model.
            TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                if (operation == EnumOperateType_Transfer.GoogleBackupsQuery)
                {
                    if (vm.ViewData.Items == null || vm.ViewData.Items.Count == 0)
                    {
                        // An empty result with code 0 or -100 only clears the pending flag without
                        // notifying the parent. The view stays on its empty list with the reload
                        // option, and a later query or Next click sets the flag again.
                        if (ri.Code == 0 || ri.Code == -100)
                        {
                            _isSelectionPending = false;
                            return;
                        }
                    }
                    // Any other nonzero query code is passed to the parent step as a failure.
                    if (ri.Code != 0)
                    {
                        CompleteSelection(ri);
                    }
                }
                else if (operation == EnumOperateType_Transfer.GoogleBackupsDownload)
                {
                    // A download that succeeds (code 0) is not reported from here; only failures
                    // end the pending selection.
                    if (ri.Code != 0)
                    {
                        CompleteSelection(ri);
                    }
                }
            });
        }

        /// <summary>
        /// True while the parent step is waiting for this view's result. StartQuery and
        /// BtnNextStep_Click set it only when vm is not already running.
        /// </summary>
        private bool _isSelectionPending;

        internal void CompleteSelection(TS.Foundation.Data.RunInfo ri)
        {
            // Because of this guard, each pending round reports at most once, and any later call
            // does nothing.
            if (!_isSelectionPending)
                return;

            _isSelectionPending = false;
            // A zero code just ends the pending round; only nonzero codes reach OnStepCompleted.
            if (ri.Code != 0)
                ViewModel?.OnStepCompleted(EnumStepTag.Backup_Start, ri);
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Going back reports code 19 to the parent step, but only if a selection is still
            // pending.
            CompleteSelection(new TS.Foundation.Data.RunInfo(19));
        }

        protected override void OnMainWindowCloseConfirmed()
        {
            // Closing takes the same path as going back; the null argument is not read.
            OnClickMainWindowGoBackButton(null);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            StartQuery();
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            if (ViewModel != null)
            {
                // Fills the free-up-space message with the drive root of AndroidDecryptfolder and
                // the minimum required space, formatted by ToStorage.
                btnNospace.Content = string.Format(AppViewHelper.GetAppResourceStr(EResourceKeys.free_up_space), ICareFone.ViewModel.Helpers.DirectoryHelper.GetPathRoot(ViewModel.ViewData.AndroidDecryptfolder, false), ViewModel.ViewData.MinRequiredSpace.ToStorage());
            }
        }

        private void StartQuery()
        {
            // Hides the empty-state panel, clears the selection and disables Next until
            // OnViewShowResult fills the list.
            loadingAndNoData.Visibility = Visibility.Collapsed;
            lb.SelectedItem = null;
            btnNextStep.IsEnabled = false;

            if (!vm.ViewData.IsRunning)
                _isSelectionPending = true;

            vm.QueryWhatsAppBackups();
        }

        /// <summary>
        /// @V2.7.0~ Google Backup 选中后，下一步按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnNextStep_Click(object sender, RoutedEventArgs e)
        {
            GoogleBackupFileModel item = lb.SelectedItem as GoogleBackupFileModel;
            // Unsupported entries are never processed, even if the selection handler let one
            // through.
            if (item == null || !item.IsSupported)
                return;
            bool b = AppViewHelper.CheckRegister(() => {
                //邮箱认证成功，的GA埋点
                GAHelper.ReportGA(GAHelper.BP105003);
                EnumCoreFuncNameType funcName = SocialAppsHelper.GetAppCoreFuncName();
                if (funcName != EnumCoreFuncNameType.NONE)
                {
                    Dictionary<string, string> dicEmail = new Dictionary<string, string>()
                    {
                        {EnumDataFiledType.Label1.ToString(),EnumLogInLabelChoose.Premium.ToString()},
                        {EnumDataFiledType.Label2.ToString(),EnumLogInLabelChoose.Pre_GoogleBackup.ToString()},
                    };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Installed, funcName, EnumActionType.AutoVarify, dicEmail);
                }
            }, () => {
                //注册成功
                EnumCoreFuncNameType appFuncName = SocialAppsHelper.GetAppCoreFuncName();
                if (appFuncName != EnumCoreFuncNameType.NONE)
                {
                    Dictionary<string, string> dicPAC_Purchase = new Dictionary<string, string>()
                    {
                        {EnumDataFiledType.Label1.ToString(),EnumLogInLabelChoose.Premium.ToString()},
                        {EnumDataFiledType.Label2.ToString(),EnumLogInLabelChoose.Pre_GoogleBackup.ToString()},
                    };
                    LicenseAttributionCache.SaveLastBuySource(EnumLogInLabelChoose.Pre_GoogleBackup.ToString());
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Installed, appFuncName, EnumActionType.PAC_Purchase,
                        dicPAC_Purchase);
                }
                GAHelper.ReportGA(GAHelper.BP108004);
            });

            // If CheckRegister returns false, the flow stops; its two callbacks only send
            // analytics and save the purchase source.
            if (!b)
                return;

            // Stops when the last logged-on Google account fails the account-limit check.
            if (!AppViewHelper.CheckGoogleAccountLimit(GoogleLogin.LastLogonAccount))
                return;

            //Start backup from step "GoogleBackup"
            if (!vm.ViewData.IsRunning)
                _isSelectionPending = true;

            ViewModel.ViewData.SourceBackupSize = item.FileSize;
            ViewModel.ViewData.DeviceName1 = item.PhoneNumber;
            // Stores the backup time as a sortable yyyy-MM-dd-HHmmss string.
            ViewModel.ViewData.DeviceCrypt12FilePath = item.FileTime.ToString("yyyy-MM-dd-HHmmss");

            int code = ViewModel.CheckDiskSpace(item.FileSize);
            // When there is not enough space, the code is reported to the parent, stored as the
            // result, and the UI is refreshed to show the free-up message; the download is not
            // started.
            if (code != 0)
            {
                CompleteSelection(new TS.Foundation.Data.RunInfo(code));
                vm.ViewData.ResultValue = code;
                OnViewUpdateUI();
                return;
            }

            (ViewModel as GoogleBackupViewModel<TransferViewData>)?.PrepareBackup(item);
            // PrepareBackup runs only when the parent is a GoogleBackupViewModel, but the download
            // starts either way.
            vm.StartDownload(item);
        }

        private void BackupList_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Re-clips the grid to its new size with 5-pixel rounded corners.
            gridlist.Clip = new RectangleGeometry(new Rect(e.NewSize), 5.0, 5.0);
        }

        private void BackupList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from nested selectors, so only changes from lb itself
            // are handled.
            if (e.Source != lb)
                return;

            GoogleBackupFileModel item = lb.SelectedItem as GoogleBackupFileModel;
            if (item != null && (!item.IsSupported))
            {
                // Clearing an unsupported pick raises SelectionChanged again with no item, and
                // that call disables Next.
                lb.SelectedItem = null;
                return;
            }
            btnNextStep.IsEnabled = (item != null);
        }


        protected override void OnViewShowResult(int iresult, TS.Foundation.Data.RunInfo arg2)
        {
            base.OnViewShowResult(iresult, arg2);

            // Ignores results whose RunInfo belongs to a different data object.
            if (arg2.Obj != vm.ViewData)
                return;

            vm.ViewData.ResultValue = iresult;

            EnumOperateType_Transfer operation = CurrentOperate;
            if (operation == EnumOperateType_Transfer.GoogleBackupsQuery)
            {
                this.lb.ItemsSource = vm.ViewData.Items;
                // Preselects the first supported backup only on success; with any nonzero result
                // nothing is selected, so Next stays disabled.
                lb.SelectedItem = iresult == 0 ? vm.ViewData.Items?.FirstOrDefault(x => x.IsSupported) : null;
                btnNextStep.IsEnabled = (lb.SelectedItem as GoogleBackupFileModel)?.IsSupported ?? false;

                if (vm.ViewData.Items == null || vm.ViewData.Items.Count == 0)
                {
                    // Shows the empty state and moves focus to reload so the user can query again.
                    loadingAndNoData.Visibility = Visibility.Visible;
                    btnNextStep.IsEnabled = false;
                    btnReload.Focus();
                    return;
                }

                loadingAndNoData.Visibility = Visibility.Collapsed;

                if (lb.SelectedItem != null)
                    lb.ScrollIntoView(lb.SelectedItem);
            }
        }

        /// <summary>
        /// 点理刷新按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            StartQuery();
        }

        private void BtnReload_HelpClick(object sender, MouseButtonEventArgs e)
        {
            string buttonKey = AppViewHelper.GetAppResourceStr(EResourceKeys.try_again_tag);

            if (!(e.OriginalSource is TS.ControlLib.Controls.TSRichText textBlock))
            {
                return;
            }

            // Only clicks on rich text whose decoration text matches the try-again resource string
            // start a new query.
            if (textBlock.DecorationText == null || !textBlock.DecorationText.Equals(buttonKey))
            {
                return;
            }

            TS.Common.Helper.LogHelper.WriteLog("BtnReload_HelpClick!");

            StartQuery();
        }
    }
}
