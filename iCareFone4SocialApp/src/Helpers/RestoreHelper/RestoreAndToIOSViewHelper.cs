/*
 * Maps each operation the view model reports to one of two progress steps. Step 0 covers
 * decryption, folder lookup, conversion and preparing mobile files, and step 1 covers pushing the
 * user data file to the target device, DeviceID2. StartRun shows step 0 and then starts the view
 * model, and each later handler switches on CurrentTransferView.CurrentOperate, so all of them
 * read the same current operation. Two user prompts sit between phases: the attachment type view
 * after decryption, whose close starts conversion, and the step 1 prompt after conversion, which
 * comes before the push. A finished run switches to the backup success view.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Properties;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Business.Logs;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    /// <summary>
    /// View helper for restoring an Android backup to an iPhone: generate restore data, then push
    /// it to the device.
    /// </summary>
    public class RestoreAndToIOSViewHelper : TransferViewHelperBase
    {
        /// <summary>
        /// Holds the attachment type view created when decryption succeeds; each decrypt success
        /// replaces it with a new one.
        /// </summary>
        protected TransferAttachmentDataTypeView dataTypeView;

        #region 显示数据
        /// <summary>
        /// Two steps, then the BP104019 statistic for the current transfer type, reported on every
        /// call.
        /// </summary>
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Two steps; the indexes 0 and 1 used below must stay within this count.
            InitProgressAndViewModel(viewModel, 2);
            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104019, ""); //功能选择首次进入页面的总次数
        }

        internal override void UpdateUI()
        {
            // Step titles are set only when the steps exist; the verify tip below is set either
            // way.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string defaultNotifiction = AppViewHelper.GetAppResourceStr("donot_disconnect_device_during");
                string defaultNote = AppViewHelper.GetAppResourceStr("note_2");

                SetProgressInfoResource(0, "generate_restored_data", new List<string> { defaultNotifiction, defaultNote }, "generating_restore_data");
                SetProgressInfoResource(1, "restore_to_the_target_device", new List<string> { defaultNotifiction, defaultNote }, "restoring_to_target_device");
            }

            // The resource text must hold no {0}-style placeholder, since string.Format gets no
            // arguments here.
            ViewData.VerifyPhoneDescriptString = string.Format(AppViewHelper.GetAppResourceStr("Android_to_ios_verify_WhatsApp_account"));
            // Only WhatsApp gets the key tip; other apps keep the KeyDescriptString already in
            // ViewData.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                ViewData.KeyDescriptString = string.Format(AppViewHelper.GetAppResourceStr("The_key_verification_is_only_available_if_you_enab"));
            }

        }

        internal override void StartRun()
        {
            // The step is bound to no device yet; OperateChanged rebinds it to DeviceID2 once
            // mobile files are prepared.
            ChangeProgress(0, null, GetAnimationView(), true);

            // The view model starts only after step 0 is on screen, and its operation changes then
            // drive the handlers below.
            this.ViewModel.StartRun();
        }
        #endregion 显示数据

        /// <summary>
        /// 操作开始后界面如何切换
        /// </summary>
        /// <param name="arg2"></param>
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Each listed operation picks a step and the device it is bound to; unlisted
            // operations leave the current view as it is.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region 选择备份对话框
                case EnumOperateType_Transfer.SelectIOSBackup:
                    {
                        // The parameter is read as a device ID string; any other type gives null
                        // through the as cast.
                        OnChangedDeviceid(arg2.ParaObj as string);
                    }
                    break;
                #endregion
                #region 44. 备份数据解析，ADecryFolder文件夹指定、获取LINE ID所需变量，还原模式所需变量等（备份）
                case EnumOperateType_Transfer.DecryptIOSBackup:
                case EnumOperateType_Transfer.DecryptMDBackup:
                // All the preparing operations share step 0 with no device bound, so losing a
                // device here is not tied to either phone.
                case EnumOperateType_Transfer.GetDecryfolderPath:
                case EnumOperateType_Transfer.ConvertAndroidBackup:
                    {
                        ChangeProgress(0, null, GetAnimationView(), true);
                    }
                    break;
                #endregion
                // From here on step 0 tracks the target device, so its disconnect shows on this
                // step.
                case EnumOperateType_Transfer.StartRunsMobileFilesReady:
                    {
                        ChangeProgress(0, ViewData.DeviceID2, GetAnimationView(), true);
                    }
                    break;
                case EnumOperateType_Transfer.PushUserDataFileOperation:
                    {
                        // The push runs on step 1, bound to the target device DeviceID2.
                        ChangeProgress(1, ViewData.DeviceID2, GetAnimationView(), true);
                    }
                    break;
                default:
                    break;
            }

            // Runs after every case, including unlisted operations, against the device the current
            // view is bound to.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            #region UpdateProgress
            // Each operation writes only to its own step's bar. Operations not listed, such as
            // StartRunsMobileFilesReady, leave every bar unchanged.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region
                case EnumOperateType_Transfer.DecryptIOSBackup:
                    {
                        ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                // Conversion reports progress through RunInfo rather than a percentage.
                case EnumOperateType_Transfer.ConvertAndroidBackup://转换状态跟新
                    {
                        ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedRunInfoProgress(arg);
                    }
                    break;
                #endregion
                #region 58. 传输状态更新
                case EnumOperateType_Transfer.PushUserDataFileOperation:
                    {
                        ViewData.ProgressInfos[1].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                #endregion
            }
            #endregion
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            #region
            // The base handler runs first; then the failing operation decides which step is marked
            // as failed and what the try-again action does.
            switch (CurrentTransferView.CurrentOperate)
            {
                #region 
                case EnumOperateType_Transfer.StartRunsMobileFilesReady:
                    {
                        SetCurrentErrorProgress(0);

                        // Failing to prepare mobile files retries only the conversion.
                        CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel);
                    }
                    break;
                case EnumOperateType_Transfer.DecryptIOSBackup://获取数据错误
                case EnumOperateType_Transfer.DecryptMDBackup://获取数据错误
                case EnumOperateType_Transfer.GetDecryfolderPath://获取数据错误
                case EnumOperateType_Transfer.ConvertAndroidBackup://获取数据错误
                    {
                        // Decrypt, folder and conversion errors all mark step 0, the step they ran
                        // under.
                        SetCurrentErrorProgress(0);

                        // Data-reading errors offer no retry action (null).
                        CurrentTransferView.ShowErrorResultView(null, funcGetResultModel);
                    }
                    break;
                #endregion
                #region 备份、输入账户错误
                case EnumOperateType_Transfer.PushUserDataFileOperation:
                    {
                        // The push ran on step 1, so that step is marked as failed.
                        SetCurrentErrorProgress(1);

                        // A push failure retries by reopening the step 1 prompt instead of pushing
                        // again directly.
                        CurrentTransferView.ShowErrorResultView(new Action<object>((object o) =>
                        {
                            ShowPromtLogon(1);
                        })
                        , funcGetResultModel);
                    }
                    break;
                #endregion
                default:
                    break;
            }
            #endregion
        }

        /// <summary>
        /// The base runs first; then only decrypt and conversion successes open a prompt, and other
        /// operations need nothing here.
        /// </summary>
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);

            #region 
            switch (CurrentTransferView.CurrentOperate)
            {
                case EnumOperateType_Transfer.DecryptIOSBackup:
                    {
                        // After decryption the user picks attachment types; closing the view
                        // starts conversion.
                        dataTypeView = new TransferAttachmentDataTypeView(this.ViewModel, () =>
                        {
                            ((ViewModel) as INeedConvertViewModel<TransferViewData>).StartConvertData();
                           
                        });

                        // Shown on step 0, the step that was running the decryption.
                        ShowLINEPromtLogon(0, dataTypeView);
                    }
                    break;
                case EnumOperateType_Transfer.ConvertAndroidBackup:
                    {
                        // After conversion the user is prompted again before the push to the
                        // device.
                        ShowPromtLogon(1);
                    }
                    break;
            }
            #endregion
        }

        internal override void ShowSuccessView()
        {
            // Replaces the main window content with the success view, built from the same ViewData
            // that held the progress steps.
            MainWindow.ChangeView(new BackupSuccessView(ViewData), true);
        }

    }
}
