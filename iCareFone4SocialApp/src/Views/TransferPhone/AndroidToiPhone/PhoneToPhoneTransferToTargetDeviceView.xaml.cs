/*
 * Runs the data-transfer step of a phone-to-phone transfer and moves the user on when it ends. On
 * load it reports an analytics event for the transfer type held in the static S_TransferType, then
 * calls TransferData. For Android to iPhone, it first checks the target device (DeviceID2) for
 * Find My iPhone and for iCloud contacts and calendar. If a check fails, it records a result and
 * marks the run Completed instead of transferring; otherwise it starts the view model's
 * asynchronous transfer. The view model calls back through the success jump action to open
 * TransferSuccessView, and Retry runs the same checks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ICareFone.ViewModel.Helpers;
using DataEnums = ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.Views.Dialogs.PhoneTransfer;
using iCareFone4SocialApp.Views.Menu;
using TS.Common.Helper;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.iCloud;
using TS.MvvmLight.Common.Controls;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Views.TransferPhone.AndroidToiPhone
{
    /// <summary>
    /// 转入到目标设置界面
    /// </summary>
    public partial class PhoneToPhoneTransferToTargetDeviceView :  RunningViewBase
    {
        #region Field
        /// <summary>
        /// Kept so that middle-state changes reported by the base view are handed to the transfer
        /// helper.
        /// </summary>
        TransferViewHelperBase transferhelper;
        /// <summary>
        /// Set by casting the constructor's view model; every later call goes through it, so the
        /// passed model must be a PhoneTransferDataViewModelBase.
        /// </summary>
        PhoneTransferDataViewModelBase<TransferViewData> transfervm;
        #endregion
        #region Ctor
        public PhoneToPhoneTransferToTargetDeviceView(AppBaseViewModel<TransferViewData> vm, TransferViewHelperBase viewHelper):base(vm,viewHelper)
        {
            InitializeComponent();
            this.transferhelper=viewHelper;
            transfervm = vm as PhoneTransferDataViewModelBase<TransferViewData>;
            // Init runs before the success callback is registered.
            transfervm.Init();
            transfervm.SetsuccefullyTransferJumpAction(SetsuccefullyTransferJumpAction);
        }
        /// <summary>
        /// 成功后按鈕（跳转）
        /// </summary>
        private void SetsuccefullyTransferJumpAction()
        {
            // The view change is queued on the UI thread with BeginInvoke, so the callback can be
            // raised from any thread and returns without waiting for navigation.
            DispatcherHelper.UIThreadBeginInvoke(() =>
            {
                MainWindow.ChangeView(new TransferSuccessView(_viewData), true);
            });
        }
        #endregion




        #region Public Method
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Only the OK answer cancels; any other answer leaves the running transfer and this
            // view as they are.
            if (EnumMessageButton.OK == CltMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("running_now_sure_cancel"), AppViewHelper.GetAppResourceStr("yes_button"), AppViewHelper.GetAppResourceStr("no_button"),EnumMessageImage.Warning))
            {
                if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
                {
                    GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSTransfer_Back", "");
                }
                else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
                {
                    GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoATransfer_Back", "");
                }
                // The transfer is stopped before leaving, so it does not keep running behind the
                // selection view.
                transfervm.Stop();
                // The selection view is rebuilt with both device IDs; DeviceID1 is read through a
                // cast of ViewData to BackupViewData.
                MainWindow.ChangeView(new PhoneToPhoneSelectDeviceView(((ICareFone.ViewModel.ViewDataModels.BackupViewData)transfervm.ViewData).DeviceID1, transfervm.ViewData.DeviceID2), true);
            }
        }
        #endregion




        #region Protected Method
        protected override void OnViewDeviceDisconnected(IDeviceContextBase deviceContext)
        {
            // A 210 by 210 waiting dialog runs the view model's disconnect handling for the device
            // that was lost.
            var dialogview = new QuiteWaittingView(() => { transfervm.DeviceDisconnected(deviceContext); });
            CltWinDialog.ShowDialog(dialogview, 210, 210, "", false);
        }
        protected override void OnOperateMiddleChanged(object ss)
        {
            // 根据数据状态做语言修改
            transferhelper.OperateMiddleChanged(ss);
         
        }
        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // Only the two known transfer types report an event; any other type reports nothing
            // but still goes on to TransferData.
            if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSTransfer", "");
            }
            else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoATransfer", "");
            }
            // The transfer (or its prechecks) starts as soon as the view loads, with no user
            // action.
            TransferData();
        }
        #endregion




        #region Private Method
        private void TransferData()
        {
            // Any other transfer type does nothing, so the run status stays as it was.
            if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
            {
                TransferDataToIOS();
            }
            else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
            {
                TransferDataToAndroid();
            }
        }

        private void TransferDataToIOS()
        {


            // 选中的类型中是否包含需要校验 icloud 的数据
            bool isClosedMessageiCloud = true,
                isClosedCalendariCloud = true,
                isClosedContactiCloud = true;
            // NeedClosediCloud never changes the message flag, so only contacts and calendar can
            // block the transfer here.
            NeedClosediCloud(ref isClosedMessageiCloud,ref isClosedCalendariCloud,ref isClosedContactiCloud);

            // A false result means Find My iPhone must be turned off. This check runs before the
            // iCloud check, so when both would fail only NeedCloseFindMyiPhone is reported.
            if (!NeedCloseFindMyPhone())
            {
                //需要关闭手机上的查找我的 iphone
                transfervm.SetTransferRunnedResult(TransferRunnedResult.NeedCloseFindMyiPhone);

                // The run ends with that result instead of starting the transfer; BtnRetry_Click
                // resets the status to Preparing and runs these checks again.
                transfervm.SetTransferDataRunStatus(RunStatus.Completed);

                return;
            }


            // Any one flag that is still false blocks the transfer with NeedClosediCloud.
            if (!(isClosedMessageiCloud&&isClosedCalendariCloud&&isClosedContactiCloud))
            {
                transfervm.SetTransferRunnedResult(TransferRunnedResult.NeedClosediCloud);
                transfervm.SetTransferDataRunStatus(RunStatus.Completed);
                return;
            }
            // Reached only when every precheck passed.
            transfervm.StartTransferDataAsync();
        }

        private void TransferDataToAndroid()
        {
            // An Android target goes straight to the transfer, with no Find My or iCloud precheck.
            transfervm.StartTransferDataAsync();
        }
        /// <summary>
        /// 校验icloud是否关闭
        /// </summary>
        /// <param name="isCloseMessageiCloud"></param>
        /// <param name="isCloseCalendariCloud"></param>
        /// <param name="isCloseContactiCloud"></param>
        private void NeedClosediCloud(ref bool isCloseMessageiCloud, ref bool isCloseCalendariCloud, ref bool isCloseContactiCloud)
        {
            var types = transfervm.GetTransferDatas;
            // Messages also triggers the check, but no iCloud type is added for it, so with only
            // Messages selected an empty list is passed to CheckClosediCloud.
            var checkicloud = types.Contains(SourceDeviceType.Messages) || types.Contains(SourceDeviceType.Contacts) || types.Contains(SourceDeviceType.Calender);
            // All three flags are reset to true whatever the caller passed in, so a type that is
            // not checked counts as closed.
            isCloseMessageiCloud = true;
            isCloseCalendariCloud = true;
            isCloseContactiCloud = true;
            if (checkicloud)
            {
                List<iCloudType> clouds = new List<iCloudType>();
                if (types.Contains(SourceDeviceType.Contacts))
                {
                    clouds.Add(iCloudType.Contacts);
                }
                if (types.Contains(SourceDeviceType.Calender))
                {
                    clouds.Add(iCloudType.Calendar);
                }
                // The check runs on the target device (DeviceID2). A type that is missing from the
                // returned map keeps its true value. For example, with Contacts and Calendar
                // selected and a result of {Contacts: false}, contacts becomes false, calendar
                // stays true, and the transfer is blocked.
                var result = IOSDeviceViewHelper.CheckClosediCloud(transfervm.ViewData.DeviceID2, clouds);
                if (result.ContainsKey(iCloudType.Contacts))
                {
                    isCloseContactiCloud = result[iCloudType.Contacts];
                }
                if (result.ContainsKey(iCloudType.Calendar))
                {
                    isCloseCalendariCloud = result[iCloudType.Calendar];
                }
            }
        }

        /// <summary>
        /// 是否需要关闭查找我的手机
        /// </summary>
        /// <returns></returns>
        private bool NeedCloseFindMyPhone()
        {
            var types = transfervm.GetTransferDatas;
            bool isclosedFindMyPhone = true;
            var hasmessage = types.Contains(SourceDeviceType.Messages);
            if (hasmessage)
            {
                // The version comes from the target's DeviceContext properties. If the context is
                // not a DeviceContext, or a property is null, productVersion is null.
                var productVersion = (_viewData.DeviceContext2 as TS.Foundation.Data.Device.DeviceContext)?.Property?.ProductVersion;
                // A null or unparsable version fails TryParse and falls through to the live check.
                // For example, "27.0" has Major 27 and skips the check by returning true, while
                // "17.5" calls CheckClosedFindMyIphone.
                if (Version.TryParse(productVersion, out var iosVersion) && iosVersion.Major >= 27)
                {
                    LogHelper.WriteLog("[iOS27SmsRestore] AndroidToiPhone Find My precheck skipped for message. ProductVersion={0}, SelectedTypeCount={1}.", productVersion, types.Count);
                    return true;
                }
                else
                {
                    isclosedFindMyPhone = IOSDeviceViewHelper.CheckClosedFindMyIphone(transfervm.ViewData.DeviceID2);
                    LogHelper.WriteLog("[iOS27SmsRestore] AndroidToiPhone Find My precheck completed. ProductVersion={0}, IsClosed={1}, SelectedTypeCount={2}.", productVersion, isclosedFindMyPhone, types.Count);
                }
            }
            else
            {
                LogHelper.WriteLog("[iOS27SmsRestore] AndroidToiPhone Find My precheck not required. HasMessage=false, SelectedTypeCount={0}.", types.Count);
            }
            // Without Messages selected, this stays true and the transfer is not blocked by Find
            // My.
            return isclosedFindMyPhone;
        }
        #endregion





        #region Override Method
        protected override void OnViewUpdateUI()
        {
            // Refreshes the transfer texts in the view data when the UI updates.
            transfervm.ViewData.TransferUILanguageChanged();
        }



        /// <summary>
        /// 关闭页面埋点
        /// </summary>
        public override void ClosedReportGA()
        {
            // Sends the close event that matches the transfer type; other types report nothing.
            if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSTransfer_Close", "");
            }
            else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoATransfer_Close", "");
            }
        }
        #endregion


        #region ButtonClick
        private void BtnTransferandroidToiPhone_Click(object sender, RoutedEventArgs e)
        {
            if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.AndroidToiPhone)
            {
                GAHelper.ReportGAAsyn("Transfer", "Transfer_AtoiOSTransfer_IgnoreAll", "");
            }
            else if (TransferViewHelperBase.S_TransferType == ICareFone.ViewModel.Enums.TransferType.iPhoneToAndroid)
            {
                GAHelper.ReportGAAsyn("iOS to Android Transfer", "Transfer_iOStoATransfer_IgnoreAll", "");
            }
            // Ignore All skips any further view-model step and goes straight to the success view.
            SetsuccefullyTransferJumpAction();
        }

        private void BtnRetry_Click(object sender, RoutedEventArgs e)
        {
            // The status goes back to Preparing before TransferData runs the prechecks and, if
            // they pass, the transfer again.
            transfervm.SetTransferDataRunStatus(RunStatus.Preparing);
            TransferData();
        }

        private void KeywordTextBlock_OnKeywordClick(object sender, KeywordRoutedEventArgs e)
        {
            // Opens the 570 by 530 feedback dialog from the keyword link in the text.
            CltWinDialog.ShowDialog(new FeedbackView(), 570, 530, "", true);
        }
        #endregion
    }
}
