/*
 * Shows a firmware download in progress and reacts to its end, to network loss and to device
 * disconnects. Activation registers the ISystemRepair callbacks, seeds the byte baseline from any
 * partial .tmp file, and starts a thread-pool task that pings a fixed host and calls
 * StartDownload. Progress then arrives through OnDownloading, and a one-second timer started by
 * OnStart turns it into a speed and detects stalls. _WorkStep records whether the download is
 * running, was interrupted by the user or was terminated by network loss, and OnCompleted and
 * NetworkBroken read it to pick the next page. _DownloadEvent makes these waits block until
 * OnViewLoaded has signalled it once.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;

using System.ComponentModel.Composition;
using System.Threading;
using TS.Framework.Core;
using TS.Framework.Helper;
using TS.Framework.Util;
using TS.UI;
using TS.UI.Presentations;
using TS.UI.Controls;
using TS.UI.Dialogs;
using TS.UI.Dialogs.MessageViewer;
using TS.Service;
using TS.Service.Device;
using TS.Service.UtilFunc;
using TS.Service.UpdateManager;
using System.Timers;
using System.Threading.Tasks;
using Timer = System.Timers.Timer;

namespace SystemRepair.ViewModel
{
    /// <summary>
    /// Exported through MEF under its own type; receives download progress as IFirmwareDownloader
    /// and device connect events as IConnentionChangedProcessor.
    /// </summary>
    [Export(typeof(DownloadingFirmwareViewModel))]
    public class DownloadingFirmwareViewModel : Screen, IFirmwareDownloader, IConnentionChangedProcessor
    {
        /// <summary>
        /// Timer period in seconds. The constructor multiplies it by 1000, so each tick is 1000 ms
        /// and SpeedText shows bytes gained per second.
        /// </summary>
        const int DOWNLOAD_TIMER_INTERVAL = 1; //DownloadSpeedInterval
        //
        private ApplicationContext _AppContext;
        private ILanguageService _LanguageService;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;
        private Timer _SpeedTimer;
        private ModernFrame _Frame;
        /// <summary>
        /// Disconnect dialog currently on screen, or null; OnDisconnected shows at most one at a
        /// time and OnConnected closes it.
        /// </summary>
        private MessageViewerDialog _MsgDlg;
        /// <summary>
        /// Starts unsignalled and is first set by OnViewLoaded. Each wait on an AutoResetEvent
        /// consumes the signal, so every waiter sets it again right away to let the next waiter
        /// through.
        /// </summary>
        private AutoResetEvent _DownloadEvent = new AutoResetEvent(false);

        //
        private long _PackageDownloaded;
        private long _PackageTotal;
        private double _ProgressValue;
        private string _SpeedText;
        /// <summary>
        /// Byte count at the previous timer tick; seeded from the .tmp file length on activation.
        /// </summary>
        private long _LastCalcDownloaded = 0;
        /// <summary>
        /// Consecutive ticks with no new bytes; at 10 a connectivity ping is made.
        /// </summary>
        private int _CalcBlocked = 0;  //FOR CALLBACK IS SO FAST

        /// <summary>
        /// Downloading from activation. It becomes Interrupted through StopCommand or TryClose, or
        /// Terminated through NetworkBroken, and each of these changes it only while it is still
        /// Downloading.
        /// </summary>
        private DownloadViewStep _WorkStep;
        /// <summary>
        /// The timer is created once and started only by OnStart; its Elapsed handler runs on a
        /// thread-pool thread, not the UI thread.
        /// </summary>
        public DownloadingFirmwareViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
            _LanguageService = IoC.Get<ILanguageService>();
            _DeviceService = _AppContext.GetDeviceService();

            _SpeedTimer = new Timer(DOWNLOAD_TIMER_INTERVAL * 1000);
            _SpeedTimer.Elapsed += SpeedTimer_Elapsed;
        }
        /// <summary>
        /// Resets progress and speed for a new download on each activation; the .tmp seeding in
        /// OnActivate runs afterwards and replaces the zero baseline.
        /// </summary>
        private void Initializer()
        {
            PackageDownloaded = 0;
            PackageTotal = 0;
            ProgressValue = 0;
            SpeedText = 0d.ToStorage();
            //
            _LastCalcDownloaded = 0;
            _CalcBlocked = 0;
        }

        protected override void OnViewLoaded(Object view)
        {
            // Setting _DownloadEvent lets a download task that found no frame go on.
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as UIElement);

            _DownloadEvent.Set();
            //
            base.OnViewLoaded(view);
        }
        protected override void OnActivate()
        {
            _SystemRepair = _AppContext.GetSystemRepair();
            _SystemRepair.SetConnectionChangedCallback(this);
            _SystemRepair.SetDownloadFirmwareCallback(this);
            //
            Initializer();
            _WorkStep = DownloadViewStep.Downloading;
            //
            NetworkHelper.AvailabilityChangedEvent -= NetworkAvailabilityChanged_EventHandler;
            NetworkHelper.AvailabilityChangedEvent += NetworkAvailabilityChanged_EventHandler;
            //
            string strTmpFile = _SystemRepair.FirmwarePackage + ".tmp";
            // If a file named after the package plus .tmp exists, its size becomes the speed
            // baseline: with 500 MB on disk and a first report of 501 MB, the first tick shows 1
            // MB instead of skipping the speed update.
            if (File.Exists(strTmpFile))
            {
                FileInfo fileInfo = null;
                try
                {
                    fileInfo = new FileInfo(strTmpFile);
                }
                catch
                {
                }
                if (fileInfo != null)
                {
                    _LastCalcDownloaded = fileInfo.Length;
                }
            }
            //
            Task task = new Task(() =>
            {
                // When no frame is known yet, the task blocks until OnViewLoaded signals, then
                // sets the event again so NetworkBroken's own wait can still pass.
                if (_Frame==null)
                {
                    //Maybe the mainwindow is dispose, but the downloadTask is still running
                    _DownloadEvent.WaitOne();
                    //release the downloadevent to exit thread 
                    _DownloadEvent.Set();
                }
              // A failed ping to the fixed host goes through NetworkBroken, and the download is
              // not started.
              if (!NetworkHelper.NetworkPing("www.apple.com"))
              {
                  NetworkBroken();
                  return;
              }                  
                //  
                int iResult = _SystemRepair.StartDownload();
                // A non-zero start result is treated as an immediate completion with that error.
                if (iResult != (int)TS.Error.NO_ERROR)
                {
                    OnCompleted(iResult);
                }
            });
            // Started on the default scheduler, so everything in the lambda, including OnCompleted
            // on failure, runs off the UI thread.
            task.Start(TaskScheduler.Default);
            //
            base.OnActivate();
        }
        /// <summary>
        /// Removes both callbacks and the network handler; only OnCompleted and NetworkBroken stop
        /// the speed timer.
        /// </summary>
        protected override void OnDeactivate(Boolean close)
        {
            _SystemRepair.SetConnectionChangedCallback(null);
            _SystemRepair.SetDownloadFirmwareCallback(null);
            NetworkHelper.AvailabilityChangedEvent -= NetworkAvailabilityChanged_EventHandler;
            //

            base.OnDeactivate(close);
        }
        /// <summary>
        /// Closing requires the user's confirmation. If the download is still running, the step
        /// becomes Interrupted before StopDownload, so a later OnCompleted takes the Interrupted
        /// branch rather than the failure page. Answering no keeps the page open.
        /// </summary>
        public override void TryClose(out bool canClose)
        {
            String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_quit_text");
            String strButtonOK = _LanguageService.GetString("btn_yes");
            String strButtonCancel = _LanguageService.GetString("btn_no");
            if (MessageViewerResult.OK == MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Question, MessageViewerButton.OKCancel, strButtonOK, strButtonCancel))
            {
                if (DownloadViewStep.Downloading == _WorkStep)
                {
                    _WorkStep = DownloadViewStep.Interrupted;
                    _SystemRepair.StopDownload();
                }
                canClose = true;
            }
            else
            {
                canClose = false;
            }
        }

        #region Members
        public Int64 PackageDownloaded
        {
            get
            {
                return _PackageDownloaded;
            }
            set
            {
                _PackageDownloaded = value;
                RaisePropertyChangedEventImmediately("PackageDownloaded");
            }
        }
        public Int64 PackageTotal
        {
            get
            {
                return _PackageTotal;
            }
            set
            {
                _PackageTotal = value;
                RaisePropertyChangedEventImmediately("PackageTotal");
            }
        }
        public Double ProgressValue
        {
            get
            {
                return _ProgressValue;
            }
            set
            {
                _ProgressValue = value;
                RaisePropertyChangedEventImmediately("ProgressValue");
            }
        }
        public String SpeedText
        {
            get
            {
                return _SpeedText;
            }
            set
            {
                _SpeedText = value;
                RaisePropertyChangedEventImmediately("SpeedText");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Uses the same confirmation and Interrupted transition as TryClose, but does not close
        /// the page.
        /// </summary>
        public RelayCommand StopCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_stop_text");
                    String strButtonOK = _LanguageService.GetString("btn_yes");
                    String strButtonCancel = _LanguageService.GetString("btn_no");
                    if (MessageViewerResult.OK == MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Question, MessageViewerButton.OKCancel, strButtonOK, strButtonCancel))
                    {
                        if (DownloadViewStep.Downloading == _WorkStep)
                        {
                            _WorkStep = DownloadViewStep.Interrupted;
                            _SystemRepair.StopDownload();
                        }
                    }
                }, null);
            }
        }
        #endregion

        public void OnStart()
        {
            _SpeedTimer.Enabled = true;
            _SpeedTimer.Start();
        }
        /// <summary>
        /// ProgressValue is a fraction from 0 to 1; 512 MB of 2048 MB gives 0.25. A total of 0
        /// makes the double division yield NaN or infinity rather than throw.
        /// </summary>
        public void OnDownloading(Int64 downloaded, Int64 total)
        {
            PackageDownloaded = downloaded;
            PackageTotal = total;
            ProgressValue = Convert.ToDouble(downloaded)/Convert.ToDouble(total);
        }
        /// <summary>
        /// Stops the timer and zeros the speed, then picks the next page on the UI thread.
        /// Interrupted goes to the check page if the device is still connected, otherwise to the
        /// start page. A non-zero error goes to the failure page with access-denied or internet
        /// tips. Success goes to the completed page.
        /// </summary>
        public void OnCompleted(Int32 iError)
        {
            WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.FirmwareDonwloadDone, "");
            //
            _SpeedTimer.Enabled = false;
            _SpeedTimer.Stop();
            SpeedText = 0d.ToStorage();
            //
            Execute.OnUIThread(() =>
            {
                if (DownloadViewStep.Interrupted == _WorkStep)
                {
                    if (_DeviceService.IsDeviceConnected(_SystemRepair.DeviceID))
                    {
                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/CheckFirmwareView.xaml", _Frame);
                    }
                    else
                    {
                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/NormalStartView.xaml", _Frame);
                    }
                }
                else if (iError != (int)TS.Error.NO_ERROR)
                {
                    // ErrorTips is set before navigating; if the view model cannot be resolved,
                    // the text is skipped but navigation still happens.
                    FirmwareDownloadFailedViewModel failedVM = IoC.Get<FirmwareDownloadFailedViewModel>();
                    if (failedVM != null)
                        failedVM.ErrorTips = ((int)TS.Error.ERROR_REPAIR_FOR_DOWNLOAD_FIRMWARE_ACCESS_DENIED == iError) ? _LanguageService.GetString("sr_firmware_download_failed_view_tip_rights") : _LanguageService.GetString("sr_firmware_download_failed_view_tip_internet");
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/FirmwareDownloadFailedView.xaml", _Frame);
                }
                else
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/FirmwareDownloadCompleteView.xaml", _Frame);
                }
            });
        }
        /// <summary>
        /// Called from the download task, the network-availability event and the timer's stall
        /// check, possibly more than once. It waits on _DownloadEvent, so nothing happens before
        /// the view has loaded. It then stops the timer and, only while still Downloading, queues
        /// the failure handling on the UI thread.
        /// </summary>
        private void NetworkBroken()
        {
            if (!_DownloadEvent.WaitOne())
            {
                //it has been disaper
                return;
            }

            _SpeedTimer.Enabled = false;
            _SpeedTimer.Stop();
            
            //
            //The viewmodel has been disappered, just finished this task
            if (DownloadViewStep.Downloading != _WorkStep)
            {
                _DownloadEvent.Set();
                return;
            }

            _DownloadEvent.Set();
            //Goto the InternetFailed View
            Execute.UIThreadBeginInvoke(DispatcherPriority.Normal, (Action)(() =>
            {
                //The Process is running better
                if (DownloadViewStep.Downloading != _WorkStep)
                {
                    return;
                }
                // The step is checked again on the UI thread because a user stop or an earlier
                // queued call may have changed it; setting Terminated here makes any later queued
                // call return at that check.
                _WorkStep = DownloadViewStep.Terminated;
                _SystemRepair.StopDownload();
                //::WARNING:: Workflow should be STOP before the FirmwareDownloadFailedView.xaml is called
                FirmwareDownloadFailedViewModel failedVM = IoC.Get<FirmwareDownloadFailedViewModel>();
                if (failedVM != null)
                    failedVM.ErrorTips = _LanguageService.GetString("sr_firmware_download_failed_view_tip_internet");
                NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/FirmwareDownloadFailedView.xaml", _Frame);

                String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_failed");
                String strBtnOk = _LanguageService.GetString("btn_ok");
                MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Error, MessageViewerButton.OK, strBtnOk);
            }));
        }
        /// <summary>
        /// Only loss of availability acts; regaining the network does not restart the download.
        /// </summary>
        private void NetworkAvailabilityChanged_EventHandler(object sender, NetworkAvailabilityChangedEventArgs e)
        {
            if (!(e.IsAvailable))
            {
                NetworkBroken();
            }
        }
        /// <summary>
        /// Compares the latest reported byte count with the previous tick. A lower count lowers the
        /// baseline to it, unless the count is still 0, and logs both values. A higher count shows
        /// the difference as the speed, but only when the baseline is nonzero: 10 MB before and 11
        /// MB now shows 1 MB. An unchanged count shows zero speed; after 10 such ticks (about 10
        /// seconds) it pings the fixed host and treats a failure as network loss.
        /// </summary>
        private void SpeedTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            if (PackageDownloaded < _LastCalcDownloaded)
            {
                if (PackageDownloaded > 0)
                {
                    _LastCalcDownloaded = PackageDownloaded;
                }
                _AppContext.WriteLog("DownloadingFirmwareViewModel : Preview {0} Downloaded {1}", _LastCalcDownloaded.ToString(), PackageDownloaded.ToString());
            }
            else if (PackageDownloaded > _LastCalcDownloaded)
            {
                //FIX: SYSTEMREPAIR FOR MAC(2014/10/13) DownloadRate is wrongful occasionly(1/1024)
                if (_LastCalcDownloaded>0)
                {
                    SpeedText = (PackageDownloaded - _LastCalcDownloaded).ToStorage();
                }
                _LastCalcDownloaded = PackageDownloaded;
                _CalcBlocked = 0;
            }
            else
            {
                SpeedText = 0L.ToStorage();
                ++_CalcBlocked;
                if (_CalcBlocked < 10)
                {
                    return ;
                }
                //
                _CalcBlocked = 0;
                if (!NetworkHelper.NetworkPing("www.apple.com"))
                {
                    NetworkBroken();
                }
            }
        }

        /// <summary>
        /// Closes the disconnect dialog if one is open; the null check is repeated on the UI thread
        /// because the dialog may have closed in between.
        /// </summary>
        public void OnConnected()
        {
            if (_MsgDlg != null)
            {
                Execute.UIThreadBeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    if (_MsgDlg != null)
                    {
                        _MsgDlg.Close();
                    }
                }));
            }
        }
        /// <summary>
        /// Only one disconnect error is shown at a time, checked both before and after dispatching.
        /// The message is formatted with the device name only when RepairDevice is set.
        /// </summary>
        public void OnDisconnected()
        {
            if (_MsgDlg == null)
            {
                Execute.UIThreadBeginInvoke(DispatcherPriority.Background, (Action)(() =>
                {
                    if (_MsgDlg == null)
                    {
                        String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_disconnected");
                        String strButtonText = _LanguageService.GetString("btn_ok");
                        if (_SystemRepair.RepairDevice != null)
                        {
                            strMessage = String.Format(strMessage, _SystemRepair.RepairDevice.NameWithType);
                        }
                        // The out argument refers to the _MsgDlg field itself, so whatever Show
                        // stores there is visible to OnConnected before Show returns. The field is
                        // cleared afterwards so that the next disconnect can show a new dialog.
                        MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Error, MessageViewerButton.OK, strButtonText, null, out _MsgDlg);
                        _MsgDlg = null;
                    }
                }));
            }
        }
    }
}
