/*
 * Backs the advanced repair start page. On load it fetches the application context, the device
 * service and the system repair object, and its repair command picks the next page from the
 * device's mode. A device that cannot be found, or one in recovery mode, leads to the recovery
 * mode page; any other found device marks the repair as advanced and leads to the firmware check
 * page.
 */
namespace SystemRepair.ViewModel
{
    using System;
    using System.Windows.Input;
    using System.ComponentModel.Composition;

    using TS.Framework.Core;
    using TS.UI.Presentations;
    using TS.UI.Navigations;
    using SystemRepair.Views;
    using TS.Service;
    using TS.Service.Device;
    using TS.Foundation.Data.Device;
    using GA;

    [Export(typeof(AdvanceStartViewModel))]
    public class AdvanceStartViewModel : Screen
    {
        #region constructor
        public AdvanceStartViewModel()
        {

        }
        #endregion

        #region property
        /// <summary>
        /// Filled only in OnViewLoaded, so before the view loads RepairCommand reports and then
        /// returns at the null check.
        /// </summary>
        private ApplicationContext _AppContext;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;
        #endregion

        #region event override
        protected override void OnViewLoaded(object view)
        {
            this._AppContext = IoC.Get<ApplicationContext>();
            this._DeviceService = this._AppContext.GetDeviceService();
                       
            this._SystemRepair = this._AppContext.GetSystemRepair();
            base.OnViewLoaded(view);
        }
        #endregion

        #region command
        /// <summary>
        /// 点击修复按钮
        /// </summary>
        public RelayCommand RepairCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The report is sent before the null check, so it fires even when no repair
                    // object is present.
                    WebLogService.GetInstance().GAReport(Category.DRCompany, GA.Action.OpenModeSuccess ,"Advance");
                    //跳转神器修复界面
                    if (this._SystemRepair == null)
                    {
                        return;
                    }
                    IDeviceContext oneDevice = null;
                    // An empty DeviceID or a missing device service leaves oneDevice null, which
                    // routes to the recovery page below.
                    if (!string.IsNullOrEmpty(this._SystemRepair.DeviceID) && this._DeviceService != null)
                    {
                        oneDevice = this._DeviceService.GetDevice(this._SystemRepair.DeviceID);
                    }
                    // Example: with DeviceID set and the device in Recovery mode, the command goes
                    // to RecoveryModeView; the same device in any other mode sets IsAdvanced and
                    // goes to CheckFirmwareView.
                    if (oneDevice==null || DeviceMode.Recovery == oneDevice.Mode)
                    {
                        NavigationCommands.GoToPage.Execute(RecoveryModeView.ViewUri, null);
                    }
                    else
                    {
                        // The flag is stored on the repair object from the application context
                        // before navigating; the recovery branch leaves it unchanged.
                        this._SystemRepair.IsAdvanced = true;
                        NavigationCommands.GoToPage.Execute(CheckFirmwareView.Uri, null);
                    }

                });
            }
        }

        /// <summary>
        /// 点击返回按钮
        /// </summary>
        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // Back uses GoToPage to the normal start page rather than a back step.
                    NavigationCommands.GoToPage.Execute(NormalStartView.Uri, null);
                });
            }
        }
        #endregion
    }
}
