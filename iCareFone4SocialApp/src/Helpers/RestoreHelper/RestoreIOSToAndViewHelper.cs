/*
 * Maps the operations of a restore with end-to-end key verification to three progress steps. Step
 * 0 shows the get-key view, step 1 covers decryption and preparing key verification, and step 2
 * transfers the data to the target device, DeviceID2. Each handler switches on
 * CurrentTransferView.CurrentOperate, so all of them read the same current operation. When key
 * verification succeeds, the attachment type view is shown on step 1, and its close action pushes
 * the files. StartRun and ShowSuccessView are not overridden here, and RestoreAndToAndViewHelper
 * reuses this class unchanged.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    /// <summary>
    /// Restore to Android with end-to-end key verification: verify account, generate data, transfer
    /// to target.
    /// </summary>
    public class RestoreIOSToAndViewHelper : EndToEndKeyViewHelper
    {
        /// <summary>
        /// Holds the attachment type view created when key verification succeeds; each success
        /// replaces it with a new one.
        /// </summary>
        protected TransferAttachmentDataTypeView dataTypeView;

        #region showdata
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Three steps; the indexes 0 to 2 used below must stay within this count.
            InitProgressAndViewModel(viewModel, 3);
        }

        internal override void UpdateUI()
        {
            // Step titles are set only when the steps exist; the verify tip below is set either
            // way.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string defaultNotifiction = AppViewHelper.GetAppResourceStr("donot_disconnect_device_during");
                string defaultNote = AppViewHelper.GetAppResourceStr("note_2");

                SetProgressInfoResource(0, "verify_target_account", new List<string> { defaultNotifiction, defaultNote }, " ");
                SetProgressInfoResource(1, "generate_restored_data", new List<string> { defaultNotifiction, defaultNote }, "generating_restore_data");
                SetProgressInfoResource(2, "transfer_to_the_target_device", new List<string> { defaultNotifiction, defaultNote }, "transferring_data_to_the_target_device");
            }

            // The resource text must hold no {0}-style placeholder, since string.Format gets no
            // arguments here.
            string verifyDescript = string.Format(AppViewHelper.GetAppResourceStr("Verify_account_tip"));
            // In GB WhatsApp mode the tip names plain WhatsApp, except for the GB-to-GB Android
            // restore, which keeps the GB name.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp && ViewData.TransferType != "Restore_GBtoGBAtoA")
            {
                // Every occurrence of the name that GetAppName returns is swapped, not just the
                // first one.
                verifyDescript = verifyDescript.Replace(ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppName(), "WhatsApp");
            }
            ViewData.VerifyPhoneDescriptString = verifyDescript;
        }
        #endregion showdata

        /// <summary>
        /// 操作开始后界面如何切换
        /// </summary>
        /// <param name="arg2"></param>
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Operations not listed leave the view as it is; the device check below still runs for
            // them.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region [29. 点击备份`` altBackup.xlsx解析 ``选择备份]
                case EnumOperateType_Transfer.SelectIOSBackup:
                    {
                        // The parameter is read as a device ID string; any other type gives null
                        // through the as cast.
                        OnChangedDeviceid(arg2.ParaObj as string);
                    }
                    break;
                #endregion [29. 点击备份`` altBackup.xlsx解析 ``选择备份]
                #region [验证目标获取 getkey页面]
                case EnumOperateType_Transfer.StartGetKeyViewOperation:
                    {
                        // Step 0 is bound to no device while the get-key view is shown.
                        ChangeProgress(0, null, GetEndToEndGetKeyView(), true);
                    }
                    break;
                #endregion [验证目标获取 getkey页面]
                #region [79 creat新文件夹等操作，生成验证视图需要的数据，API接口调用，获取AutoConfigueCode]
                // Decryption runs under step 1, "generate", and not under step 0, the verify step.
                case EnumOperateType_Transfer.DecryptIOSBackup:
                case EnumOperateType_Transfer.CreatNewFolderAndBackupPath:
                case EnumOperateType_Transfer.StartEndToEndGetKeyViewOperation:
                    {
                        ChangeProgress(1, null, GetAnimationView(), true);
                    }
                    break;
                #endregion [79 creat新文件夹等操作，生成验证视图需要的数据，API接口调用，获取AutoConfigueCode]
                #region [73. 备份解析成功，发送备份到目标设备 Runs77备份到目标设备 转移界面]
                case EnumOperateType_Transfer.PushBackupLoadingView:
                case EnumOperateType_Transfer.DbRunTransformationTool:
                case EnumOperateType_Transfer.StartConvertViewData:
                case EnumOperateType_Transfer.PushBackupToTargetDevice:
                    {
                        // All transfer operations bind step 2 to the target device DeviceID2, so
                        // losing that phone shows on this step.
                        ChangeProgress(2, ViewData.DeviceID2, GetAnimationView(), true);
                    }
                    break;
                #endregion [73. 备份解析成功，发送备份到目标设备 Runs77备份到目标设备 转移界面]
                default:
                    break;
            }

            // Runs after every case, against the device the current view is bound to.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            // An error during StartGetKeyViewOperation gets only the base handling, since it has
            // no case below.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region 显示进度失败
                //79 creat新文件夹等操作，生成验证视图需要的数据，API接口调用，获取AutoConfigueCode失败
                case EnumOperateType_Transfer.DecryptIOSBackup:
                case EnumOperateType_Transfer.CreatNewFolderAndBackupPath:
                case EnumOperateType_Transfer.StartEndToEndGetKeyViewOperation:
                    {
                        SetCurrentErrorProgress(1);

                        // Failures in decryption or key preparation offer no try-again action
                        // (null).
                        CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    }
                    break;
                //73. 备份解析成功，发送备份到目标设备 Runs77备份到目标设备 转移界面失败
                case EnumOperateType_Transfer.PushBackupLoadingView:
                case EnumOperateType_Transfer.DbRunTransformationTool:
                case EnumOperateType_Transfer.StartConvertViewData:
                case EnumOperateType_Transfer.PushBackupToTargetDevice:
                    {
                        SetCurrentErrorProgress(2);
                        // Transfer failures retry the push with actRetryPushFiles instead of
                        // restarting the whole run.
                        CurrentTransferView.ShowErrorResultView(actRetryPushFiles, funcGetResultModel);
                    }
                    break;
                #endregion 显示进度失败
                default:
                    break;
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            #region UpdateProgress
            // DecryptIOSBackup passes its percentage to step 1, while the transformation
            // operations read their progress from RunInfo on step 2. PushBackupToTargetDevice and
            // PushBackupLoadingView update no bar here.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region [79 验证目标账户 成功 更新进度]
                case EnumOperateType_Transfer.DecryptIOSBackup:
                    {
                        ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                #endregion 
                #region [73. 获取Device.xml里面的分析的成功信息，还原数据RunInfo成功 ]
                case EnumOperateType_Transfer.DbRunTransformationTool:
                case EnumOperateType_Transfer.StartConvertViewData:
                    {                  
                        // Null RunInfo updates are skipped, so the bar keeps its last value.
                        if (null != arg)
                        {
                            ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                        }
                    }
                    break;
                #endregion
            }
            #endregion
        }

        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            // The base is not called here, unlike the other handlers.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region [完成后 跳出滑动界面]
                case EnumOperateType_Transfer.StartEndToEndGetKeyViewOperation:
                    {
                        // After key verification the user picks data types; closing the view
                        // pushes the files.
                        dataTypeView = new TransferAttachmentDataTypeView(this.ViewModel, () =>
                        {
                            ((ViewModel) as IPushFileViewModel<TransferViewData>).PushFiles();
                        });

                        // Shown on step 1, the step that ran the decryption and key preparation.
                        ShowLINEPromtLogon(1, dataTypeView);
                    }
                    break;
                #endregion [完成后 跳出滑动界面]
            }
        }


    }
}
