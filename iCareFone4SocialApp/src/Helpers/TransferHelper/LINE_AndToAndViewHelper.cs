/*
 * Runs a five-step progress screen for moving LINE data from a source device to a target device:
 * obtaining authorization, signing in to Google Drive, downloading the backup, reading source
 * device data, and transferring to the target. StartRun builds the QR authorization and Google
 * login views and opens step 0. OperateChanged then maps each incoming operation to a step index
 * and view, and ShowProgressSuccess moves on from authorization to login and from login back into
 * the view model's run. Failures mark the matching step, progress updates write into entries 2 to
 * 4, and OperateEnded sends analytics that include the downloaded database size. The step indexes
 * used here must stay in line with the count of 5 given in InitViewData.
 */
using System;
using System.IO;
using System.Windows;
using System.Collections.Generic;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using iCareFone4SocialApp.Views.Transfer;
using iCareFone4SocialApp.ViewDataModels;
using Microsoft.Win32;
using System.Windows.Controls;
using TS.ControlLib.Controls;
using Microsoft.VisualBasic;
using TS.ControlLib.Helpers;
using TS.Common.Helper; 
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class LINE_AndToAndViewHelper : TransferViewHelperBase
    {
        /// <summary>
        /// Built in StartRun and reused whenever an operation returns the screen to step 0 or 1, so
        /// they are null until StartRun has run.
        /// </summary>
        protected QRAuthorize _qRAuthorize;
        protected GoogleLogin _googleLogin;

        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // The 5 sets how many progress entries exist; every method below indexes entries 0 to
            // 4 directly, so changing this count means changing those indexes too.
            base.InitProgressAndViewModel(viewModel, 5);
        }

        internal override void UpdateUI()
        {
            // With an empty progress list nothing is filled in, so this only labels steps once
            // InitViewData has created them.
            if (ViewData.ProgressInfos.Count > 0)
            {
                var note_1 = AppViewHelper.GetAppResourceStr("note_1");
                var note_2 = AppViewHelper.GetAppResourceStr("note_2");
                var s_0 = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                var s_1 = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");
                // The "1." and "2." numbering is added to the two notes only when the layout is
                // not Arabic.
                if (!AppViewHelper.LanguageService.IsArab)
                {
                    s_0 = string.Format("1." + s_0);
                    s_1 = string.Format("2." + s_1);
                }

                // Steps 0 and 1 show the sync and privacy notes, while steps 2 to 4 show the
                // general notes.
                SetProgressInfoResource(0, "Obtain_Authorization", new List<string>() { s_0, s_1 }, " ");
                SetProgressInfoResource(1, "Sign_in_to_Google_Drive", new List<string>() { s_0, s_1 }, " ");
                SetProgressInfoResource(2, "Download_backup_data", new List<string>() { note_1, note_2 }, "Download_backup_data");
                SetProgressInfoResource(3, "get_android_source_device_data", new List<string>() { note_1, note_2 }, "getting_WhatsApp_data_from_android_source_device");
                SetProgressInfoResource(4, "transfer_to_the_target_device", new List<string>() { note_1, note_2 }, "transferring_data_to_the_target_device");
            }
        }

        internal override void StartRun()
        {
            _qRAuthorize = new QRAuthorize(ViewModel);
            _googleLogin = new GoogleLogin(ViewModel);
            // The first step is tied to the source device, DeviceID1.
            ChangeProgress(0, ((BackupViewData)ViewData).DeviceID1, _qRAuthorize);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Each operation selects the step to show: authorization operations go to step 0,
            // Google operations to step 1, the download to step 2, device reading to step 3, and
            // conversion or transfer to step 4.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetDeviceInfo:
                    this.OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.BackupAuthorize:
                case EnumOperateType_Transfer.BackupAuthorizeCancel:
                case EnumOperateType_Transfer.RestoreAuthorize:
                case EnumOperateType_Transfer.RestoreAuthorizeCancel:
                    this.ChangeProgress(0, null, _qRAuthorize);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                    this.ChangeProgress(1, null, _googleLogin);
                    break;
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                    GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104067);
                    this.ChangeProgress(2, null, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.GetViberAccountInfo:
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    // Both operations share step 3, but only GetViberAccountInfo sends its
                    // analytics event.
                    if (EnumOperateType_Transfer.GetViberAccountInfo == CurrentTransferView.CurrentOperate)
                    {
                        GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104040);
                    }
                    this.ChangeProgress(3, ((BackupViewData)ViewData).DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.ConvertViberData:
                case EnumOperateType_Transfer.ConvertData:
                case EnumOperateType_Transfer.ConvertDataForDecrypt:
                case EnumOperateType_Transfer.TransferMsg_Android:
                case EnumOperateType_Transfer.TransferMsgUpdate:
                    // Only two of the five operations in this group send an analytics event; all
                    // five show step 4 against the target device, DeviceID2.
                    switch (CurrentTransferView.CurrentOperate)
                    {
                        case EnumOperateType_Transfer.ConvertViberData:
                            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104079);
                            break;
                        case EnumOperateType_Transfer.ConvertData:
                            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104076);
                            break;
                    }
                    this.ChangeProgress(4, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
            }

            // This runs for every operation, including ones that matched no case above.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OperateEnded(arg1, arg2);

            // work out download size
            long backupfileSize = 0;

            // By default the size is read from
            // "<AndroidEncryptfolder>/db/<LINEAccountMid>.sqlite"; ConvertDataForDecrypt switches
            // this to the same file name under AndroidDecryptfolder.
            var dbDir = Path.Combine(((BackupViewData)ViewData).AndroidEncryptfolder, "db");
            var backupfileName = Path.Combine(dbDir, ViewData.LINEAccountMid + ".sqlite");
            if (arg1 == EnumOperateType_Transfer.ConvertDataForDecrypt)
            {
                // Download and Decrypt
                dbDir = Path.Combine(((BackupViewData)ViewData).AndroidDecryptfolder, "db");
                backupfileName = Path.Combine(dbDir, ViewData.LINEAccountMid + ".sqlite");
            }
            switch (arg1)
            {
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104074, ((BackupViewData)ViewData).MinRequiredSpace.ToString());
                    break;
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                case EnumOperateType_Transfer.ConvertDataForDecrypt:
                    // The size is reported only when the run ended with code 0; if the database
                    // file is missing, a size of 0 is sent.
                    if (arg2.Code == 0)
                    {
                        if (File.Exists(backupfileName))
                        {
                            backupfileSize = new FileInfo(backupfileName).Length;
                        }
                        GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104073, backupfileSize.ToStorage());
                    }
                    break;
            }
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);
            // Success of BackupAuthorize moves the screen to the Google login step, and success of
            // any Google operation hands control back to the view model's run, which carries on to
            // the next operation.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.BackupAuthorize:
                    this.ChangeProgress(1, null, _googleLogin);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                    ViewModel.StartRun();
                    break;
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    // The prompt view is created on the UI thread; its callback starts data
                    // conversion through the view model's INeedConvertViewModel interface once the
                    // prompt is completed.
                    DispatcherHelper.OnUIThread(() =>
                    {
                        ShowLINEPromtLogon(3, new LINEPromptLogin( ViewModel, () => {
                            (ViewModel as INeedConvertViewModel<TransferViewData>).StartConvertData();
                        }
                        ,false));
                    });   
                    break;
                // These manager operations need no follow-up here.
                case EnumOperateType_Transfer.TransferHistoryManager:
                case EnumOperateType_Transfer.TransferPhotosManager:
                case EnumOperateType_Transfer.TransferVideosManager:
                    break;
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            // Download and device-reading failures offer a retry of the whole run, while
            // conversion and transfer failures retry only the conversion. Authorization and Google
            // failures only mark their step and open no result view from here.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                    SetCurrentErrorProgress(2);
                    CurrentTransferView.ShowErrorResultView(base.actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.GetViberAccountInfo:
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    SetCurrentErrorProgress(3);
                    CurrentTransferView.ShowErrorResultView(base.actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.ConvertViberData:
                case EnumOperateType_Transfer.ConvertData:
                case EnumOperateType_Transfer.ConvertDataForDecrypt:
                case EnumOperateType_Transfer.TransferMsg_Android:
                case EnumOperateType_Transfer.TransferMsgUpdate:
                    SetCurrentErrorProgress(4);
                    CurrentTransferView.ShowErrorResultView(base.actRetryConvert, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.BackupAuthorize:
                case EnumOperateType_Transfer.BackupAuthorizeCancel:
                case EnumOperateType_Transfer.RestoreAuthorize:
                case EnumOperateType_Transfer.RestoreAuthorizeCancel:
                    SetCurrentErrorProgress(0);
                    break;
                case EnumOperateType_Transfer.GoogleLogin:
                case EnumOperateType_Transfer.GoogleLoginCancel:
                case EnumOperateType_Transfer.GoogleSpaceExceeded:
                case EnumOperateType_Transfer.GoogleDriveAuthorize:
                    // For result 100024 the Google step is left unmarked.
                    if (iresult != 100024)
                    {
                        SetCurrentErrorProgress(1);
                    }
                    break;
                default:
                    break;
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only steps 2, 3 and 4 receive progress here; other operations, including the other
            // step-4 operations, leave their entries unchanged.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetViberAccountInfo:
                case EnumOperateType_Transfer.GetDeviceInfoVIP:
                    // The null check keeps the bar from being formatted with a null.
                    RunInfo runInfo = arg;
                    if (runInfo != null)
                    {
                        ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(runInfo);
                    }
                    break;
                case EnumOperateType_Transfer.WhatsApp_DownLoad:
                    // The download reports a fraction, so it is scaled to a percentage first; for
                    // example, 0.42 becomes 42 before formatting.
                    ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent * 100);
                    break;
                case EnumOperateType_Transfer.ConvertViberData:
                    // ConvertViberData is the only operation that updates entry 4, and like step 3
                    // it takes its text from the RunInfo rather than from percent.
                    RunInfo runInfoRe = arg;
                    if (runInfoRe != null)
                    {
                        ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedRunInfoProgress(runInfoRe);
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
