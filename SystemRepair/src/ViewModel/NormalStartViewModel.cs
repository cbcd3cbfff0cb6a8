/*
 * Backs the first page of the standard repair. Its start command chooses the next page from the
 * connected device's state, and its advance command switches to the advanced flow. Services are
 * fetched from the application context when the view loads, so the start command does nothing if
 * it runs before that.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TS.Framework.Core;
using TS.Service;
using TS.Service.Device;
using TS.Foundation.Data.Device;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region NormalStartViewModel
    [System.ComponentModel.Composition.Export(typeof(NormalStartViewModel))]
    public class NormalStartViewModel : Screen
    {
        #region Variables
        private ApplicationContext _AppContext;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;

        #endregion

        #region Constructors
        public NormalStartViewModel()
        {
        }
        #endregion

        #region Screen Overrides

        protected override void OnViewLoaded(object view)
        {
            _AppContext = IoC.Get<ApplicationContext>();
            _DeviceService = _AppContext.GetDeviceService();
            // This is the same session whose IsAdvanced flag the start command sets.
            _SystemRepair = _AppContext.GetSystemRepair();

            base.OnViewLoaded(view);
        }

        #endregion

        #region Commands
        /// <summary>
        /// Called when [start Command].
        /// </summary>
        public RelayCommand StartCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Logged before any check, so the click is reported even when nothing
                    // navigates.
                    WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_START_TO_STANDARD_WINDOW, "Standard");

                    //go to next
                    if (_SystemRepair == null)
                    {
                        return;
                    }

                    IDeviceContext deviceContext = null;
                    // With no device ID or no device service, deviceContext stays null, which the
                    // next check treats like recovery mode.
                    if (!string.IsNullOrEmpty(_SystemRepair.DeviceID) && _DeviceService != null)
                    {
                        deviceContext = _DeviceService.GetDevice(_SystemRepair.DeviceID);
                    }

                    // A device that cannot be found, or one in recovery mode, goes to the
                    // recovery-mode page instead of the firmware check.
                    if (deviceContext == null || DeviceMode.Recovery == deviceContext.Mode)
                    {
                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RecoveryModeView.xaml", null);
                        return;
                    }
                    WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_REPAIRMODEEXITED, "Normal");
                    // Marks the session as a standard repair. The download-complete page reads
                    // this flag to log which mode is in use.
                    _SystemRepair.IsAdvanced = false;
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/CheckFirmwareView.xaml", null);

                });

            }
        }


        public RelayCommand AdvanceCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/AdvanceStartView.xaml", null);
                });
            }
        }
        #endregion
    }
    #endregion
}
