/*
 * Backs the screen shown when a firmware download fails and offers a retry. Each activation
 * registers for connection callbacks, which stay registered until deactivation; the device service
 * is fetched only once and the repair session on every activation. The retry command refuses while
 * the device is disconnected or no network is available, and otherwise returns to the downloading
 * page. Disconnect warnings are handled as on the download-complete screen: _MsgDlg is shared
 * between the command and the callbacks, so a reconnect can close an open warning.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TS.Framework.Core;
using TS.Framework.Helper;
using TS.Service;
using TS.Service.Device;
using TS.UI.Dialogs.MessageViewer;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region FirmwareDownloadFailedViewModel
    [System.ComponentModel.Composition.Export(typeof(FirmwareDownloadFailedViewModel))]
    public class FirmwareDownloadFailedViewModel : Screen, IConnentionChangedProcessor
    {
        #region Variables
        private ApplicationContext _AppContext;
        /// <summary>
        /// Fetched on the first activation only.
        /// </summary>
        private IDeviceService _DeviceService = null;
        private ISystemRepair _SystemRepair = null;
        /// <summary>
        /// Holds the open disconnect warning through Show's out argument and is cleared when Show
        /// returns. The callbacks read it to avoid stacking warnings and to close one on reconnect.
        /// </summary>
        private MessageViewerDialog _MsgDlg = null;
        private string _ErrorTips;

        #endregion

        #region Constructors
        public FirmwareDownloadFailedViewModel()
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
            // Registered until OnDeactivate passes null.
            _SystemRepair.SetConnectionChangedCallback(this);

            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Relies on OnActivate having set _SystemRepair.
            _SystemRepair.SetConnectionChangedCallback(null);

            base.OnDeactivate(close);
        }

        #endregion

        #region Properties
        public string ErrorTips
        {
            get { return _ErrorTips; }
            set
            {
                _ErrorTips = value;
                this.RaisePropertyChangedEventImmediately("ErrorTips");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Called when [again command].
        /// </summary>
        public RelayCommand AgainCommand
        {
            get
            {
                // A new command object is built each time the property is read.
                return new RelayCommand(p =>
                {
                    // Connection is checked before the network, so a missing device is reported
                    // first. Both failures return without navigating.
                    if (!_DeviceService.IsDeviceConnected(_SystemRepair.DeviceID))
                    {
                        if (_MsgDlg == null)
                        {
                            string dlgMessage = IoC.Get<ILanguageService>().GetString("sr_firmware_download_view_msg_disconnected");
                            string dlgButtonText = IoC.Get<ILanguageService>().GetString("btn_ok");
                            if (_SystemRepair.RepairDevice != null)
                            {
                                // Fills the localized format string with the device's name and
                                // type. Without a device the text is shown as it is.
                                dlgMessage = String.Format(dlgMessage, _SystemRepair.RepairDevice.NameWithType);
                            }

                            // _MsgDlg is passed by reference, so the callbacks can see the dialog
                            // while Show runs. The field is cleared once Show returns.
                            MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, dlgMessage, MessageViewerImage.Warning, MessageViewerButton.OK, dlgButtonText, null, out _MsgDlg);
                            _MsgDlg = null;
                        }
                        return;
                    }

                    // With no network a retry cannot proceed, so the user is warned instead. This
                    // warning has no owner and is not kept in _MsgDlg, so the connection callbacks
                    // never close it.
                    if(!NetworkHelper.IsNetworkAvailable())//网络不正常时，提醒用户
                    {
                        string dlgMessage = IoC.Get<ILanguageService>().GetString("sr_firmware_download_view_msg_failed");
                        string dlgButtonText = IoC.Get<ILanguageService>().GetString("btn_ok");
                        MessageViewerDialog.Show(_AppContext.AppName, dlgMessage, MessageViewerImage.Warning, MessageViewerButton.OK, dlgButtonText, null);
                        return;
                    }
                    // Retries by going back to the downloading page.
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/DownloadingFirmwareView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Closes an open disconnect warning on reconnect. The field is checked again inside the
        /// posted action because it may be cleared before the action runs.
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
        /// Raises the disconnect warning on the UI thread, unless one is already held in _MsgDlg,
        /// checked both before and after posting.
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
