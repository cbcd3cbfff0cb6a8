/*
 * Shows the list of iCloud backups and lets the user pick one to decrypt, then reports the outcome
 * once to the parent transfer view model. SetData sorts the backups newest first, binds them to
 * the list and arms a pending flag when there is something to choose. The Next button checks the
 * chosen backup's encrypted database, registration and Apple ID limit, copies the backup's details
 * into the parent's view data and starts decryption on the local view model. A failed
 * ChoseBackupData run, going back or closing the main window ends the pending selection through
 * CompleteSelection, which forwards its result to the parent at most once each time the flag is
 * armed.
 */
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using ICareFone.ViewModel;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// ICloudBackups.xaml 的交互逻辑
    /// </summary>
    public partial class ICloudBackups : ViewsBase
    {
        /// <summary>
        /// Local view model whose ViewData is the DataContext and whose Items fill the list; its
        /// RunCompleted event drives failure reporting.
        /// </summary>
        ICloudFilesViewModel<FileModel> vm = new ICloudFilesViewModel<FileModel>();
        /// <summary>
        /// True while a selection outcome is still owed to the parent; CompleteSelection clears it,
        /// so repeated failures or back clicks report only once.
        /// </summary>
        private bool _isSelectionPending;

        public ICloudBackups()
        {
            InitializeComponent();
            DataContext = vm.ViewData;
            vm.RunCompleted += OnSelectionRunCompleted;
        }

        /// <summary>
        /// Parent transfer view model; BtnNextStep_Click casts it to ICloudViewModel, so it has to
        /// be that type before Next is clicked.
        /// </summary>
        public AppBaseViewModel<TransferViewData> ViewModel { get; internal set; }

        private void OnSelectionRunCompleted(EnumOperateType_Transfer operation, RunInfo ri)
        {
            // Handled on the UI thread through DispatcherHelper; only a ChoseBackupData run with a
            // non-zero code ends the selection, and a zero code leaves it pending.
            DispatcherHelper.OnUIThread((Action)(() =>
            {
                if (operation == EnumOperateType_Transfer.ChoseBackupData && ri.Code != 0)
                {
                    CompleteSelection(ri);
                }
            }));
        }

        internal void CompleteSelection(RunInfo ri)
        {
            if (!_isSelectionPending)
            {
                return;
            }

            _isSelectionPending = false;
            // Reports under the "Backup_Start" step; the flag is cleared even when no parent is
            // set.
            this.ViewModel?.OnStepCompleted("Backup_Start", ri);
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Going back ends any pending selection with a RunInfo of code 19; if nothing is
            // pending, nothing happens.
            CompleteSelection(new RunInfo(19));
        }

        protected override void OnMainWindowCloseConfirmed()
        {
            // Closing the main window takes the same path as going back, with a null argument that
            // is not read.
            OnClickMainWindowGoBackButton(null);
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
        }

        public void SetData(IList<FileModel> fileModels)
        {
            // A null list is treated as empty; FileTime values 5 and 9 put the 9 entry first.
            vm.SetData((fileModels ?? new List<FileModel>()).OrderByDescending(o => o.FileTime).ToList());
            lb.ItemsSource = vm.ViewData.Items;
            // Selection is only pending, and Next only enabled, when at least one backup is
            // listed.
            _isSelectionPending = vm.ViewData.Items != null && vm.ViewData.Items.Count > 0;
            if (vm.ViewData.Items == null || vm.ViewData.Items.Count == 0)
            {
                btnNextStep.IsEnabled = false;
            }
            else
            {
                btnNextStep.IsEnabled = true;
            }
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
        }

        private void BtnNextStep_Click(object sender, RoutedEventArgs e)
        {
            // Nothing happens without a selected backup or while the local view model is running.
            if (!(lb.SelectedItem is FileModel selected) || vm.ViewData.IsRunning)
            {
                return;
            }
            var entrySnapshot = selected;
            // The database that is checked and later decrypted sits inside the selected backup's
            // folder.
            string cryptoDB = System.IO.Path.Combine(entrySnapshot.FilePath, "ChatStorage.sqlite.enc");

            bool isTwelve;
            // False means the file could not be read, which shows a message and stops; isTwelve
            // then tells whether the encryption type is supported.
            if (!((ICloudViewModel<TransferViewData>)(object)ViewModel).TryGetBackupEncryptType(cryptoDB, out isTwelve))
            {
                TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("read_failed"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "");
                return;
            }
            // An unsupported type shows a message whose link action calls
            // CBSHelper.JumpUserDefineLink.
            if (!isTwelve)
            {
                var link = AppViewHelper.GetAppResourceStr("How_to_enable_it_");
                TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("unsupported_backup_type_use_64_digit_key"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", link, link, "", () => { CBSHelper.JumpUserDefineLink("Whatsapp64key"); });
                return;
            }
            // Continues only when CheckRegister returns true; one callback sends a Start event and
            // the other saves "Pre_iCloudBackup" as the buy source, sends a Buy event and a GA
            // event, with the core-function reports skipped when the function name is 0.
            if (!AppViewHelper.CheckRegister(() =>
            {
                EnumCoreFuncNameType appCoreFuncName = SocialAppsHelper.GetAppCoreFuncName();
                if (appCoreFuncName != 0)
                {
                    Dictionary<string, string> dictionary = new Dictionary<string, string>
                                {
                                    {
                                        "Label1",
                                        "Premium"
                                    },
                                    {
                                        "Label2",
                                        "Pre_iCloudBackup"
                                    }
                                };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Back_Up, appCoreFuncName, EnumActionType.Start, dictionary, "");
                }
            }, () =>
            {
                EnumCoreFuncNameType appCoreFuncName = SocialAppsHelper.GetAppCoreFuncName();
                if (appCoreFuncName != 0)
                {
                    Dictionary<string, string> dictionary = new Dictionary<string, string>
                                {
                                    {
                                        "Label1",
                                        "Premium"
                                    },
                                    {
                                        "Label2",
                                        "Pre_iCloudBackup"
                                    }
                                };
                    LicenseAttributionCache.SaveLastBuySource("Pre_iCloudBackup");
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Back_Up, appCoreFuncName, EnumActionType.Buy, dictionary, "");
                }
                GAHelper.ReportGA(GAHelper.BP1080014, "");
            }))
            {
                return;
            }
            // Stops when the last logged-in Apple ID fails the account limit check.
            if (!AppViewHelper.CheckAppleIDAccountLimit(ICloudLogin.LastLogonAccount))
            {
                return;
            }

            // Re-arms the pending flag, so a later failed decryption, back click or close reports
            // to the parent again.
            if (!vm.ViewData.IsRunning)
            {
                _isSelectionPending = true;
            }

            // Size, phone number and database path go into the parent's view data before
            // DecryptBackup is called.
            this.ViewModel.ViewData.SourceBackupSize = entrySnapshot.FileSize;
            this.ViewModel.ViewData.DeviceName1 = entrySnapshot.PhoneNumber;
            this.ViewModel.ViewData.Crypt12FilePath = cryptoDB;
            TS.Common.Helper.LogHelper.Info("icloud db " + this.ViewModel.ViewData.Crypt12FilePath);
            vm.DecryptBackup();
        }
        /// <summary>
        /// Passes the result straight to the base view with no handling of its own.
        /// </summary>
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            base.OnViewShowResult(iresult, arg2);
        }
    }
}
