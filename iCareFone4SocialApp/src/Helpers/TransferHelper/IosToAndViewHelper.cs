/*
 * Drives the step display of a transfer from an iOS source to an Android target, with four
 * progress entries: back up the source (0), verify the target account (1), generate restore data
 * (2) and transfer to the target (3). Progress, error and success callbacks switch on
 * CurrentTransferView.CurrentOperate to choose a step index. When the WhatsApp install stage is
 * reached a trust dialog is shown for the source device. That dialog is closed on the middle event
 * for that stage and on any error. A successful LINE chats-and-attachments conversion opens an
 * attachment type view whose action pushes files.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Resources;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Foundation.Enums;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    public class IosToAndViewHelper : EndToEndKeyViewHelper
    {
        /// <summary>
        /// Made on successful LINE chats-and-attachments conversion; its action pushes the files to
        /// the target through the view model.
        /// </summary>
        protected TransferAttachmentDataTypeView dataTypeView;
        public override void InitViewData(AppBaseViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> viewModel)
        {
            // Four entries, so the step indices used below must be 0 to 3.
            InitProgressAndViewModel(viewModel, 4);
        }
        internal override void UpdateUI()
        {
            // Captions are only set once the entries exist; step 1 gets a single space as its
            // running text.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string Note_1 = AppViewHelper.GetAppResourceStr("note_1");//注:
                string Note_2 = AppViewHelper.GetAppResourceStr("note_2");//直接还原可能会发生还原失败，请参考 FAQs
                SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new List<string> { Note_1, Note_2 }, "backuping_whatsapp_data_source_device");//进度-> 正在备份源设备WhatsApp数据……
                SetProgressInfoResource(1, "verify_target_account", new List<string> { Note_1, Note_2 }, " ");//进度-> 正在验证目标设备WhatsApp账户……
                SetProgressInfoResource(2, "generate_restored_data", new List<string> { Note_1, Note_2 }, "generating_restore_data");//进度-> 正在生成恢复数据……
                SetProgressInfoResource(3, "transfer_to_the_target_device", new List<string> { Note_1, Note_2 }, "transferring_data_to_the_target_device");//进度-> 正在传输数据到目标设备……
            }
            // Format is called with no arguments, so the resource text is used as it stands.
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Verify_account_tip"));//从{0}还原数据到{1}需要输入目标设备WhatsApp账号绑定手机号码
        }
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.DeviceChanged:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                // Entering the install stage shows the backup step for the source device and opens
                // the trust dialog for its device context.
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    ChangeProgress(0, ViewData.DeviceID1, GetAnimationView());
                    DeviceContext device = ViewData.DeviceContext1 as DeviceContext;
                    ShowTrustDialogBox(device);
                    break;
                case EnumOperateType_Transfer.WhatsApp_General_AccountChanged_IOS_to_Android:
                    // Account verification on the target uses the end-to-end key view at step 1.
                    ChangeProgress(1, null, GetEndToEndGetKeyView());
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsAndAttachment://（LINE聊天记录+人脸贴图等附件）
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_IOS_to_Android://（只限LINE聊天记录）
                    ChangeProgress(2, null, GetAnimationView());
                    break;
                case EnumOperateType_Transfer.Transfering_IosToAndroid_WhatsApp:
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_Only:
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_And_Attachment:
                case EnumOperateType_Transfer.IosToAndroid_LINE_BackingUp:
                    // All transfer and LINE backing-up stages show step 3 against the target
                    // device (DeviceID2).
                    ChangeProgress(3, ViewData.DeviceID2, GetAnimationView());
                    break;
                default:
                    break;
            }
            // Runs after the step switch for every operation, against the device the current view
            // reports.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);//检查设备          
        }


        internal override void OperateMiddleChanged(object ss)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    // Closes the trust dialog opened when the install stage began; other middle
                    // events are ignored.
                    CloseTrustDialog();
                    break;
                default:
                    break;
            }
        }
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsAndAttachment://（LINE聊天记录+人脸贴图等附件）
                    // Only the LINE chats-and-attachments conversion has a follow-up; the view's
                    // action casts the view model to IPushFileViewModel and pushes the files.
                    dataTypeView = new TransferAttachmentDataTypeView(ViewModel, new Action(() =>
                    {
                        (ViewModel as IPushFileViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData>).PushFiles();
                    }));
                    // The logon prompt is shown at step 2, the conversion step, with the
                    // attachment type view.
                    ShowLINEPromtLogon(2, dataTypeView);
                    break;
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
            // The trust dialog is closed on any error, whatever the current operation, so a dialog
            // from the install stage does not stay open over the error view.
            CloseTrustDialog();
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    SetCurrentErrorProgress(0);
                    // An install-stage failure marks step 0 and offers a retry of the whole start.
                    CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsAndAttachment://（LINE聊天记录+人脸贴图等附件）
                case EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_IOS_to_Android://（只限LINE聊天记录）
                    SetCurrentErrorProgress(2);
                    // Conversion failures mark step 2 and offer no retry.
                    CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Transfering_IosToAndroid_WhatsApp:
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_Only:
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_And_Attachment:
                case EnumOperateType_Transfer.IosToAndroid_LINE_BackingUp:
                    SetCurrentErrorProgress(3);
                    // Transfer failures mark step 3 and offer a retry that pushes the files again.
                    CurrentTransferView.ShowErrorResultView(actRetryPushFiles, funcGetResultModel);
                    break;
                default:
                    break;
            }
        }
        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp:
                    ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_Only:
                case EnumOperateType_Transfer.Transfering_IosToAndroid_LINE_Chats_And_Attachment:
                    // LINE transfer progress comes from RunInfo and is skipped when it is null,
                    // which leaves the last shown value in place.
                    if (arg != null)
                    {
                        ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    }

                    break;

                default:
                    break;
            }
        }

    }
}
