/*
 * Maps the iPhone-to-iPhone transfer's operations onto two progress entries, one for the source
 * backup and one for the restore. InitViewData sizes the list and UpdateUI labels it.
 * OperateChanged then switches the visible step and view as operations arrive, and UpdateProgress
 * fills the matching bar. The trust dialog is opened in OperateChanged when InstalledWhatsApp
 * arrives and closed by OperateMiddleChanged or ShowErrorResultView. When the backup succeeds,
 * ShowProgressSuccess prompts the logon for step 1. When a step fails, ShowErrorResultView marks
 * it and picks its retry action.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using System;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Foundation.Enums;


namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Two-step iPhone to iPhone screen: backing up the source, then restoring to the target. The
    /// restore reuses the Transfering_AndroidToIOS_WhatsApp operation.
    /// </summary>
    public class IosToIosViewHelper : TransferViewHelperBase
    {

        public override void InitViewData(AppBaseViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> viewModel)
        {
            // Two progress entries; every index used below is 0 or 1.
            InitProgressAndViewModel(viewModel, 2);

        }

        internal override void UpdateUI()
        {
            if (ViewData.ProgressInfos.Count > 0)
            {
                string Note_1 = AppViewHelper.GetAppResourceStr("note_1");//注:
                string Note_2 = AppViewHelper.GetAppResourceStr("note_2");//直接还原可能会发生还原失败，请参考 FAQs
                // Unlike the Android flow, the backup step here carries both notes, so step 0
                // shows the same note text as the restore step.
                SetProgressInfoResource(0, "backup_whatsapp_data_source_device", new List<string> { Note_1, Note_2 }, "backuping_whatsapp_data_source_device");//进度-> 正在备份源设备WhatsApp数据……
                SetProgressInfoResource(1, "restore_to_the_target_device", new List<string> { Note_1, Note_2 }, "restoring_to_target_device");//进度-> 正在还原WhatsApp数据到目标设备……
            }
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("logged_in_WhatsApp_before_restoring"));//进行还原之前，请在目标设备退出WhatsApp，或关闭应用
        }
        /// <summary>
        /// Middle updates are only used to close the trust dialog once InstalledWhatsApp is
        /// reported; every other operation is ignored here.
        /// </summary>
        internal override void OperateMiddleChanged(object ss)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    CloseTrustDialog();
                    break;
                default:
                    break;
            }
        }
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
             switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.DeviceChanged:
                    OnChangedDeviceid(arg2.ParaObj as string);
                    break;
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    // InstalledWhatsApp stands for the source backup phase, so step 0 is bound to
                    // DeviceID1.
                    ChangeProgress(0, ViewData.DeviceID1, GetAnimationView());
                    // The as cast gives null when DeviceContext1 is not a DeviceContext, and that
                    // null is what ShowTrustDialogBox then receives.
                    DeviceContext d = ViewData.DeviceContext1 as DeviceContext;
                    ShowTrustDialogBox(d);
                    break;
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                     // Restore runs against the target device, so the connection check in this
                     // method watches DeviceID2.
                     ChangeProgress(1, ViewData.DeviceID2, GetAnimationView());
                    break;     
                default:
                    break;
            }
             // The connection check runs after the switch for any operation, including
             // DeviceChanged and operations the switch ignores.
             CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);//检查设备
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            switch (CurrentTransferView.CurrentOperate)
            {
                // The backup bar takes the raw percent, not the RunInfo as the Android backup
                // steps do.
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                    ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    break;
                default:
                    break;
            }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);
            // The trust dialog is closed on any error, before the operation is looked at, so a
            // failure at any stage leaves no trust prompt open.
            CloseTrustDialog();
            // A failed restore retries by showing the logon prompt for step 1 again, not by
            // restarting the run.
            var errorAction = new Action<object>(o => { ShowPromtLogon(1); });
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.InstalledWhatsApp:
                   SetCurrentErrorProgress(0);                                  
                   // A failed backup offers a full restart of the run through actRetryStartRun.
                   CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    break;
                case EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp:
                    SetCurrentErrorProgress(1);
                    CurrentTransferView.ShowErrorResultView(errorAction, funcGetResultModel);
                    break;            
                default:
                    break;
            }
        }

        /// <summary>
        /// When the backup succeeds, the user is prompted to log out of WhatsApp on the target
        /// before step 1 starts.
        /// </summary>
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);
            switch (CurrentTransferView.CurrentOperate)
            {
                // Only a finished backup moves the flow on; a finished restore gets the base
                // success handling and nothing more.
                case EnumOperateType_Transfer.InstalledWhatsApp:
                    ShowPromtLogon(1);
                    break;               
                default:
                    break;
            }
        }


    }
}
