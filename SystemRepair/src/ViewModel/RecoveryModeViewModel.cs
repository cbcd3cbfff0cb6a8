/*
 * Backs the page shown while the device is in recovery mode or cannot be found, and waits for it
 * to connect. Activation logs the event and registers for connection callbacks; deactivation
 * closes any open disconnect warning and unregisters. When the device connects, the page closes
 * the warning and goes either to the repairing page, if the session is waiting for a connection,
 * or back to the standard start page. ShowDisconnected is public and raises the warning, and the
 * link command opens the DFU-mode page.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TS.Framework.Core;
using TS.Service;
using TS.Service.Device;
using TS.UI.Controls;
using TS.UI.Dialogs.MessageViewer;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region RecoveryModeViewModel
    [System.ComponentModel.Composition.Export(typeof(RecoveryModeViewModel))]
    public class RecoveryModeViewModel : Screen , IConnentionChangedProcessor
    {
        #region Variables

        private ApplicationContext _AppContext;
        private ISystemRepair _SystemRepair;
        private ModernFrame _Frame;
        /// <summary>
        /// Holds the warning opened by ShowDisconnected through the out argument. OnConnected and
        /// OnDeactivate close it and clear the field.
        /// </summary>
        private MessageViewerDialog _MsgDlg = null;
        #endregion

        #region Constructors
        public RecoveryModeViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
        }
        #endregion

        #region Screen Overrides
        protected override void OnViewLoaded(object view)
        {
            // Frame captured at load; every navigation on this page targets it.
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as DependencyObject);
            base.OnViewLoaded(view);
        }
        protected override void OnActivate()
        {
            WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_REPAIRMODEEXITED, "Recovery");

            _SystemRepair = _AppContext.GetSystemRepair();
            _SystemRepair.SetConnectionChangedCallback(this);

            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            // Closes a warning that is still open so it does not outlive the page.
            if (_MsgDlg != null)
            {
                _MsgDlg.Close();
                _MsgDlg = null;
            }
            _SystemRepair.SetConnectionChangedCallback(null);

            base.OnDeactivate(close);
        }
        #endregion

        #region IConnentionChangedProcessor Members
        public void OnConnected()
        {
            // Runs through the application dispatcher at background priority, since closing a
            // window and navigating are UI-thread work.
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                //关闭弹框
                if (_MsgDlg != null)
                {
                    _MsgDlg.Close();
                    _MsgDlg = null;
                }

                // IsWaitingForConnect picks the target. A repair waiting for the device resumes on
                // the repairing page; otherwise the flow restarts from the standard start page.
                if (_SystemRepair.IsWaitingForConnect)
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RepairingView.xaml", _Frame);
                }
                else
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/NormalStartView.xaml", _Frame);
                }
            }));
        }

        /// <summary>
        /// This callback does nothing; ShowDisconnected is the only place this page raises the
        /// warning.
        /// </summary>
        public void OnDisconnected()
        {
        }
        #endregion

        #region Commands
        public RelayCommand LinkerCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    //跳转到进入DFU界面
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/DFUModeView.xaml", _Frame);
                });
            }
        }
        #endregion

        #region Show MessageBox
        public void ShowDisconnected()
        {
            // Re-reads the session so the method does not depend on OnActivate having run.
            _SystemRepair = _AppContext.GetSystemRepair();
            // Warns only while the session is waiting for a connection; otherwise it does nothing.
            if (_SystemRepair.IsWaitingForConnect)
            {
                string dlgMessage = IoC.Get<ILanguageService>().GetString("sr_firmware_download_view_msg_disconnected");
                string dlgButtonText = IoC.Get<ILanguageService>().GetString("btn_ok");
                if (_SystemRepair.RepairDevice != null)
                {
                    dlgMessage = String.Format(dlgMessage, _SystemRepair.RepairDevice.NameWithType);
                }

                // _MsgDlg is passed by reference, so OnConnected and OnDeactivate can see the
                // dialog while Show runs. It is cleared once Show returns.
                MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, dlgMessage, MessageViewerImage.Warning, MessageViewerButton.OK, dlgButtonText, null, out _MsgDlg);
                _MsgDlg = null;
            }
        }
        #endregion
    }
    #endregion
}
