/*
 * Drives the firmware-check step of system repair. On activation it shows the repair device's
 * name, type and a header for its mode, and starts a background firmware query unless
 * ISystemRepair already holds a version. Results come back through the IFirmwareChecker methods,
 * which set Version, State and IsQueryingCompleted. Those values gate the Download, Copy and
 * Select commands, so OnCompleted asks WPF to re-evaluate their CanExecute on the UI thread. The
 * download folder is restored from repair.config when the view loads and written back when the
 * user browses. Downloading checks free space and an already present package before going to the
 * downloading or completed page, and a device disconnect returns the frame to the start page.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using IoC = TS.Framework.Core.IoC;
using System.Collections.Generic;

using System.ComponentModel.Composition;
using Microsoft.Win32;
using TS.Framework.Core;
using TS.Framework.Helper;
using TS.Framework.Util;
using TS.Common.Helper;
using TS.UI;
using TS.UI.Presentations;
using TS.UI.Controls;
using TS.UI.Dialogs.MessageViewer;
using TS.Service;
using TS.Service.Device;
using TS.Foundation.Data.Device;
using TS.Service.UtilFunc;
using System.Threading.Tasks;

namespace SystemRepair.ViewModel
{
    /// <summary>
    /// Exported through MEF under its own type. While active it is both the firmware-check and the
    /// connection-change callback of ISystemRepair.
    /// </summary>
    [Export(typeof(CheckFirmwareViewModel))]
    public class CheckFirmwareViewModel : Screen, IFirmwareChecker, IConnentionChangedProcessor
    {
        #region CONST/DATA_MEMBER
        /// <summary>
        /// 2 × 1024³ = 2,147,483,648 bytes; an existing package must be strictly larger than this
        /// to be reused without downloading.
        /// </summary>
        const long MIN_PACKAGE_LENGTH  = (2 * (long)(1024.0 * 1024.0 * 1024.0));  //:2'GB
        /// <summary>
        /// 4 × 1024³ = 4,294,967,296 bytes; the download folder's drive needs at least this much
        /// free space, or the download is refused.
        /// </summary>
        const long SPACE_NEEDED_ON_PC = (4 * (long)(1024.0 * 1024.0 * 1024.0));   //:4'GB
        //
        private ApplicationContext _AppContext;
        private ILanguageService _LanguageService;
        private IDeviceService _DeviceService;
        private ISystemRepair _SystemRepair;
        /// <summary>
        /// Hosting frame found when the view loads and used as the navigation target in
        /// OnDisconnected; it stays null if no ModernFrame is an ancestor.
        /// </summary>
        private ModernFrame _Frame;
        //
        private string _TargetTitle;
        private string _TargetDevice;
        private string _TargetModel;
        private string _Version;
        private string _DownloadFolder;
        /// <summary>
        /// False from the start of a query until OnCompleted runs; the Download, Copy and Select
        /// commands require it to be true.
        /// </summary>
        private Boolean _IsQueryingCompleted;
        /// <summary>
        /// Querying while a check runs, then Normal or Failed from OnCompleted; only Normal enables
        /// the Download, Copy and Select commands.
        /// </summary>
        private FirmwareInfoState _State;
        #endregion

        /// <summary>
        /// Resolves services and subscribes to the event aggregator; _SystemRepair is not fetched
        /// here but on each activation.
        /// </summary>
        public CheckFirmwareViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
            _LanguageService = IoC.Get<ILanguageService>();
            _DeviceService = _AppContext.GetDeviceService();

            //
            _AppContext.GetEventAggregator().Subscribe(this);
        }

        /// <summary>
        /// Restores the download folder. The LastDownloadFolder value from repair.config next to
        /// the executable is used only if it names an existing directory; otherwise the path is
        /// built from DiskHelper.GetHardDiskLargestFreeSpace(), a fixed folder and the application
        /// name, and nothing here creates that path.
        /// </summary>
        protected override void OnViewLoaded(Object view)
        {
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as DependencyObject);
            //
            // Read Last DownloadFolder Config
            string strLastDownloadFolder = null;
            string strConfigPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "repair.config");
            if (File.Exists(strConfigPath))
            {
                strLastDownloadFolder = (new AppConfigHelper(strConfigPath)).ReadConfig("LastDownloadFolder");
            }
            // An absent key, an empty value or a folder deleted since it was saved all fall
            // through to the default path.
            if (string.IsNullOrEmpty(strLastDownloadFolder) || !Directory.Exists(strLastDownloadFolder))
            {
                strLastDownloadFolder = System.IO.Path.Combine(DiskHelper.GetHardDiskLargestFreeSpace(), "Peldabex", _AppContext.AppName);
            }
            DownloadFolder = strLastDownloadFolder;
            //
            base.OnViewLoaded(view);
        }
        /// <summary>
        /// Fetches ISystemRepair again on each activation and registers this instance for firmware
        /// and connection callbacks; OnDeactivate undoes both registrations.
        /// </summary>
        protected override void OnActivate()
        {
            _SystemRepair = _AppContext.GetSystemRepair();
            _SystemRepair.SetCheckFirmwareCallback(this);
            _SystemRepair.SetConnectionChangedCallback(this);
            //
            IDeviceContext curDevice = _SystemRepair.RepairDevice;
            if (curDevice != null)
            {
                TargetDevice = curDevice.NameWithType;
                TargetModel = _DeviceService.GetDeviceType(curDevice);
                // The query starts only when no firmware version has been recorded, so returning
                // to this page after a successful check does not query again; RefreshCommand
                // forces a new query.
                if (String.IsNullOrEmpty(_SystemRepair.FirmwareVersion))
                {
                    CheckFirmwareVersionInfo();
                }
                // Chooses the header text and the usage report by device mode; any mode other than
                // Normal, NormalRecovery or DFU leaves TargetTitle at its previous value.
                if (DeviceMode.Normal_Mode == curDevice.Mode)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.UIShow, "Normal");
                    TargetTitle = _LanguageService.GetString("sr_firmware_check_view_tip_header_normal");
                }
                else if (DeviceMode.NormalRecovery_Mode == curDevice.Mode)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.UIShow, "Recovery");
                    TargetTitle = _LanguageService.GetString("sr_firmware_check_view_tip_header_recovery");
                }
                else if (DeviceMode.DFU_Mode == curDevice.Mode)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.UIShow, "DFU");
                    TargetTitle = _LanguageService.GetString("sr_firmware_check_view_tip_header_dfu");
                }
            }
            //
            base.OnActivate();
        }
        /// <summary>
        /// Clears both callbacks so ISystemRepair stops calling into this view model once it leaves
        /// the screen; this relies on OnActivate having set _SystemRepair.
        /// </summary>
        protected override void OnDeactivate(Boolean close)
        {
            _SystemRepair.SetCheckFirmwareCallback(null);
            _SystemRepair.SetConnectionChangedCallback(null);
            //
            base.OnDeactivate(close);
        }

        #region Members
        /// <summary>
        /// Each property here stores its value and raises PropertyChanged at once with its name as
        /// a string literal, so renaming a property requires changing that string as well.
        /// </summary>
        public String TargetTitle
        {
            get
            {
                return _TargetTitle;
            }
            set
            {
                _TargetTitle = value;
                RaisePropertyChangedEventImmediately("TargetTitle");
            }
        }
        public String TargetDevice
        {
            get
            {
                return _TargetDevice;
            }
            set
            {
                _TargetDevice = value;
                RaisePropertyChangedEventImmediately("TargetDevice");
            }
        }
        public String TargetModel
        {
            get
            {
                return _TargetModel;
            }
            set
            {
                _TargetModel = value;
                RaisePropertyChangedEventImmediately("TargetModel");
            }
        }
        /// <summary>
        /// Set from the product version passed to OnFirmwareInfo.
        /// </summary>
        public String Version
        {
            get
            {
                return _Version;
            }
            set
            {
                _Version = value;
                RaisePropertyChangedEventImmediately("Version");
            }
        }
        public String DownloadFolder
        {
            get
            {
                return _DownloadFolder;
            }
            set
            {
                _DownloadFolder = value;
                RaisePropertyChangedEventImmediately("DownloadFolder");
            }
        }
        public Boolean IsQueryingCompleted
        {
            get
            {
                return _IsQueryingCompleted;
            }
            set
            {
                _IsQueryingCompleted = value;
                RaisePropertyChangedEventImmediately("IsQueryingCompleted");
            }
        }
        public FirmwareInfoState State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
                RaisePropertyChangedEventImmediately("State");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Every getter builds a new RelayCommand. Refresh has no CanExecute, so it can start a
        /// query even while another is running.
        /// </summary>
        public RelayCommand RefreshCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    CheckFirmwareVersionInfo();
                }, null);
            }
        }
        /// <summary>
        /// Cancelling the folder dialog leaves everything as it was. The chosen path is saved only
        /// when repair.config already exists; otherwise the choice lasts for this session only.
        /// </summary>
        public RelayCommand BrowseCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    FolderBrowserDialog dlg = new FolderBrowserDialog();
                    dlg.ShowNewFolderButton = false;
                    if (DialogResult.OK != dlg.ShowDialog())
                    {
                        return;
                    }
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.BrowseFolder, "");
                    //
                    // Save last DownloadFolder in Config 
                    string strConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "repair.config");
                    if (File.Exists(strConfigPath))
                    {
                        (new AppConfigHelper(strConfigPath)).WriteConfig(new KeyValuePair<string, string>("LastDownloadFolder", dlg.SelectedPath));
                    }
                    //
                    DownloadFolder = dlg.SelectedPath;
                }, null);
            }
        }
        /// <summary>
        /// Steps run in a fixed order: free-space check, reuse of an existing package, network
        /// check, then navigation to the downloading page. Each failed check shows an error dialog
        /// owned by ISystemRepair.Owner and stops there.
        /// </summary>
        public RelayCommand DownloadCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.DownloadFirmware, "");
                    //

                    #region Check free disk space on PC-> Pop a message &Go back
                    //
                    var nFreeBytes = DiskHelper.GetSpecifyDirectoryFreeSpace(DownloadFolder);
                    const long lSpaceRequired = SPACE_NEEDED_ON_PC;
                    // Example: 3 GiB free is below the 4,294,967,296 bytes required, so the
                    // insufficient-space message appears and ISystemRepair's folder and package
                    // paths are left untouched.
                    if (nFreeBytes < lSpaceRequired)
                    {
                        String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_insufficient_space");
                        String strButtonText = _LanguageService.GetString("btn_ok");
                        MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Error, MessageViewerButton.OK, strButtonText);
                        return;
                    }

                    #endregion

                    _SystemRepair.FirmwareFolder = DownloadFolder;
                    // The package path is the download folder plus the last segment of the
                    // firmware URL; a URL ending in /fw.pkg with folder D:\FW gives D:\FW\fw.pkg.
                    _SystemRepair.FirmwarePackage = Path.Combine(DownloadFolder, Path.GetFileName(_SystemRepair.FirmwareURL));
                    if (File.Exists(_SystemRepair.FirmwarePackage))
                    {
                        FileInfo fileInfo = null;
                        // A FileInfo failure is swallowed and leaves fileInfo null, which counts
                        // the same as having no usable package.
                        try
                        {
                            fileInfo = new FileInfo(_SystemRepair.FirmwarePackage);
                        }
                        catch
                        {
                        }
                        // A package of 2,147,483,648 bytes or fewer is downloaded again; a larger
                        // one skips straight to the download-complete page.
                        if (fileInfo != null && fileInfo.Length > MIN_PACKAGE_LENGTH)
                        {
                            NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/FirmwareDownloadCompleteView.xaml", null);
                            return;
                        }
                    }
                    // The network is checked only after the reuse test, so an already downloaded
                    // package can be used without a connection.
                    if (!NetworkHelper.IsNetworkAvailable())
                    {
                        String strMessage = _LanguageService.GetString("sr_firmware_download_view_msg_failed");
                        String strButtonText = _LanguageService.GetString("btn_ok");
                        MessageViewerDialog.Show(_SystemRepair.Owner, _AppContext.AppName, strMessage, MessageViewerImage.Error, MessageViewerButton.OK, strButtonText);
                        return;
                    }
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/DownloadingFirmwareView.xaml", null);
                }, delegate(Object p)
                {
                    // Download needs a finished query with State Normal, a non-empty folder and a
                    // firmware URL from ISystemRepair.
                    return IsQueryingCompleted && !String.IsNullOrEmpty(DownloadFolder) && (FirmwareInfoState.Normal == State) && !String.IsNullOrEmpty(_SystemRepair.FirmwareURL);
                });
            }
        }
        /// <summary>
        /// Opens the firmware URL through UtilFunc.OpenWebSite; any exception is swallowed and the
        /// page stays as it is.
        /// </summary>
        public RelayCommand CopyCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.CopyFirmwareURL, "");
                    //
                    try
                    {
                        UtilFunc.OpenWebSite(_SystemRepair.FirmwareURL);
                    }
                    catch { } // Ignore this error
                }, delegate(Object q)
                {
                    return IsQueryingCompleted && (FirmwareInfoState.Normal == State) && !String.IsNullOrEmpty(_SystemRepair.FirmwareURL);
                });

            }
        }
        /// <summary>
        /// Goes to the manual package selection page; enabled under the same conditions as Copy.
        /// </summary>
        public RelayCommand SelectCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.SelectPackage, "");
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/ManualSelectFirmwareView.xaml", null);
                }, delegate(Object q)
                {
                    return IsQueryingCompleted && (FirmwareInfoState.Normal == State) && !String.IsNullOrEmpty(_SystemRepair.FirmwareURL);
                });
            }
        }
        #endregion

        /// <summary>
        /// Runs the query on a thread-pool task, so the state setters below raise PropertyChanged
        /// off the UI thread. A non-zero result goes to OnCompleted directly. On NO_ERROR nothing
        /// more happens here, and IsQueryingCompleted stays false until OnCompleted is called
        /// through the registered callback.
        /// </summary>
        private void  CheckFirmwareVersionInfo()
        {
            Task.Factory.StartNew(() =>
            {
                State = FirmwareInfoState.Querying;
                IsQueryingCompleted = false;
                int iResult = _SystemRepair.CheckFirmwareInfo();
                if (iResult != (int)TS.Error.NO_ERROR)
                {
                    OnCompleted(iResult);
                }
            });
        }

        public void OnStart()
        {
        }
        /// <summary>
        /// Only the product version is displayed.
        /// </summary>
        public void OnFirmwareInfo(string strBuildVersion, string strProductVersion, string strFirmwareURL, string strFirmwareSHA1)
        {
            Version = strProductVersion;
        }
        /// <summary>
        /// Any non-zero error marks the query Failed, and NO_ERROR marks it Normal. WPF does not
        /// see this state change by itself, so InvalidateRequerySuggested runs on the UI thread to
        /// re-evaluate every command's CanExecute.
        /// </summary>
        public void OnCompleted(int iError)
        {
            IsQueryingCompleted = true;
            if (iError != (int)TS.Error.NO_ERROR)
            {
                State = FirmwareInfoState.Failed;
                WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.ServiceFail, "");
            }
            else
            {
                State = FirmwareInfoState.Normal;
                WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.ServiceSuccess, "");
            }
            //
            // Refresh all the RelayCommand UI
            Execute.OnUIThread(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            });
        }
        public void OnConnected()
        {
        }
        /// <summary>
        /// Queued on the UI thread at Background priority; it sends the frame back to the start
        /// page.
        /// </summary>
        public void OnDisconnected()
        {
            Execute.UIThreadBeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/NormalStartView.xaml", _Frame!=null?_Frame:null);
            }));
        }     
    }
}
