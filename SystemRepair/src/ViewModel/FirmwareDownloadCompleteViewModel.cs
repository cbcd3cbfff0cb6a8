/*
 * Backs the screen shown after a firmware download finishes. On activation it registers for device
 * connection callbacks and fills the model and version labels from the device being repaired. Its
 * repair command gates the move to the repairing page: it checks registration, then checks that
 * the device is still connected, logs which repair mode is in use, marks the repair as
 * download-based and navigates on. The command and the two callbacks share _MsgDlg, so no second
 * disconnect warning is raised through them while the field holds one, and a reconnect can close
 * it. OnActivate must run before the command or the callbacks are used, since it sets
 * _SystemRepair and _DeviceService.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TS.Framework.Core;
using TS.Service;
using TS.Service.Device;
using TS.UI.Dialogs.MessageViewer;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region FirmwareDownloadCompleteViewModel
    [System.ComponentModel.Composition.Export(typeof(FirmwareDownloadCompleteViewModel))]
    public class FirmwareDownloadCompleteViewModel : Screen, IConnentionChangedProcessor
    {
        #region Variables
        /// <summary>
        /// Resolved once in the constructor; every service and the repair session are obtained
        /// through it.
        /// </summary>
        private ApplicationContext _AppContext;
        /// <summary>
        /// Fetched on the first activation and kept for later activations.
        /// </summary>
        private IDeviceService _DeviceService = null;
        /// <summary>
        /// Re-read on every activation, unlike the device service.
        /// </summary>
        private ISystemRepair _SystemRepair = null;
        /// <summary>
        /// Assigned through the out argument of MessageViewerDialog.Show while a disconnect warning
        /// is shown, and cleared once Show returns. A non-null value stops a second warning and
        /// lets OnConnected close the current one.
        /// </summary>
        private MessageViewerDialog _MsgDlg = null;

        private string _TargetModel;
        private string _TargetVersion;

        #endregion

        #region Constructors
        public FirmwareDownloadCompleteViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
        }
        #endregion

        #region Screen Overrides
        protected override void OnActivate()
        {
            if (_DeviceService == null)
            {
                _DeviceService = _AppContext.GetDeviceService();
            }

            _SystemRepair = _AppContext.GetSystemRepair();
            // Connection callbacks reach this instance only while it is active; OnDeactivate
            // passes null to undo this.
            _SystemRepair.SetConnectionChangedCallback(this);
            // RepairDevice must be set before activation, because this line and the next
            // dereference it without a null check.
            this.TargetModel = _DeviceService.GetDeviceType(_SystemRepair.RepairDevice);
            this.TargetVersion = _SystemRepair.RepairDevice.FirmwareInfo.ProductVersion;

            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Stops callbacks after the screen leaves. It relies on OnActivate having already set
            // _SystemRepair.
            _SystemRepair.SetConnectionChangedCallback(null);

            base.OnDeactivate(close);
        }

        #endregion

        #region Properties

        public string TargetModel
        {
            get { return _TargetModel; }
            set
            {
                _TargetModel = value;
                this.RaisePropertyChangedEventImmediately("TargetModel");
            }
        }

        public string TargetVersion
        {
            get { return _TargetVersion; }
            set
            {
                _TargetVersion = value;
                this.RaisePropertyChangedEventImmediately("TargetVersion");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Called when [repair command].
        /// </summary>
        public RelayCommand RepairCommand
        {
            get
            {
                // A new command object is built each time the property is read.
                return new RelayCommand(p =>
                {
                    // Logged before any check, so the click is reported even when the registration
                    // or connection check stops it.
                    WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_DOWNLOAD_FIRMWARE, "Download");

                    //读取注册信息
                    if (_AppContext.GetRegisterManager().IsRegsitered() == false)
                    {
                        // Unregistered users get the trial dialog instead of a repair, and every
                        // outcome returns without navigating. Register opens the registration
                        // dialog, Buy only logs a purchase event, and any other result does
                        // nothing more.
                        SystemRepair.Dialogs.RepairTrailDialogResult returnVal = SystemRepair.Dialogs.TrialDialog.Show(System.Windows.Application.Current.MainWindow, Visibility.Collapsed);
                        if (SystemRepair.Dialogs.RepairTrailDialogResult.Register == returnVal)
                        {
                            SystemRepair.Dialogs.RegisterDialog.ShowRegisterDialog();
                            return;
                        }

                        if (SystemRepair.Dialogs.RepairTrailDialogResult.Buy == returnVal)
                        {
                            WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_PURCHASE, "");
                        }
                        return;
                    }

                    // The device must still be connected under the ID recorded for the repair
                    // session. Otherwise a warning is shown and nothing navigates.
                    if (!_DeviceService.IsDeviceConnected(_SystemRepair.DeviceID))
                    {
                        // Skips the warning while one is already held in _MsgDlg, for example one
                        // raised by OnDisconnected.
                        if (_MsgDlg == null)
                        {
                            string dlgMessage = IoC.Get<ILanguageService>().GetString("sr_firmware_download_view_msg_disconnected");
                            string dlgButtonText = IoC.Get<ILanguageService>().GetString("btn_ok");
                            if (_SystemRepair.RepairDevice != null)
                            {
                                // The localized text is used as a format string, filled with the
                                // device's name and type. Without a device the text is shown as it
                                // is.
                                dlgMessage = String.Format(dlgMessage, _SystemRepair.RepairDevice.NameWithType);
                            }

                            // _MsgDlg is passed by reference, so anything Show assigns to it is
                            // visible to the callbacks while Show runs. It is cleared once Show
                            // returns.
                            MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, dlgMessage, MessageViewerImage.Warning, MessageViewerButton.OK, dlgButtonText, null, out _MsgDlg);
                            _MsgDlg = null;
                        }
                        return;
                    }

                    if (_SystemRepair.IsAdvanced)
                    {
                        WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_DOWNLOAD_COMPLETE_CLICK_BUTTON, "Advance");
                    }
                    else
                    {
                        WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_DOWNLOAD_COMPLETE_CLICK_BUTTON, "Standard");
                    }
                    // Marks the firmware as coming from the download. The manual-select screen
                    // sets this to false before it goes to the same page.
                    _SystemRepair.IsDownload = true;
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RepairingView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Closes a disconnect warning that is still open when the device returns. The close is
        /// posted to the UI thread at background priority, so the field is checked again inside the
        /// posted action in case it was cleared in the meantime.
        /// </summary>
        public void OnConnected()
        {
            if (_MsgDlg != null)
            {
                Execute.UIThreadBeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    if (_MsgDlg != null)
                    {
                        _MsgDlg.Close();
                    }
                }));
            }

        }

        /// <summary>
        /// Raises the disconnect warning on the UI thread. The null checks outside and inside the
        /// posted action keep it from opening on top of a warning already held in _MsgDlg.
        /// </summary>
        public void OnDisconnected()
        {
            if (_MsgDlg == null)
            {
                Execute.UIThreadBeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
                {
                    if (_MsgDlg == null)
                    {
                        string dlgMessage = IoC.Get<ILanguageService>().GetString("sr_firmware_download_view_msg_disconnected");
                        string dlgButtonText = IoC.Get<ILanguageService>().GetString("btn_ok");
                        if (_SystemRepair.RepairDevice != null)
                        {
                            dlgMessage = String.Format(dlgMessage, _SystemRepair.RepairDevice.NameWithType);
                        }

                        MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, dlgMessage, MessageViewerImage.Warning, MessageViewerButton.OK, dlgButtonText, null, out _MsgDlg);
                        _MsgDlg = null;
                    }
                }));
            }
        }
        #endregion
    }
    #endregion
}
