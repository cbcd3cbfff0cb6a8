/*
 * Drives a one-step iOS backup screen for a single device by reacting to operation callbacks from
 * the run view. StartRun resets the step index and starts the view model on CurrentRunView for
 * DeviceID1. CurrentRunView must be assigned first, because StartRun, the two operation-change
 * callbacks and ShowErrorResultView all read it. While ShowWaitingBackupDialog is the current
 * operation, OperateChanged opens the trust dialog for DeviceContext1, and OperateMiddleChanged or
 * an error closes it. A run ends in a failure ResultView or in BackupSuccessView, and OperateEnded
 * turns operation results into GA events.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Properties;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.Views.Backup;
using System;
using System.Windows;
using TS.ControlLib.Helpers;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Business.Logs;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Helpers.BackupHelper
{
    public class BackupIOSViewHelper : TransferViewHelperBase
    {
        #region showdata
        /// <summary>
        /// Sets up one progress step, then sends BP105008 labelled with the app name, or with an
        /// empty label in the LINE transfer app.
        /// </summary>
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitProgressAndViewModel(viewModel, 1);
            GAHelper.ReportGA(GAHelper.BP105008, CONST.IsLINETransferApp ? "" : appname);
        }


        /// <summary>
        /// Run view whose CurrentOperate and CurrentDeviceID steer the callbacks below; it must be
        /// set before StartRun is called.
        /// </summary>
        public ViewsBase CurrentRunView { get; set; }

        internal override void StartRun()
        {
            // Resets the step index to the first step before every run.
            CurrentStepIndex = 0;
            StartRunViewModelOnView(CurrentRunView, ((BackupViewData)ViewData).DeviceID1);
        }

        internal override void UpdateUI()
        {
            string n2 = ((BackupViewData)ViewData).DeviceName1;
            // Title of the only step: the backing_up resource text, with DeviceName1 passed
            // through GetColorText and formatted in.
            ViewData.ProgressInfos[0].Title = string.Format(AppViewHelper.GetAppResourceStr("backing_up"), AppViewHelper.GetColorText(n2, "#06CFC8"));
        }

        /// <summary>
        /// Retry action handed to the failure view; it is null here, and derived helpers can
        /// override it to supply one.
        /// </summary>
        protected virtual Action<object> GetActRetryStartRun
        {
            get { return null; }
        }

        internal override void ShowErrorResultView(int iresult, RunInfo arg2)
        {
            base.ShowErrorResultView(iresult, arg2);

            // Closes the trust dialog that OperateChanged may have opened, before the failure view
            // replaces the screen.
            CloseTrustDialog();
            // Evaluated lazily: the result model reads CurrentRunView's device id and operation
            // when the view calls it, together with the captured code and run info.
            Func<DialogModel> funcGetResult = () =>
            {
                return GetResultViewModel(iresult, CurrentRunView.CurrentDeviceID, this.CurrentRunView.CurrentOperate, arg2);
            };
            ResultView resultview = ResultView.NewResultView(null, null, HorizontalAlignment.Center);
            resultview.ActionTryAgain = GetActRetryStartRun;
            resultview.FuncUpdateViewModel = funcGetResult;
            resultview.UpdateUI(ResultViewType.IOSBackupRestoreFailed);
            // Thickness order is left, top, right, bottom.
            resultview.Margin = new Thickness(150, 50, 150, 30);
            MainWindow.ChangeView(resultview, true);
        }

        internal override void ShowSuccessView()
        {
            MainWindow.ChangeView(new BackupSuccessView(this.ViewData), true);
        }

        internal override void OperateChanged(VMArg<object, bool> arg2)
        {
            var operation = CurrentRunView.CurrentOperate;
            switch (operation)
            {
                #region [29. `备份等待中页面，显示弹框`等待手机备份的弹框提示，用户`点击`看到该弹框点击信任]
                case EnumOperateType_Transfer.ShowWaitingBackupDialog:
                    {
                        // The as cast yields null when DeviceContext1 is not a DeviceContext.
                        var deviceContext = ((BackupViewData)this.ViewData).DeviceContext1 as DeviceContext;
                        ShowTrustDialogBox(deviceContext);
                    }
                    break;
                #endregion [29. `备份等待中页面，显示弹框`等待手机备份的弹框提示，用户`点击`看到该弹框点击信任]  
            }
        }

        internal override void OperateMiddleChanged(object ss)
        {
            var operation = CurrentRunView.CurrentOperate;
            switch (operation)
            {
                #region [40. 更改设备提示状态]
                case EnumOperateType_Transfer.ShowWaitingBackupDialog:
                    {
                        CloseTrustDialog();
                    }
                    break;
                #endregion [40. 更改设备提示状态]  
            }
        }

        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            // reportStr is Success for code 0 and otherwise the code as text, so code 12 gives 12.
            int iresult = arg2.Code;
            string reportStr = "Success";
            if (iresult != 0)
                reportStr = iresult.ToString();
            #region
            switch (arg1)
            {
                #region IOS备份操作完成后对应的GA数据状态统计
                case EnumOperateType_Transfer.ShowWaitingBackupDialog:
                    {
                        // ErrIos13Crc16 gets its own event; every other code, success included, is
                        // sent under BP105009 with reportStr.
                        if (iresult == (int)TransaStatus.ErrIos13Crc16)//出错
                        {
                            GAHelper.ReportGA(GAHelper.BP105010, CONST.IsLINETransferApp ? "" : appname);
                        }
                        else
                        {
                            GAHelper.ReportGA(GAHelper.BP105009, reportStr);
                        }
                    }
                    break;

                case EnumOperateType_Transfer.StartRunsMessagesReady://ios to ios 第二阶段相关操作
                    {
                        // Only a ReturnHomePage code sends an event here; other codes are not
                        // reported.
                        if (iresult == (int)TransaStatus.ReturnHomePage)//迁移成功
                        {
                            GAHelper.ReportGA(GAHelper.BP105011, CONST.IsLINETransferApp ? "" : appname);
                        }
                    }
                    break;
                #endregion
            }
            #endregion
        }
        #endregion showdata 

        /// <summary>
        /// App name read once when the helper is constructed and used as the GA label outside the
        /// LINE transfer app.
        /// </summary>
        string appname =  SocialAppsHelper.GetAppName();
    }
}
