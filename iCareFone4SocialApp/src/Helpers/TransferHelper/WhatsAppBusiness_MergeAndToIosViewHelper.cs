/*
 * Drives the seven progress rows of the merging WhatsApp Business Android-to-iOS transfer from
 * CurrentTransferView.CurrentOperate. InitViewData creates the rows, and UpdateUI fills in their
 * resource texts and tips. For each operation, OperateChanged picks the active row, its device and
 * its view. UpdateProgress writes that row's value, ShowErrorResultView marks the row failed and
 * chooses its retry, and ShowProgressSuccess starts the next stage. The trust dialog that
 * OperateChanged opens while waiting on the iOS device is closed by OperateMiddleChanged.
 */
using System.Windows;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Transfer;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Common;
using ICareFone.ViewModel.Helpers;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// WhatsApp Business helper for the merging Android to iOS transfer, with seven progress rows
    /// (0 to 6): source backup, Android data, target data, account verification, data generation,
    /// merging and restore.
    /// </summary>
    public class WhatsAppBusiness_MergeAndToIosViewHelper : AndToIosViewHelper
    {
        /// <summary>
        /// Every switch below indexes rows 0 to 6 directly, so this count and those indexes must
        /// change together.
        /// </summary>
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitProgressAndViewModel(viewModel, 7);
        }

        internal override void UpdateUI()
        {
            // Row texts are written only when rows exist, while the verification description is
            // set on every call. Each row gets a resource key, its tip lines and a second resource
            // key. Row 0 has no tips, and rows 1 to 6 share note_1 and note_2.
            if (ViewData.ProgressInfos.Count > 0)
            {
                var strTip1 = AppViewHelper.GetAppResourceStr("note_1");
                var strTip2 = AppViewHelper.GetAppResourceStr("note_2");
                SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new System.Collections.Generic.List<string>
                {},"backuping_whatsapp_data_source_device");
                SetProgressInfoResource(1, "get_android_source_device_data", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"getting_WhatsApp_data_from_android_source_device");
                SetProgressInfoResource(2, "Get_WhatsApp_data_from_the_target_device", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"Getting_WhatsApp_data_from_the_target_device");
                // Row 3 passes a single space where the other rows pass a second resource key.
                SetProgressInfoResource(3, "verify_whatsApp_backup_account", new System.Collections.Generic.List<string>
                {strTip1, strTip2}," ");
                SetProgressInfoResource(4, "generate_restored_data", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"generating_restore_data");
                SetProgressInfoResource(5, "Merge_WhatsApp_data", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"Merging_WhatsApp_data");
                SetProgressInfoResource(6, "restore_to_the_target_device", new System.Collections.Generic.List<string>
                {strTip1, strTip2},"restoring_to_target_device");
            }
            // string.Format is given only the resource text, so no placeholders are filled.
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
        }

        /// <summary>
        /// The row, device and view come from CurrentOperate alone; arg2 is read only in the ADB
        /// case.
        /// </summary>
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                // OperateAdb changes no row, only the device ID. The payload is read as a string,
                // and any other type arrives as null.
                case EnumOperateType_Transfer.OperateAdb:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;

                case EnumOperateType_Transfer.GetAndroidWhatsAppBackupData:
                case EnumOperateType_Transfer.GetAndroidiWatsAppBackupData:
                    // Rows 0 and 1 follow the Android source, DeviceID1, which is read through
                    // BackupViewData, so ViewData must be that type for these operations.
                    var pre0DeviceContext = ((BackupViewData)ViewData).DeviceID1;
                    // The final false argument is passed only for the backup row, which uses
                    // _androidBackupView instead of the shared animation view.
                    ChangeProgress(0, pre0DeviceContext, _androidBackupView,false);
                    break;

                case EnumOperateType_Transfer.GetAndroidWhatsAppBackupKey:
                case EnumOperateType_Transfer.RestoreWhatsAppToIphone:
                case EnumOperateType_Transfer.OperateExtractAndroidBackupKey:
                case EnumOperateType_Transfer.OperateGetVoiceInMsgDatabase:
                    var preDeviceContext = ((BackupViewData)ViewData).DeviceID1;
                    // Every row 1 stage shares the animation view, which rows 2 and 4 to 6 also
                    // use.
                    ChangeProgress(1, preDeviceContext, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    // Row 2 follows the iOS target, DeviceID2.
                    var iosDeviceContext = ViewData.DeviceID2;
                    ChangeProgress(2, iosDeviceContext, GetAnimationView());
                    // The trust prompt is opened for the iOS target when it is waited on.
                    // OperateMiddleChanged closes it again for the same operation.
                    DeviceContext dtContext = ViewData.DeviceContext2 as DeviceContext;
                    ShowTrustDialogBox(dtContext);
                    break;

                case EnumOperateType_Transfer.VerificationAndroidWhatsApp:
                case EnumOperateType_Transfer.VerifyAndChangeEmail:
                case EnumOperateType_Transfer.InputVerificationCode:
                case EnumOperateType_Transfer.ITunesBackupVerifyAndChangeEmail:
                case EnumOperateType_Transfer.ITunesBackupInputVerificationCode:
                case EnumOperateType_Transfer.VerificationWhatsAppEmail:
                case EnumOperateType_Transfer.OnChangeiOSOperatingSystem:
                case EnumOperateType_Transfer.OnChangeiOSWhatsApp:
                case EnumOperateType_Transfer.CreateCopyOfTargetBackupFile:
                case EnumOperateType_Transfer.OperateMergingCoreChatRecords:
                case EnumOperateType_Transfer.OperateMergingAttachmentFiles:
                case EnumOperateType_Transfer.OperateMergingDatabase_General:
                    // Every verification and merge-preparation operation shares row 3 with the key
                    // view, so that row keeps one screen across these steps.
                    ChangeProgress(3, null, GetKeyView());
                    break;

                // Row 4, data generation, covers the LINE database convert and export steps and
                // the plain Transfer step, with no device bound.
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                case EnumOperateType_Transfer.OperateExportLINETransferDatabase:
                case EnumOperateType_Transfer.Transfer:
                    ChangeProgress(4, null, GetAnimationView());
                    break;
                // Row 5 holds only the database merge itself; the merge-preparation steps above
                // stay on row 3.
                case EnumOperateType_Transfer.OperateMergingDatabase:
                    ChangeProgress(5, null, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.OperateBuildRestoreAppData:
                    // Building the restore data binds row 6 to the target device, DeviceID2. The
                    // merge's success path and this stage's retry both restart from this
                    // operation.
                    var preDeviceContext6 = ViewData.DeviceID2;
                    ChangeProgress(6, preDeviceContext6, GetAnimationView());
                    break;

                // The three restore operations all use row 6. Only the two that pass DeviceID2
                // bind the row to the target device.
                case EnumOperateType_Transfer.OperationRestoringPackageWhatsApp:
                    ChangeProgress(6, null, GetAnimationView());
                    break;

                case EnumOperateType_Transfer.RestoreDatabaFilesToAndroid:
                    var andTargetDeviceContext = ViewData.DeviceID2;
                    ChangeProgress(6, andTargetDeviceContext, GetAnimationView());
                    break;

            }
            // This runs after every switch outcome, so the connection check also covers operations
            // that change no row.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }
        /// <summary>
        /// Any operation other than the iOS wait makes this a no-op, and ss is never read.
        /// </summary>
        internal override void OperateMiddleChanged(object ss)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    {
                        CloseTrustDialog();
                        break;
                    }
            }

        }
        /// <summary>
        /// Only the listed operations update a row. Reports from rows 0 and 3, the LINE export,
        /// Transfer, OperateBuildRestoreAppData and the two key-extraction stages of row 1 are
        /// dropped.
        /// </summary>
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Writes go to fixed row indexes, so the rows must already exist from InitViewData.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.RestoreWhatsAppToIphone:
                case EnumOperateType_Transfer.OperateGetVoiceInMsgDatabase:
                    // These stages take their progress from the RunInfo, while the others use the
                    // percent value.
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                // Of the row 4 stages, only the conversion reports progress here.
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    ViewData.ProgressInfos[4].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.OperateMergingDatabase:
                    ViewData.ProgressInfos[5].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                // The package restore reads its progress from the RunInfo, like the row 1 stages,
                // while the Android database restore on the same row uses the percent.
                case EnumOperateType_Transfer.OperationRestoringPackageWhatsApp:
                    ViewData.ProgressInfos[6].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    break;
                case EnumOperateType_Transfer.RestoreDatabaFilesToAndroid:
                    ViewData.ProgressInfos[6].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
            }
        }

        /// <summary>
        /// Operations with no case here, such as the row 0 backup, get only the extended handler's
        /// work from this method.
        /// </summary>
        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // The extended base handler runs before the per-row error handling.
            ShowErrorResultViewEx(iresult, arg2);

            // The operation groups that OperateChanged maps to rows 1 to 6 appear here again, so
            // each failure marks the row that was active.
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.GetAndroidWhatsAppBackupKey:
                case EnumOperateType_Transfer.RestoreWhatsAppToIphone:
                case EnumOperateType_Transfer.OperateExtractAndroidBackupKey:
                case EnumOperateType_Transfer.OperateGetVoiceInMsgDatabase:
                    // Rows 1 and 2 offer actRetryStartRun as their retry, and every case in this
                    // switch passes the same funcGetResultModel.
                    SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.WaitCloseiOSDevice:
                    SetCurrentErrorProgress(2);
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.VerificationAndroidWhatsApp:
                case EnumOperateType_Transfer.VerifyAndChangeEmail:
                case EnumOperateType_Transfer.InputVerificationCode:
                case EnumOperateType_Transfer.ITunesBackupVerifyAndChangeEmail:
                case EnumOperateType_Transfer.ITunesBackupInputVerificationCode:
                case EnumOperateType_Transfer.VerificationWhatsAppEmail:
                case EnumOperateType_Transfer.OnChangeiOSOperatingSystem:
                case EnumOperateType_Transfer.OnChangeiOSWhatsApp:
                case EnumOperateType_Transfer.CreateCopyOfTargetBackupFile:
                case EnumOperateType_Transfer.OperateMergingCoreChatRecords:
                case EnumOperateType_Transfer.OperateMergingAttachmentFiles:
                case EnumOperateType_Transfer.OperateMergingDatabase_General:
                    // Results 100024, 100038 and 100039 leave the verification row out of the
                    // error state and show no result view, so the user can keep going on the
                    // verification screen.
                    if (iresult != 100024 && iresult != 100038 && iresult != 100039)
                    {
                        SetCurrentErrorProgress(3);
                    }
                    break;
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                case EnumOperateType_Transfer.OperateExportLINETransferDatabase:
                case EnumOperateType_Transfer.Transfer:
                    SetCurrentErrorProgress(4);
                    // A null retry action is passed for these stages, so the result view is given
                    // no retry here.
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.OperateMergingDatabase:
                    SetCurrentErrorProgress(5);
                    // A failed merge retries through actRetryMergeDatabase, not the start-run
                    // retry.
                    CurrentTransferView.ShowErrorResultView(actRetryMergeDatabase, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.OperateBuildRestoreAppData:
                    SetCurrentErrorProgress(6);
                    // Retry rebuilds the restore data only, starting from
                    // OperateBuildRestoreAppData. It casts ViewModel to
                    // WhatsAppBusiness_MergeTransferAndToiOSViewModel.
                    CurrentTransferView.ShowErrorResultView(pro =>
                    {
                        (ViewModel as WhatsAppBusiness_MergeTransferAndToiOSViewModel<TransferViewData>)
                            .UpdateFiles(EnumOperateType_Transfer.OperateBuildRestoreAppData);
                    }, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.OperationRestoringPackageWhatsApp:
                    // A failed package restore marks row 6 but offers no retry action.
                    SetCurrentErrorProgress(6);
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.RestoreDatabaFilesToAndroid:
                    SetCurrentErrorProgress(6);
                    CurrentTransferView.ShowErrorResultView(pro =>
                    {
                        // Retry here shows the row 6 prompt again rather than rerunning the
                        // restore directly.
                        ShowPromtLogon(6);
                    }, funcGetResultModel);
                    break;
            }
        }

        /// <summary>
        /// Forwards unchanged to the base handler; ShowErrorResultView calls it first for every
        /// result.
        /// </summary>
        public override void ShowErrorResultViewEx(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultViewEx(iresult, arg2);
        }

        /// <summary>
        /// Each success starts what follows: the LINE conversion starts the merge, the merge waits
        /// on the attachment-type choice, and the finished package restore shows the row 6 prompt.
        /// Any other operation does nothing here.
        /// </summary>
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                // ViewModel must be a MergeDatabaseViewModel<TransferViewData> here, since the
                // result of the as-cast is called without a null check.
                case EnumOperateType_Transfer.OperateConvertLINETransferDatabase:
                    (ViewModel as MergeDatabaseViewModel<TransferViewData>).StartMergeDatabase();
                    break;
                case EnumOperateType_Transfer.OperateMergingDatabase:
                    // After the merge, the user first picks the attachment data types. The restore
                    // data is built only when that view calls back.
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, () =>
                    {
                        (ViewModel as WhatsAppBusiness_MergeTransferAndToiOSViewModel<TransferViewData>)
                            .UpdateFiles(EnumOperateType_Transfer.OperateBuildRestoreAppData);
                    });
                    // ShowLINEPromtLogon puts the picker on row 5, and the view is kept in
                    // dataTypeView, so only its callback moves on to building the row 6 data.
                    ShowLINEPromtLogon(5, dataTypeView);
                    break;
                case EnumOperateType_Transfer.OperationRestoringPackageWhatsApp:
                    // A finished package restore ends in the same row 6 prompt that the Android
                    // restore's retry shows.
                    ShowPromtLogon(6);
                    break;
            }
        }
    }
}
