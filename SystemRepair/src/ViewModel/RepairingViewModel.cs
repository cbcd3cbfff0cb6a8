/*
 * Drives the system-repair screen: on activation it either flashes the device at once or first
 * verifies and unpacks the firmware on a background task and then flashes it. The object registers
 * itself as the repair callback, turns check, extract and flash progress events into
 * RepairProgress, and re-flashes after a failed flash. Every read and write of the current work
 * step goes through _RepairEvent, so the UI thread, background tasks and callbacks agree on
 * whether the flow is still running, was quit, or was deactivated. When work ends,
 * ChooseViewAfterRepairCompleted moves to the UI thread and navigates the parent frame to the page
 * that matches the step and the error code.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GA;
using TS.Framework.Core;
using TS.Service;
using TS.Service.Device;
using TS.UI;
using TS.UI.Controls;
using TS.UI.Dialogs;
using TS.UI.Dialogs.MessageViewer;
using TS.UI.Presentations;

namespace SystemRepair.ViewModel
{
    [Export(typeof(RepairingViewModel))]
    public class RepairingViewModel : Screen, IRepairSystemProcessor
    {
        #region 成员变量

        private ApplicationContext _AppContext;
        private ILanguageService _LanguageService;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;

        /// <summary>
        /// Starts signalled and serves as a lock around _WorkStep: each access does WaitOne,
        /// touches the field, then Set. A missing Set would block every later step change.
        /// </summary>
        private AutoResetEvent _RepairEvent = new AutoResetEvent(true);

        /// <summary>
        /// Terminated means the view is inactive; ChooseViewAfterRepairCompleted does nothing in
        /// that state.
        /// </summary>
        private RepairWorkStep _WorkStep = RepairWorkStep.Terminated;
        /// <summary>
        /// Navigation target for the result pages; set in OnViewLoaded.
        /// </summary>
        private ModernFrame _Frame;
        /// <summary>
        /// Number of automatic re-flashes after a failed flash; Repair resets it to 0 and
        /// OnRepairCompleted stops retrying at 2.
        /// </summary>
        private uint _RetryCount;
        private double _RepairProgress;
        private string _RepairDescription;

        #endregion

        #region 构造函数

        public RepairingViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
            _LanguageService = IoC.Get<ILanguageService>();
            _DeviceService = _AppContext.GetDeviceService();
        }

        #endregion

        #region 方法

        protected override void OnViewLoaded(object view)
        {
            // Looked up here rather than in the constructor because the parent frame exists only
            // once the view is in the visual tree.
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as DependencyObject);

            base.OnViewLoaded(view);
        }

        protected override void OnActivate()
        {
            _SystemRepair = _AppContext.GetSystemRepair();
            // Registered before any work starts, so the check, extract and repair events reach
            // this view model.
            _SystemRepair.SetRepairCallback(this);

            // 进入step

            _RepairEvent.WaitOne();
            // Marks the flow as running, so it can be told apart from the Terminated state that
            // OnDeactivate sets.
            _WorkStep = RepairWorkStep.Starting;
            _RepairEvent.Set();

            // 如果设备已经处于异常模式，直接修复
            // 否则先下载或解压固件
            if (_SystemRepair.IsWaitingForConnect)
            {
                // Runs on the calling thread; only CheckAndExtract moves its work onto a
                // background task.
                Repair();
            }
            else
            {
                CheckAndExtract();
            }

            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Detached first, so no further progress or completion callbacks update this inactive
            // view.
            _SystemRepair.SetRepairCallback(null);

            RepairProgress = 0;
            RepairDescription = null;

            _RepairEvent.WaitOne();
            // Terminated makes any completion action already queued on the UI thread return
            // without navigating.
            _WorkStep = RepairWorkStep.Terminated;
            _RepairEvent.Set();

            base.OnDeactivate(close);
        }

        public override void TryClose(out bool canClose)
        {
            string msg = _LanguageService.GetString("sr_repair_view_msg_quit_text");
            string strYes = _LanguageService.GetString("btn_yes");
            string strNo = _LanguageService.GetString("btn_no");

            // Closing is allowed only after the user confirms; after Yes, canClose is true even
            // when no step is running.
            if (MessageViewerResult.Yes == MessageViewerDialog.Show(_SystemRepair.Owner,
                _AppContext.AppName, msg, MessageViewerImage.Question, MessageViewerButton.YesNo, strYes, strNo))
            {
                // 只有处于修复流程中时才停止
                _RepairEvent.WaitOne();
                if (RepairWorkStep.Checking == _WorkStep
                    || RepairWorkStep.Extracting == _WorkStep
                    || RepairWorkStep.Repairing == _WorkStep)
                {
                    // Ending makes the background task's later step checks fail, so no further
                    // extraction or re-flash is started.
                    _WorkStep = RepairWorkStep.Ending;
                    _SystemRepair.StopRepair();
                }
                _RepairEvent.Set();

                canClose = true;
            }
            else
            {
                canClose = false;
            }
        }

        #endregion

        #region 属性及绑定属性变化通知

        /// <summary>
        /// Set from background tasks and repair callbacks as well as from the UI thread.
        /// </summary>
        public double RepairProgress
        {
            get { return _RepairProgress; }
            set
            {
                _RepairProgress = value;
                RaisePropertyChangedEventImmediately(@"RepairProgress");
            }
        }

        public string RepairDescription
        {
            get { return _RepairDescription; }
            set
            {
                _RepairDescription = value;
                RaisePropertyChangedEventImmediately(@"RepairDescription");
            }
        }

        #endregion

        #region IRepairSystemProcessor方法

        public void OnCheckStarted() { }

        public void OnCheckProgress(int iCurrent, int iTotal)
        {
            // 0%-50%
            double progress = 0.5 * iCurrent / iTotal;
            // 0.5 * iCurrent is already a double, so the division is not truncated: 30 of 60 gives
            // 0.25. Progress only moves forward, so a lower value from a late or repeated event is
            // ignored.
            if (progress > RepairProgress)
            {
                RepairProgress = progress;
            }
        }

        public void OnCheckCompleted(bool isSucceed) { }

        public void OnExtractStarted() { }

        public void OnExtractProgress(int iCurrent, int iTotal)
        {
            // 50%-100%
            double progress = 0.5 + 0.5 * iCurrent / iTotal;
            // Continues from the check half: 30 of 60 gives 0.5 + 0.25 = 0.75.
            if (progress > RepairProgress)
            {
                RepairProgress = progress;
            }
        }

        public void OnExtractCompleted(bool isSucceed) { }

        public void OnRepairStarted() { }

        public void OnRepairProgress(int iOperation, int iCurrent, int iTotal, string strMessage)
        {
            // The cast avoids integer division: 45 of 50 gives 0.9 rather than 0.
            double progress = (double)(iCurrent) / iTotal;
            if (progress > RepairProgress)
            {
                // Values above 99 are clamped, so only OnRepairCompleted sets 100.
                if (progress > 99)
                {
                    RepairProgress = 99;
                }
                else
                {
                    RepairProgress = progress;
                }
            }
        }

        /// <summary>
        /// An error code of 0 counts as success; any other code leads to up to two automatic
        /// re-flashes, so the device gets at most three attempts before the failure page.
        /// </summary>
        public void OnRepairCompleted(int iError)
        {
            if (iError == 0)
            {
                RepairProgress = 100;
                ChooseViewAfterRepairCompleted(iError);
            }
            else
            {
                // With _RetryCount at 0 or 1 a retry follows and the count becomes 1 or 2; at 2
                // the failure is reported with this error code.
                if (_RetryCount >= 2)
                {
                    ChooseViewAfterRepairCompleted(iError);
                }
                else
                {
                    _RetryCount++;
                    RepairProgress = 0;
                    _AppContext.WriteLog(string.Format("RepairViewModel : Re-repair. Count = {0}", _RetryCount.ToString()));

                    // Runs as a thread-pool task, so the one-second pause before re-flashing does
                    // not block the caller.
                    Task task = new Task(() =>
                    {
                        Thread.Sleep(1000);
                        // A quit or a page change meanwhile has changed the step, so the flash is
                        // not started again.
                        _RepairEvent.WaitOne();
                        RepairWorkStep preStep = _WorkStep;
                        _RepairEvent.Set();
                        if (RepairWorkStep.Repairing != preStep)
                        {
                            return;
                        }
                        // If the flash cannot even be started, the earlier iError, not this
                        // result, is passed on.
                        int result = _SystemRepair.StartRepair();
                        if (result != 0)
                        {
                            ChooseViewAfterRepairCompleted(iError);
                        }
                    });
                    task.Start(TaskScheduler.Default);
                }
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Runs the firmware hash check, the extraction and the device-connection test on a
        /// thread-pool task. Each step first checks that _WorkStep still holds the previous step,
        /// so a quit between steps stops the chain. A non-zero result at the end picks a page; a
        /// zero result after an interrupted chain navigates nowhere.
        /// </summary>
        private void CheckAndExtract()
        {
            RepairProgress = 0;
            RepairDescription = _LanguageService.GetString("sr_repair_view_tip_prepare");
            Task task = new Task(() =>
            {
                RepairWorkStep preStep = RepairWorkStep.Starting;
                int result = 0;

                //GA record the Action of download or select
                if (_SystemRepair.IsDownload)
                {
                    WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Download, "Download");
                }
                else
                {
                    WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Download, "Select");
                }
                // 进入step

                _RepairEvent.WaitOne();
                _WorkStep = RepairWorkStep.Checking;
                _RepairEvent.Set();

                // 检查固件是否完整
                result = _SystemRepair.CheckFirmwareHash();
                // A hash mismatch becomes Redownload only if the flow was not quit in the
                // meantime. In both cases result stays non-zero, so a page is chosen.
                if (result != 0)
                {
                    _RepairEvent.WaitOne();
                    if (RepairWorkStep.Checking == _WorkStep)
                    {
                        _WorkStep = RepairWorkStep.Redownload;
                    }
                    _RepairEvent.Set();
                }
                else
                {
                    // 进入step
                    _RepairEvent.WaitOne();
                    // The previous step is captured in the same locked section that sets
                    // Extracting, so extraction runs only when Checking was still the current
                    // step.
                    preStep = _WorkStep;
                    _WorkStep = RepairWorkStep.Extracting;
                    _RepairEvent.Set();

                    // 如果刚刚完成Check Task
                    if (RepairWorkStep.Checking == preStep)
                    {
                        // 解压固件
                        result = _SystemRepair.ExtractFirmware();
                        // A non-zero extraction result leaves the step at Extracting, which leads
                        // to the ordinary failure page in ChooseViewAfterRepairCompleted.
                        if (result == 0)
                        {
                            //GA record the Action of the success Unpack operation
                            if (_SystemRepair.IsDownload)
                            {
                                // Reported only after a successful extraction, split by whether
                                // the firmware was downloaded or selected.
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_People,
                                    "Download");
                            }
                            else
                            {
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_People, "Select");
                            }
                            _RepairEvent.WaitOne();
                            preStep = _WorkStep;
                            _RepairEvent.Set();

                            // 如果刚刚完成Extract Task
                            if (RepairWorkStep.Extracting == preStep)
                            {
                                // 检查设备是否连接
                                if (_DeviceService.IsDeviceConnected(_SystemRepair.DeviceID))
                                {
                                    // Repair runs on this background task here, so its StartRepair
                                    // call happens off the UI thread.
                                    Repair();
                                }
                                else
                                {
                                    // Makes the next activation skip checking and extraction and
                                    // go straight to Repair.
                                    _SystemRepair.IsWaitingForConnect = true;

                                    _RepairEvent.WaitOne();
                                    _WorkStep = RepairWorkStep.Reconnected;
                                    _RepairEvent.Set();

                                    // -1 forces a call to ChooseViewAfterRepairCompleted, which
                                    // then picks the page from the Reconnected step rather than
                                    // from this code.
                                    result = -1;
                                }
                            }
                        }
                    }
                }

                if (result != 0)
                {
                    ChooseViewAfterRepairCompleted(result);
                }
            });
            task.Start(TaskScheduler.Default);
        }

        /// <summary>
        /// Starts a fresh flash: the retry count, progress and description are reset and the step
        /// becomes Repairing. A non-zero StartRepair result is reported at once; otherwise
        /// completion arrives through OnRepairCompleted.
        /// </summary>
        private void Repair()
        {
            _RetryCount = 0;
            RepairProgress = 0;
            RepairDescription = _LanguageService.GetString("sr_repair_view_tip_repairing");

            _RepairEvent.WaitOne();
            _WorkStep = RepairWorkStep.Repairing;
            _RepairEvent.Set();

            int result = _SystemRepair.StartRepair();
            if (result != 0)
            {
                ChooseViewAfterRepairCompleted(result);
            }
        }

        private void ChooseViewAfterRepairCompleted(int iError)
        {
            // Posted to the UI thread because it shows dialogs and navigates, while its callers
            // include background tasks and repair callbacks.
            Execute.UIThreadBeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
            {
                RepairWorkStep preStep = RepairWorkStep.Terminated;

                _RepairEvent.WaitOne();
                preStep = _WorkStep;
                _RepairEvent.Set();

                // Terminated means OnDeactivate ran before this queued action, so nothing is
                // shown.
                if (RepairWorkStep.Terminated == preStep)
                {
                    return;
                }
                else
                {
                    // 显示界面
                    if (RepairWorkStep.Redownload == _WorkStep)
                    {
                        // Hash mismatch: warn the user, then send them back to the firmware check
                        // page.
                        string msg = _LanguageService.GetString("sr_repair_view_msg_unmatched_text");
                        string btnOK = _LanguageService.GetString("btn_ok");
                        MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, msg, MessageViewerImage.Warning, MessageViewerButton.OK, btnOK, null);

                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/CheckFirmwareView.xaml",
                            _Frame);
                    }
                    else if (RepairWorkStep.Reconnected == _WorkStep)
                    {
                        // Device missing after extraction: show the recovery-mode page and tell
                        // its view model the device is disconnected.
                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RecoveryModeView.xaml",
                           _Frame);
                        RecoveryModeViewModel vm = IoC.Get<RecoveryModeViewModel>();
                        if (null != vm)
                        {
                            vm.ShowDisconnected();
                        }
                    }
                    else
                    {
                        // The flash has finished or failed, so the next activation must not go
                        // straight to flashing.
                        _SystemRepair.IsWaitingForConnect = false;
                        string pageUri = null;
                        if (iError == 0)
                        {
                            //GA record when repair is completed 
                            if (_SystemRepair.IsAdvanced)
                            {
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Complete, "Advance");
                            }
                            else
                            {
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Complete, "Standard");
                            }

                            pageUri = "/SystemRepair;component/Views/RepairCompleteView.xaml";
                        }
                        else
                        {
                            // The failure page depends on IsAdvanced, and each outcome is reported
                            // with its Advance or Standard label.
                            if (_SystemRepair.IsAdvanced)
                            {
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Failure, "Advance");
                                pageUri = "/SystemRepair;component/Views/AdvanceRepairFailedView.xaml";
                            }
                            else
                            {
                                WebLogService.GetInstance().GAReport(Category.System_Repair, GA.Action.SR_Failure, "Standard");
                                pageUri = "/SystemRepair;component/Views/NormalRepairFailedView.xaml";
                            }
                        }

                        // 进入下一步
                        NavigationCommands.GoToPage.Execute(pageUri, _Frame);
                    }
                }
            }));
        }

        #endregion

        #region 类型定义

        /// <summary>
        /// Steps of the repair flow shared between the UI thread and background tasks. TryClose
        /// treats Checking, Extracting and Repairing as running, and Redownload and Reconnected
        /// select their own pages in ChooseViewAfterRepairCompleted.
        /// </summary>
        private enum RepairWorkStep
        {
            Starting,
            Ending,

            // Auto Repair
            Checking,
            Extracting,

            // Manual Repair
            Repairing,

            // Common
            Redownload,
            Reconnected,

            Terminated,
        }

        #endregion

    }
}
