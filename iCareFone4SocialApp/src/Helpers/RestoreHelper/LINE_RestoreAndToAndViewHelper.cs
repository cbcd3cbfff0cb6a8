/*
 * Drives a four-step restore view whose titles come from the resource keys for signing in to
 * Google Drive, restoring text data, restoring multimedia data and success. Run state arrives
 * through the overrides. OperateChanged maps the running operation to a step and content, and
 * UpdateProgress fills in step percentages. ShowProgressSuccess moves from sign-in to the view
 * model's run, and from the download to a LINE login prompt that starts conversion.
 * ShowErrorResultView marks the failed step and offers a retry. StartRun creates the sign-in view
 * that later login operations show again.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.Views.Transfer;
using System.Collections.Generic;
using System.IO;
using TS.Common.Helper;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    /// <summary>
    /// Steps are numbered 0 to 3. Every step index passed below refers to those four entries.
    /// </summary>
    public class LINE_RestoreAndToAndViewHelper : LINEViewHelperBase
    {
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Asks for four progress steps, matching the indices 0 to 3 used throughout.
            InitProgressAndViewModel(viewModel, 4);
        }

        /// <summary>
        /// Sign-in view made by StartRun and shown again whenever a login operation becomes
        /// current. It is null until StartRun runs.
        /// </summary>
        protected GoogleLogin _googleLogin;

        internal override void UpdateUI()
        {
            // Titles are filled only once steps exist. The four calls below need at least four
            // entries.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string note1 = AppViewHelper.GetAppResourceStr("note_1");
                string note2 = AppViewHelper.GetAppResourceStr("note_2");

                // Every step shares the same two notes. A right title of a single space is not
                // empty, so it is looked up as its own key and does not fall back to the step
                // title.
                SetProgressInfoResource(0, "Sign_in_to_Google_Drive", new List<string>() { note1, note2 }, " ");
                SetProgressInfoResource(1, "Restore_text_data", new List<string>() { note1, note2 }, "Restoring_text_data");
                SetProgressInfoResource(2, "Restore_multimedia_data", new List<string>() { note1, note2 }, "Restoring_multimedia_data ");
                SetProgressInfoResource(3, "Restore_successfully", new List<string>() { note1, note2 }, "  ");
            }
        }

        internal override void StartRun()
        {
            // A new sign-in view is built for each run and kept, so OperateChanged can show the
            // same instance again.
            _googleLogin = new GoogleLogin(ViewModel);
            ChangeProgress(0, null, _googleLogin);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Login operations map to step 0 and the download to step 1. The Android push, merge,
            // convert and check operations map to step 2 on the second device.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Changed_DeviceID:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;

                case EnumOperateType_Transfer.Init:
                case EnumOperateType_Transfer.StartAuthorize:
                case EnumOperateType_Transfer.GoogleLogin:
                    ChangeProgress(0, null, _googleLogin);
                    break;

                case EnumOperateType_Transfer.DownLoadFiles:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104080, "");
                    ChangeProgress(1, null, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.PushingAndroid:
                case EnumOperateType_Transfer.MergingAndroid:
                case EnumOperateType_Transfer.ConvertingAndroid:
                case EnumOperateType_Transfer.CheckiOSToRestore:
                case EnumOperateType_Transfer.CheckAndroidConvertCondition:
                    // The five operations share step 2, but only pushing and merging report their
                    // own GA events.
                    if (CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.PushingAndroid)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104079, "");
                    }
                    if (CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.MergingAndroid)
                    {
                        GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP104076, "");
                    }
                    // Step 2 runs against DeviceID2, so the view shows that device. Steps 0 and 1
                    // pass null and show none.
                    ChangeProgress(2, ViewData.DeviceID2, GetAnimationView());
                    break;
            }

            // Runs after every case, including operations not listed, which change no step.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OperateEnded(arg1, arg2);
            long downloadsize = 0;
            string db = Path.Combine(Path.Combine(((ICareFone.ViewModel.ViewDataModels.BackupViewData)ViewData).AndroidDecryptfolder, "db"), ViewData.LINEAccountMid + ".sqlite");
            // Code 0 counts as success. Any other result or operation reports nothing.
            if (arg1 == EnumOperateType_Transfer.ConvertingAndroid && arg2.Code == 0)
            {
                if (File.Exists(db))
                {
                    // A missing file leaves the size at 0, so the event is still sent with a zero
                    // size.
                    downloadsize = new FileInfo(db).Length;
                }
                GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104073, downloadsize.ToStorage());
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);
            // After sign-in succeeds, the view model's run starts. After the download succeeds,
            // the LINE login prompt is shown as step 2, and conversion starts only from that
            // prompt's callback.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Init:
                case EnumOperateType_Transfer.StartAuthorize:
                case EnumOperateType_Transfer.GoogleLogin:
                    ViewModel.StartRun();
                    break;

                case EnumOperateType_Transfer.DownLoadFiles:
                    DispatcherHelper.OnUIThread(() =>
                    {
                        ShowLINEPromtLogon(2, new LINEPromptLogin(ViewModel, () =>
                        {
                            (ViewModel as ICareFone.ViewModel.IViewModel.INeedConvertViewModel<ViewDataModels.TransferViewData>).StartConvertData();
                        }, false));
                    });
                    break;
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only the download and push operations report progress. Others leave the percentages
            // unchanged.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.DownLoadFiles:
                    // Scaled by 100 before formatting, so a percent of 0.42 is passed as 42.
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent * 100);
                    break;

                case EnumOperateType_Transfer.PushingAndroid:
                    var runInfo = arg;
                    // A null run info leaves step 2's progress as it was.
                    if (runInfo != null)
                    {
                        ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedRunInfoProgress(runInfo);
                    }
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Init:
                case EnumOperateType_Transfer.StartAuthorize:
                case EnumOperateType_Transfer.GoogleLogin:
                    // For result 100024 this switch sets no error state on step 0 and opens no
                    // error view.
                    if (iresult == 100024)
                    {
                        break;
                    }
                    SetCurrentErrorProgress(0);
                    break;

                case EnumOperateType_Transfer.DownLoadFiles:
                    // Zero means no operation to retry. Only for result 100037 is the download
                    // itself passed on for the error view to retry.
                    EnumOperateType_Transfer retryOperate = 0;
                    if (iresult == 100037)
                    {
                        retryOperate = CurrentTransferView.CurrentOperate;
                    }
                    SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel, retryOperate);

                    break;

                case EnumOperateType_Transfer.PushingAndroid:
                case EnumOperateType_Transfer.MergingAndroid:
                case EnumOperateType_Transfer.ConvertingAndroid:
                case EnumOperateType_Transfer.CheckiOSToRestore:
                case EnumOperateType_Transfer.CheckAndroidConvertCondition:
                    SetCurrentErrorProgress(2);
                    // Step 2 failures retry through actRetryConvert, which checks the device
                    // before conversion starts again.
                    CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel, 0);
                    break;
            }
        }

        internal override void ShowSuccessView()
        {
            // This shows the backup success view and leaves SocialAppsHelper.CurrentTransferType
            // as it is.
            MainWindow.ChangeView(new Views.Backup.BackupSuccessView(ViewData), true);
        }

    }
}
