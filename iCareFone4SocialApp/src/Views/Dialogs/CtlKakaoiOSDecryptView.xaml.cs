/*
 * Hosts a dialog that decrypts the KakaoTalk message database in an iOS backup and shows its
 * progress. On load it creates a single ProgressInfo, binds the view to it, starts decryption on
 * the given backup path and hooks the hosting WinDialog's manual close. Through that hook, a
 * running job asks for confirmation before it is stopped. Progress and the final result arrive
 * through the base-class overrides. A result closes the window, and DialogResult is true only for
 * result code 0.
 */
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps.KakaoViewModels;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Windows;
using System.Windows.Threading;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlKakaoiOSDecryptView.xaml 的交互逻辑
    /// </summary>
    public partial class CtlKakaoiOSDecryptView : IOSViewBase
    {
        /// <summary>
        /// Null until OnViewLoad runs; OnViewShowResult uses it as well.
        /// </summary>
        private WinDialog _window { get; set; }
        public CtlKakaoiOSDecryptView(string backupPath)
        {
            this.InitializeComponent();
            this.BackupPath = backupPath;
            this.ViewMode = new KakaoTalkDBDectyptViewModel<TransferViewData>();
        }

        public bool? DialogResult { get; private set; }

        public string BackupPath { get; set; }

        private KakaoTalkDBDectyptViewModel<TransferViewData> ViewMode;
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // This entry must exist before OnViewUpdateProgress writes to index 0 of the list.
            ViewMode.ViewData.ProgressInfos.Add(new ProgressInfo());
            DataContext = ViewMode.ViewData.ProgressInfos[0];
            ViewMode.KakaotalkDBMessageDectypt(BackupPath, 0);

            // The view must be hosted in a WinDialog, because the close hook below and
            // OnViewShowResult both use it.
            _window = Window.GetWindow(this) as WinDialog;
            _window.FuncManualCloseResult += Win_Close;
        }
        /// <summary>
        /// Returns whether the window may close. It is true when nothing is running, or when the
        /// user confirms cancelling, in which case decryption is asked to stop first. It is false
        /// when the user declines, which keeps the window open.
        /// </summary>
        private bool Win_Close()
        {
            if (!ViewMode.ViewData.IsRunning)
            {
                return true;
            }

            if (EnumMessageButton.OK == TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"), AppViewHelper.GetAppResourceStr("yes_button"), AppViewHelper.GetAppResourceStr("no_button"), EnumMessageImage.Warning))
            {
                try
                {
                    TS.Common.Helper.LogHelper.WriteLog("CtlKakaoiOSDecryptView Close Window");

                    // A failure while stopping is swallowed, so a confirmed close still goes
                    // ahead.
                    ViewMode.KakaotalkDBDectyptStop();

                    System.Threading.Thread.Sleep(20);
                }
                catch { }
                return true;
            }
            else
            {
                TS.Common.Helper.LogHelper.WriteLog("CtlKakaoiOSDecryptView Cacel Close Window");
                return false;
            }
        }
        protected override void OnViewUpdateProgress(double percent, RunInfo arg)
        {
            // Only Load_DirectoryBackup progress is shown. The first report switches the bar from
            // indeterminate to a set value; for example, 40 of 200 done gives ProgressValue 40 and
            // Progress "200".
            switch (_currentOperate)
            {
                case ICareFone.ViewModel.EnumOperateType_Transfer.Load_DirectoryBackup:
                    if (arg is RunInfo runInfo)
                    {
                        progressBar.IsIndeterminate = false;
                        ViewMode.ViewData.ProgressInfos[0].ProgressValue = runInfo.SucceedOrDoneCount;
                        ViewMode.ViewData.ProgressInfos[0].Progress = runInfo.TotalCount.ToString();
                        ViewMode.ViewData.ProgressInfos[0].Progress2 = AppViewHelper.FormattedRunInfoProgress(runInfo);
                    }
                    break;
                default: break;
            }
        }
        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            // The close button is shown again once any result arrives, whatever the operation.
            _window.ShowCloseWindow = true;
            switch (_currentOperate)
            {
                case ICareFone.ViewModel.EnumOperateType_Transfer.Load_DirectoryBackup:
                    {
                        // Any non-zero code counts as failure and shows a parse-failed message
                        // before the window closes.
                        DialogResult = iresult == 0;
                        if (iresult != 0)
                        {
                            TSMessageBox.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("parsing_failed"), AppViewHelper.GetAppResourceStr("ok_button"), "", "", "", "", "", null, TS.ControlLib.Enums.EnumMessageImage.Error);
                        }
                        CloseParentWindow();
                    }
                    break;
                default: break;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel runs the same confirmation and stop but ignores the result, so it does not
            // close the window itself.
            Win_Close();
        }
    }
}
