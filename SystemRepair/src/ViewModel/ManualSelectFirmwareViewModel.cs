/*
 * Lets the user pick a local .ipsw firmware package and start a repair from it instead of from a
 * download. On activation it shows the device's name and preselects the last imported package
 * recorded in repair.config in the application folder, if that file still exists. The browse
 * command picks another package and writes the choice back under the same key. The repair command
 * is enabled only while the chosen path names an existing file; it stores the package and its
 * folder on the repair session before going to the repairing page, or shows the trial flow to
 * unregistered users. A disconnect while this screen is active sends its frame back to the
 * standard start page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

using System.Windows.Input;
using System.Windows.Threading;
using TS.Framework.Core;
using TS.Framework.Helper;
using TS.Service;
using TS.Service.Device;
using TS.UI.Controls;
using TS.UI.Dialogs.MessageViewer;
using TS.UI.Presentations;


namespace SystemRepair.ViewModel
{
    #region ManualSelectFirmwareViewModel
    [System.ComponentModel.Composition.Export(typeof(ManualSelectFirmwareViewModel))]
    public class ManualSelectFirmwareViewModel : Screen, IConnentionChangedProcessor
    {
        #region Variables
        private ApplicationContext _AppContext;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;
        /// <summary>
        /// Hosting frame found when the view loads. Navigation from the disconnect callback targets
        /// it explicitly.
        /// </summary>
        private ModernFrame _Frame;

        private string _TargetDevice;
        private string _FirmwarePackage;

        #endregion

        #region Constructors
        public ManualSelectFirmwareViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
            // Unlike the download screens, the device service is fetched once, in the constructor.
            _DeviceService = _AppContext.GetDeviceService();
        }
        #endregion

        #region Screen Overrides
        protected override void OnViewLoaded(object view)
        {
            // Walks up the visual tree from the view to its ModernFrame.
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as DependencyObject);
            base.OnViewLoaded(view);
        }

        protected override void OnActivate()
        {
            _SystemRepair = _AppContext.GetSystemRepair();
            _SystemRepair.SetConnectionChangedCallback(this);

            // RepairDevice is dereferenced without a null check, so a repair device must be set
            // before this screen activates.
            TargetDevice = _SystemRepair.RepairDevice.NameWithType;

            FirmwarePackage = null;
            // FirmwarePackage ends up null unless the remembered path still exists on disk.
            string firmwarePackageFile = null;
            // If repair.config is missing in the base directory, nothing is read here and
            // BrowseCommand writes nothing either.
            var cfgFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "repair.config");
            if (System.IO.File.Exists(cfgFile))
            {
                var helper = new AppConfigHelper(cfgFile);
                var lastPath = helper.ReadConfig("LastImportPackage");
                // A remembered path is used only when it is non-empty and the file still exists. A
                // package moved or deleted since the last import leaves the field empty and Repair
                // disabled.
                if (!String.IsNullOrEmpty(lastPath) && System.IO.File.Exists(lastPath))
                {
                    firmwarePackageFile = lastPath;
                }
            }
            FirmwarePackage = firmwarePackageFile;

            base.OnActivate();
        }

        protected override void OnDeactivate(bool close)
        {
            _SystemRepair.SetConnectionChangedCallback(null);

            base.OnDeactivate(close);
        }

        #endregion

        #region Properties

        public string TargetDevice
        {
            get { return _TargetDevice; }
            set
            {
                _TargetDevice = value;
                this.RaisePropertyChangedEventImmediately("TargetDevice");
            }
        }

        public string FirmwarePackage
        {
            get { return _FirmwarePackage; }
            set
            {
                _FirmwarePackage = value;
                this.RaisePropertyChangedEventImmediately("FirmwarePackage");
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
                return new RelayCommand(p =>
                {
                    // Logged before the registration check, so the click is reported in both
                    // branches.
                    WebLogService.GetInstance().GAReport(GA.Category.SYSREPAIR, GA.Action.SYSREPAIR_DOWNLOAD_FIRMWARE, "Select");

                    var registerManager = IoC.Get<ApplicationContext>().GetRegisterManager();
                    if (registerManager.IsRegsitered())
                    {
                        // Marks the repair as using a user-supplied package, the opposite of the
                        // download-complete screen.
                        _SystemRepair.IsDownload = false;
                        _SystemRepair.FirmwarePackage = FirmwarePackage;
                        // The folder comes from the package path; for example, C:\fw\x.ipsw gives
                        // C:\fw.
                        _SystemRepair.FirmwareFolder = System.IO.Path.GetDirectoryName(FirmwarePackage);

                        NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RepairingView.xaml", null);
                    }
                    else
                    {
                        // Unregistered users get the trial dialog, and every outcome returns
                        // without repairing. Register opens the registration dialog and Buy logs a
                        // purchase event.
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
                },
                    p =>
                    {
                        // Can-execute check: Repair is enabled only while a path is set and that
                        // file exists, which the handler above relies on when it derives the
                        // folder.
                        return !String.IsNullOrEmpty(FirmwarePackage) && System.IO.File.Exists(FirmwarePackage);
                    }
                );
            }
        }

        public RelayCommand BrowseCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    System.Windows.Forms.OpenFileDialog openFileDlg = new System.Windows.Forms.OpenFileDialog();
                    openFileDlg.Multiselect = false;
                    openFileDlg.DefaultExt = ".ipsw";
                    // Only files with the .ipsw extension are listed.
                    openFileDlg.Filter = "IPSW|*.ipsw";
                    var cfgFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "repair.config");
                    if (System.IO.File.Exists(cfgFile))
                    {
                        var helper = new AppConfigHelper(cfgFile);
                        var lastPath = helper.ReadConfig("LastImportPackage");
                        // Browsing starts in the folder of the last import even if that file is
                        // gone, because only emptiness is checked here.
                        if (!String.IsNullOrEmpty(lastPath))
                        {
                            openFileDlg.InitialDirectory = Path.GetDirectoryName(lastPath);
                        }
                    }

                    // Cancelling keeps the current selection and the stored path unchanged.
                    if (System.Windows.Forms.DialogResult.OK != openFileDlg.ShowDialog())
                    {
                        return;
                    }

                    // The choice is saved only when repair.config already exists; it is never
                    // created here.
                    if (System.IO.File.Exists(cfgFile))
                    {
                        var helper = new AppConfigHelper(cfgFile);
                        helper.WriteConfig(new KeyValuePair<string, string>("LastImportPackage", openFileDlg.FileName));
                    }

                    // The chosen path feeds both the bound text and the Repair command's
                    // can-execute check.
                    FirmwarePackage = openFileDlg.FileName;
                }
               );
            }
        }

        public RelayCommand BackCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                   // Returns to the previous page, passing the check-firmware view's path as the
                   // parameter.
                   NavigationCommands.BrowseBack.Execute("/SystemRepair;component/Views/CheckFirmwareView.xaml", null);
                });
            }
        }

        /// <summary>
        /// Reconnection needs no action on this screen.
        /// </summary>
        public void OnConnected()
        {
            return;
        }

        public void OnDisconnected()
        {
            // A disconnect abandons the manual selection. The start page is loaded, on the UI
            // thread, into the frame captured when the view loaded.
            Execute.UIThreadBeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() =>
            {
                NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/NormalStartView.xaml", _Frame);
            }));

        }
        #endregion
    }
    #endregion
}
