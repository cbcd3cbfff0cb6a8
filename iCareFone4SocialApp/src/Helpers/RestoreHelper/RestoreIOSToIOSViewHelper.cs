/*
 * Reuses the backup helper's screen flow to restore onto a second iOS device. It keeps one
 * progress step titled with DeviceName2, starts the run on DeviceID2, and sends restore-specific
 * GA events in place of the backup ones.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.BackupHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Backup;
using System.Runtime.CompilerServices;
using TS.Foundation.Business.Logs;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    public class RestoreIOSToIOSViewHelper : BackupIOSViewHelper
    {
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitProgressAndViewModel(viewModel, 1);
        }

        internal override void UpdateUI()
        {
            string n2 = ViewData.DeviceName2;
            ViewData.ProgressInfos[0].Title = string.Format(AppViewHelper.GetAppResourceStr("restore_whatsApp_data_donot_disconnect"), AppViewHelper.GetColorText(n2, "#06CFC8"));
        }

        internal override void StartRun()
        {
            // Unlike the base, starts on DeviceID2 and leaves CurrentStepIndex unchanged.
            StartRunViewModelOnView(CurrentRunView, ViewData.DeviceID2);
        }

        /// <summary>
        /// Replaces the base reporting entirely, so the backup BP105 events are not sent for a
        /// restore.
        /// </summary>
        internal override void OperateEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            int iresult = arg2.Code;
            string reportStr = "Success";
            // Reads the app name on every call instead of once per helper.
            string appname = ICareFone.ViewModel.Helpers.SocialAppsHelper.GetAppName();
            if (iresult != 0)
                reportStr = iresult.ToString();
            #region
            switch (arg1)
            {
                case EnumOperateType_Transfer.PushUserDataFileOperation://WhatsApp数据迁移操作完毕
                    {
                        // Sends reportStr (Success or the numeric code), or an empty label in the
                        // LINE transfer app.
                        GAHelper.ReportGA(GAHelper.BP106009, CONST.IsLINETransferApp ? "" : reportStr);
                    }
                    break;
                case EnumOperateType_Transfer.StartRunsMessagesReady://ios to ios 第二阶段相关操作
                    {
                        // Only ReturnHomePage sends BP106010; other codes are not reported.
                        if (iresult == (int)TransaStatus.ReturnHomePage)//迁移成功
                        {
                            GAHelper.ReportGA(GAHelper.BP106010, CONST.IsLINETransferApp ? "" : appname);
                        }
                    }
                    break;
            }
            #endregion

        }
    }
}
