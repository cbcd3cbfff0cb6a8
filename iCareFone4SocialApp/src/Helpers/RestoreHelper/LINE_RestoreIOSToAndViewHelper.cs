/*
 * Runs the LINE restore from an iOS backup to Android as five progress steps: conversion (0),
 * Google Drive sign-in (1), text data (2), multimedia data (3) and a closing success step (4).
 * OperateChanged, UpdateProgress, ShowProgressSuccess and ShowErrorResultView each map operations
 * onto these indices, so they must stay in line with the titles that UpdateUI assigns. Successes
 * chain the flow forward: a finished iOS decrypt opens a sign-in prompt, a finished sign-in starts
 * the Google upload, and a finished upload prompts before conversion starts. StartRun must run
 * before any step that shows the GoogleLogin view, and the view model must be a
 * LINE_IosToAndViewModel.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Properties;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TS.ControlLib.Helpers;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Business.Logs;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    public class LINE_RestoreIOSToAndViewHelper : LINEViewHelperBase
    {
        /// <summary>
        /// Google sign-in view shown at step 1; StartRun replaces it with a new instance on every
        /// run.
        /// </summary>
        protected GoogleLogin _googleLogin; //google登陆

        #region 显示数据
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            // Creates five steps, and every ChangeProgress, SetProgressInfoResource and
            // SetCurrentErrorProgress call in this helper indexes within 0 to 4.
            InitProgressAndViewModel(viewModel, 5);
        }

        internal override void UpdateUI()
        {
            // Skipped when no steps exist yet, since the calls below address steps 0 to 4
            // directly.
            if (ViewData.ProgressInfos.Count > 0)
            {
                string defaultNotifiction = AppViewHelper.GetAppResourceStr("note_1");
                string defaultNote = AppViewHelper.GetAppResourceStr("note_2");
                string note_5 = AppViewHelper.GetAppResourceStr("Please_do_not_sync_data_while_using_this_feature_t");
                string note_6 = AppViewHelper.GetAppResourceStr("We_value_your_privacy_and_data_security_and_won_t_");
                if (!AppViewHelper.LanguageService.IsArab)
                {
                    note_5 = string.Format("1." + note_5);
                    note_6 = string.Format("2." + note_6);
                }

                // Each step gets a title key, the same two notes and a last resource key, which is
                // blank for steps 1 and 4.
                SetProgressInfoResource(0, "Convert_data_formats", new List<string> { defaultNotifiction, defaultNote }, "Converting_iOS_backup_to_Android_backup");
                SetProgressInfoResource(1, "Sign_in_to_Google_Drive", new List<string> { defaultNotifiction, defaultNote }, " ");
                SetProgressInfoResource(2, "Restore_text_data", new List<string> { defaultNotifiction, defaultNote }, "Restoring_text_data");
                SetProgressInfoResource(3, "Restore_multimedia_data", new List<string> { defaultNotifiction, defaultNote }, "Restoring_multimedia_data ");
                SetProgressInfoResource(4, "Restore_successfully", new List<string> { defaultNotifiction, defaultNote }, "  ");
            }
        }

        internal override void StartRun()
        {
            // Created before the run starts because step 1 shows this instance once the view model
            // reaches a sign-in operation.
            _googleLogin = new GoogleLogin(this.ViewModel);
            // Puts step 0 on screen for DeviceID1 with the animation view, then starts the view
            // model.
            ChangeProgress(0, ((BackupViewData)ViewData).DeviceID1, GetAnimationView(), true);
            this.ViewModel.StartRun();
        }
        #endregion 显示数据


        /// <summary>
        /// 操作开始后界面如何切换
        /// </summary>
        /// <param name="arg2"></param>
        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            // Every case keys on the transfer view's current operation, not on arg2.
            var operation = CurrentTransferView.CurrentOperate;

            switch (operation)
            {
                #region 23. 选择altrabackup.xlsx文件
                case EnumOperateType_Transfer.SelectIOSBackup:
                    {
                        // ParaObj is taken as the chosen device id; a non-string value arrives as
                        // null.
                        OnChangedDeviceid(arg2.ParaObj as string);
                    }
                    break;
                #endregion
                #region 28. 解密中，获取解密所需要Key
                case EnumOperateType_Transfer.DecryptIOSBackup://备份数据解密
                case EnumOperateType_Transfer.DecryptMDBackup://解密MD备份
                    {
                        // Only the iOS decrypt sends a GA event; the MD decrypt shares the step 0
                        // screen without one.
                        if (EnumOperateType_Transfer.DecryptIOSBackup == CurrentTransferView.CurrentOperate)
                        {
                            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104019, "");//IOS备份和MD备份的分开统计，统计IOS备份
                        }
                        ChangeProgress(0, null, GetAnimationView(), true); //备份解密中页面
                    }
                    break;
                #endregion
                #region [48. InputLINEAccount]
                case EnumOperateType_Transfer.InputLINEAccount:
                case EnumOperateType_Transfer.StartGoogleLoginMontly:
                case EnumOperateType_Transfer.ConfigCloudMontly:
                    // All three sign-in operations show, at step 1, the GoogleLogin view that
                    // StartRun created.
                    ChangeProgress(1, null, _googleLogin, true);
                    break;
                #endregion
                #region [GoogleLogin montly]
                case EnumOperateType_Transfer.GoogleLoginMontly:
                    GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104080, ""); //发生聊天记录恢复的数量
                    // The Google upload runs under step 2 after its GA event is sent.
                    ChangeProgress(2, null, GetAnimationView(), true);
                    break;
                #endregion
                #region 63. IOS数据解密成功之后开始转换数据
                case EnumOperateType_Transfer.StartConvertViewData:
                case EnumOperateType_Transfer.CovertingData:
                case EnumOperateType_Transfer.CovertingExternalData:
                case EnumOperateType_Transfer.StartConvertMDData:
                case EnumOperateType_Transfer.ConvertMDData:
                    {
                        // Start of conversion and main conversion send separate events, and the
                        // external and MD conversions send none; all five show step 3 for
                        // DeviceID2.
                        if (CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.StartConvertViewData)
                        {
                            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104079, ""); //转换数据流程开始
                        }
                        else if (CurrentTransferView.CurrentOperate == EnumOperateType_Transfer.CovertingData)
                        {
                            GAHelper.ReportTransferGA(ViewData.TransferType, GAHelper.BP104076, "");
                        }
                        ChangeProgress(3, ViewData.DeviceID2, GetAnimationView(), true);
                    }
                    break;
                #endregion
                default:
                    break;
            }

            // Runs after every operation, whichever case matched, to check the connection of the
            // current device.
            CheckCurrentDeviceConnect(arg2, CurrentTransferView.CurrentDeviceID);
        }

        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            base.OperateEnded(arg1, arg2);

            long fileLength = 0;
            // Path of the converted database: AndroidDecryptfolder, then new_db, then
            // LINEAccountMid plus .sqlite. It is built on every call but only used in the branch
            // below.
            var dbPath = Path.Combine(Path.Combine(((BackupViewData)this.ViewData).AndroidDecryptfolder, "new_db"), this.ViewData.LINEAccountMid + ".sqlite");
            // Only an external-data conversion that ends with ReturnHomePage reports the size; a
            // missing database file is reported as a length of 0 through ToStorage.
            if (arg1 == EnumOperateType_Transfer.CovertingExternalData && arg2.Code == (int)TransaStatus.ReturnHomePage)
            {
                if (File.Exists(dbPath))
                {
                    fileLength = (new FileInfo(dbPath)).Length;
                }
                GAHelper.ReportTransferGA(this.ViewData.TransferType, GAHelper.BP104073, TS.Common.Helper.StorageExtension.ToStorage(fileLength));
            }
        }

        #region UpdateProgress
        internal override void ShowProgressSuccess(RunInfo arg2)
        {
            base.ShowProgressSuccess(arg2);

            switch (CurrentTransferView.CurrentOperate)
            {
                #region 选择IOS备份成功等待地提示弹框
                // After a successful iOS decrypt, a prompt is shown on the UI thread at step 0.
                // Its action opens the Google authorization tips dialog and moves to step 1 only
                // when that dialog returns true, so false or null leaves the screen unchanged. A
                // successful MD decrypt shows nothing here.
                case EnumOperateType_Transfer.DecryptIOSBackup://选择了备份之后只有一个点击步骤
                    {
                        //获取密钥提示
                        DispatcherHelper.OnUIThread(() => {
                            Action act = () => { 
                                CtlLineAuthorizeGoogleTips uc = new CtlLineAuthorizeGoogleTips();
                                WinDialog.ShowDialog(uc,810);                             
                                if (true==uc.DialogResult)
                                {
                                    ChangeProgress(1, null, _googleLogin, true);
                                }                  
                            };
                            ShowLINEPromtLogon(0, new LINEPromptLogin(this.ViewModel, act, true));                     
                        });
                    }
                    break;
                #endregion 选择IOS备份成功等待地提示弹框

                #region runtrans 前提示，获取授权登陆 montly
                case EnumOperateType_Transfer.InputLINEAccount:
                case EnumOperateType_Transfer.StartGoogleLoginMontly:
                case EnumOperateType_Transfer.ConfigCloudMontly:
                    {
                        (this.ViewModel as LINE_IosToAndViewModel<TransferViewData>).UploadLINEGoogleDatabase(EnumOperateType_Transfer.GoogleLoginMontly);
                    }
                    break;
                #endregion runtrans 前提示，获取授权登陆 montly

                #region 转换提示弹框,弹出了转换对话框之后开始转换数据
                // After the upload, a prompt is shown at step 2, and its action starts the data
                // conversion through INeedConvertViewModel.
                case EnumOperateType_Transfer.GoogleLoginMontly:
                    {
                        DispatcherHelper.OnUIThread(() =>
                        {
                            Action act = () =>
                            {
                                ((ViewModel) as INeedConvertViewModel<TransferViewData>).StartConvertData();
                            };
                            ShowLINEPromtLogon(2, new LINEPromptLogin(this.ViewModel, act, false));
                        });
                    }
                    break;
                #endregion 
            }
        }

        internal override void UpdateProgress(double percent, RunInfo arg)
        {
            // Only three operations move a progress bar; progress for any other operation is
            // ignored.
            var operation = CurrentTransferView.CurrentOperate;

            #region UpdateProgress
            switch (operation)
            {
                #region 28. 识别所选备份界面
                case EnumOperateType_Transfer.DecryptIOSBackup:
                    {
                        // Decrypt progress is formatted as it arrives, with no scaling.
                        ViewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
                    }
                    break;
                #endregion
                #region 63. 转换分析百分比
                case EnumOperateType_Transfer.StartConvertViewData:
                    {
                        var convertOps = arg;
                        // Conversion progress comes from the RunInfo rather than percent, and a
                        // null RunInfo leaves step 3 unchanged.
                        if (convertOps != null)
                            ViewData.ProgressInfos[3].Progress = AppViewHelper.FormattedRunInfoProgress(convertOps);
                    }
                    break;
                #endregion
                #region [--- 50. Runtrans 开始传输数据]
                case EnumOperateType_Transfer.GoogleLoginMontly:
                    {
                        // Upload progress is scaled by 100 before formatting, unlike the decrypt
                        // step, so a value of 0.42 is passed on as 42.
                        ViewData.ProgressInfos[2].Progress = AppViewHelper.FormattedProgress(percent * 100);
                    }
                    break;
                #endregion
            }
            #endregion
        }

        #endregion

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            var operation = CurrentTransferView.CurrentOperate;

            #region ShowErrorResultView
            switch (operation)
            {
                #region 选择备份文件报错显示界面
                case EnumOperateType_Transfer.DecryptIOSBackup:
                case EnumOperateType_Transfer.DecryptMDBackup:
                    {
                        // A decrypt failure marks step 0 and offers a retry of the whole run.
                        SetCurrentErrorProgress(0);

                        CurrentTransferView.ShowErrorResultView(actRetryStartRun, funcGetResultModel);
                    }
                    break;
                #endregion
                #region 获取私钥报错显示界面
                //获取私钥报错显示界面
                case EnumOperateType_Transfer.InputLINEAccount:
                case EnumOperateType_Transfer.StartGoogleLoginMontly:
                case EnumOperateType_Transfer.ConfigCloudMontly:
                    {
                        //GoogleLogin Failure
                        if (iresult != (int)TransaStatus.LINE_ConfigureCloudFailed)
                        {
                            // LINE_ConfigureCloudFailed leaves step 1 unmarked; for sign-in errors
                            // this method shows no failure view of its own.
                            SetCurrentErrorProgress(1);
                        }                       
                    }
                    break;
                case EnumOperateType_Transfer.GoogleLoginMontly:
                    {
                        // The failure view receives the current operation only for
                        // OpenGooglePagePathFailed, otherwise the enum default.
                        EnumOperateType_Transfer operate = default(EnumOperateType_Transfer);
                        if (iresult == (int)TransaStatus.OpenGooglePagePathFailed)
                        {
                            operate = CurrentTransferView.CurrentOperate;
                        }
                        SetCurrentErrorProgress(2);
                        // Retry repeats the Google upload rather than restarting the whole run.
                        CurrentTransferView.ShowErrorResultView(pro => {
                            (this.ViewModel as LINE_IosToAndViewModel<TransferViewData>).UploadLINEGoogleDatabase(EnumOperateType_Transfer.GoogleLoginMontly);
                        }, funcGetResultModel, operate);
                    }
                    break;
                #endregion
                #region 85. 解密报错显示界面
                case EnumOperateType_Transfer.StartConvertViewData:
                case EnumOperateType_Transfer.CovertingData:
                case EnumOperateType_Transfer.CovertingExternalData:
                case EnumOperateType_Transfer.StartConvertMDData:
                case EnumOperateType_Transfer.ConvertMDData:
                    {
                        // Conversion failures mark step 3 and retry through actRetryConvert
                        // instead of restarting the run.
                        SetCurrentErrorProgress(3);

                        CurrentTransferView.ShowErrorResultView(actRetryConvert, funcGetResultModel);
                    }
                    break;
                #endregion
                default:
                    break;
            }
            #endregion
        }

        internal override void ShowSuccessView()
        {
            // Success reuses the backup success view with this run's view data.
            MainWindow.ChangeView(new BackupSuccessView(ViewData), true);
        }

    }
}
