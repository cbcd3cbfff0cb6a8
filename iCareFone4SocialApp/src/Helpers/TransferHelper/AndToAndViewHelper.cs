/*
 * Drives a three-step progress display for an Android-to-Android transfer on top of
 * AndToIosViewHelper. InitViewData creates the three progress entries and UpdateUI gives them
 * their resource texts. After that, each handler reads CurrentTransferView.CurrentOperate and maps
 * it to a step: 0 for the backup on the device in DeviceID1, 1 for reading that device's data, and
 * 2 for the work on the device in DeviceID2. OperateChanged moves the current step and
 * UpdateProgress fills in its value. ShowErrorResultView marks a step failed, and
 * ShowProgressSuccess continues to the file push. Operations that no switch lists change no step.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;

using iCareFone4SocialApp.Views.Transfer;

using System;
using System.Collections.Generic;

using TS.Common;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

using ICareFone.ViewModel.ViewDataModels;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Keeps the base helper's fields and views, such as _androidBackupView, actRetryStartRun and
    /// actRetryPushFiles, and overrides only how operations map onto its three steps.
    /// </summary>
    public class AndToAndViewHelper : AndToIosViewHelper
    {
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // The count 3 matches the indices 0 to 2 used by UpdateUI, OperateChanged,
            // ShowErrorResultView and UpdateProgress in this class.
            InitProgressAndViewModel(viewModel, 3);
        }
        internal override void UpdateUI()
        {
            // Skipped while the list is empty, so calling this before InitViewData sets no texts.
            if (this.ViewData.ProgressInfos.Count > 0)
            {
                string strNote1 = AppViewHelper.GetAppResourceStr("note_1");
                string strNote2 = AppViewHelper.GetAppResourceStr("note_2");

                // Each call takes a step index, a resource key, a list of notes and a second
                // resource key. The backup step gets an empty note list, while steps 1 and 2 share
                // the same two localized notes.
                this.SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new List<string>(), "backuping_whatsapp_data_source_device");
                this.SetProgressInfoResource(1, "get_android_source_device_data", new List<string>() { strNote1, strNote2 }, "getting_WhatsApp_data_from_android_source_device");
                this.SetProgressInfoResource(2, "transfer_to_the_target_device", new List<string>() { strNote1, strNote2 }, "transferring_data_to_the_target_device");
            }
        }
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Backup operations go to step 0 with the Android backup view, and they are the only
            // ones that pass false as the last argument. Detection and reading of the Android
            // source go to step 1, and push or restore operations go to step 2 on DeviceID2.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.IosBackupNow:
                case EnumOperateType_Transfer.AndBackupNow:
                    this.ChangeProgress(0, ((ICareFone.ViewModel.ViewDataModels.BackupViewData)ViewData).DeviceID1, _androidBackupView, false);
                    break;
                case EnumOperateType_Transfer.AndDetectAndroid:
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.Trans_AndDetectAndroid_SocialAPP:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                    this.ChangeProgress(1, ((ICareFone.ViewModel.ViewDataModels.BackupViewData)ViewData).DeviceID1, GetAnimationView(), true);
                    break;
                case EnumOperateType_Transfer.IosTransfering:
                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                case EnumOperateType_Transfer.T_Final_Duplicate:
                    this.ChangeProgress(2, ViewData.DeviceID2, GetAnimationView(), true);
                    break;
            }

            // Runs after every operation, including those no case matched, so the connection check
            // happens even when the step does not change.
            this.CheckCurrentDeviceConnect(arg2, this.CurrentTransferView.CurrentDeviceID);
        }
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // The base handling runs first, and the extra work below applies only once the source
            // data has been read.
            base.ShowProgressSuccess(arg2);

            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                    // The view's callback casts the view model to IPushFileViewModel with as and
                    // calls PushFiles, so the push to the target starts from this attachment-type
                    // view.
                    dataTypeView = new TransferAttachmentDataTypeView(this.ViewModel, delegate
                    {
                        (ViewModel as ICareFone.ViewModel.IViewModel.IPushFileViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData>).PushFiles();
                    });
                    // Passes index 1, the step of the operation that just succeeded.
                    ShowLINEPromtLogon(1, dataTypeView);
                    break;
            }
        }
        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            // Base error handling runs first, and only the operations below also mark a step
            // failed and show the result view. Read errors retry from the start through
            // actRetryStartRun, while push and restore errors retry only the push through
            // actRetryPushFiles.
            base.ShowErrorResultView(iresult, arg2);
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.AndDetectAndroid:
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.Trans_AndDetectAndroid_SocialAPP:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                    this.SetCurrentErrorProgress(1);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryStartRun, this.funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.IosTransfering:
                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                case EnumOperateType_Transfer.T_Final_Duplicate:
                    this.SetCurrentErrorProgress(2);
                    this.CurrentTransferView.ShowErrorResultView(this.actRetryPushFiles, this.funcGetResultModel);
                    break;
            }
        }
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // The percent argument is not used here, because the value comes from the RunInfo. A
            // null RunInfo leaves the step unchanged, and backup operations never update a bar
            // through this method.
            switch (this.CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.AndTransfering:
                case EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP:
                    {
                        RunInfo progress1 = arg;
                        if (progress1 != null)
                        {
                            this.ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedRunInfoProgress(progress1);
                        }
                    }
                    break;

                case EnumOperateType_Transfer.LINE_PushFilesIos:
                case EnumOperateType_Transfer.AndRestoring:
                    {
                        RunInfo progress = arg;
                        if (progress != null)
                        {
                            this.ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedRunInfoProgress(progress);
                        }
                    }
                    break;
            }
        }
    }
}
