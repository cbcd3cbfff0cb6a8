/*
 * Controls the application's lifetime. The constructor sets up log4net and stores the WPF
 * application. OnStartup then enforces a single instance, logs machine and library details,
 * applies proxy and log settings, and installs crash reporting through StartRuntime. It builds the
 * main window but shows it only after the file-modification check passes. Background tasks hash
 * the bundled DLLs and repeatedly end a named process until OnExit sets isExit. PCInfo fills
 * _totalPhysicalMemory as a side effect, so it must run before that value is reported. OnExit sets
 * the flag, shuts down GAHelper and unhooks exception handlers.
 */
using BugSplat;
using iCareFone4SocialApp.Helpers;
using ICareFone.Logic;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using log4net;
using log4net.Config;
using Microsoft.VisualBasic.Devices;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TS.Common.Helper;
using IOPath = System.IO.Path;
using ControlLib = TS.ControlLib;
using TS.Common.AntiCrackImpl;
using System.Net.Http;
using Microsoft.Web.WebView2.Core;
using iCareFone.Logic;

namespace iCareFone4SocialApp
{
    public class AppBase
    {
        /// <summary>
        /// Named mutex held while the process lives so that only one instance runs. It is static so
        /// ReleaseSingleMutex can drop it from the crash callback. It stays null when the restart
        /// argument skipped the check.
        /// </summary>
        private static Mutex objSingleMutex;

        /// <summary>
        /// Formatted total RAM. It is set inside Getwin32OperatingSystemInfo while PCInfo builds
        /// the startup log line, then sent with report BP100013. It stays null if the memory lookup
        /// threw.
        /// </summary>
        string _totalPhysicalMemory;
        /// <summary>
        /// Loop flag for the process-watch task started in OnStartup. OnExit sets it to true, so
        /// the loop ends after its current sleep.
        /// </summary>
        bool isExit;
        /// <summary>
        /// Logging is configured here, before OnStartup, because every later step logs through
        /// logger. The relative config path resolves against the current directory at construction
        /// time, which OnStartup only later switches to the executable folder.
        /// </summary>
        public AppBase(System.Windows.Application app)
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo("Config/log.config"));
            logger = LogManager.GetLogger("");
            Current = app;
        }
        /// <summary>
        /// Static so that code without an AppBase instance can reach the WPF application passed to
        /// the constructor.
        /// </summary>
        public static System.Windows.Application Current { get; private set; }
        /// <summary>
        /// Order matters here. The mutex check comes first. PCInfo must run before BP100013 is
        /// reported, the crash handlers are attached before the window exists, and the window is
        /// shown only at the very end.
        /// </summary>
        public void OnStartup(System.Windows.StartupEventArgs e)
        {
            // When the only argument is exactly "restart", no mutex is taken and objSingleMutex
            // stays null. Any other arguments, including none, go through the single-instance
            // check.
            if (!(e.Args.Length == 1 && e.Args[0] == "restart"))
            {
                bool createNew;
                // createNew is false when a mutex with this name already exists. In that case the
                // running instance is passed to HandleRunningInstance and this process exits with
                // code 0.
                objSingleMutex = new Mutex(true, CONST.ProductRegistryKey, out createNew);
                if (!createNew)
                {
                    TS.Common.Helper.LogHelper.WriteLog("Application exit because another instance is running now.");
                    MultProcessHelper.HandleRunningInstance(MultProcessHelper.RunningInstance());
                    Environment.Exit(0);
                    return;
                }
            }
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one, so this reports the
            // process bitness, not the OS bitness.
            string x86Platform = IntPtr.Size == 4 ? "x86" : "x64";
            // PCInfo is evaluated here and, as a side effect, fills _totalPhysicalMemory.
            logger.Info(string.Format("Result Code Application Start up {0},Site={1} Platform:{2},Version:{3} {4}", CONST.PRODUCTNAME, "Net", x86Platform, GetVersion(), PCInfo()));
            // From here on, relative paths resolve against the executable folder.
            // Config/log.config was already read before this point.
            Environment.CurrentDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            GAHelper.InitializeCoreUserState();

            // The startup view model is initialised and registered with IoC before later steps
            // run.
            StartupViewModel svm = new StartupViewModel();
            svm.SimplestToolInitializer();
            IoC.AddSigtonInstance(svm);
            // Both calls start fire-and-forget tasks, so their log lines can appear after later
            // startup messages.
            LogSystemInfo();
            GetMD();
            logger.Info("beging ComRegisterHelper Init");
            ComRegisterHelper.Init();
            logger.Info("end ComRegisterHelper Init");
            AppViewHelper.InitCommonStyles();
            var st = Settings.InStance;
            string ip;
            string port;
            // The proxy is applied only when a non-blank ip is stored. port is passed through as
            // read.
            Settings.InStance.GetIPPort(out ip, out port);
            if (!string.IsNullOrWhiteSpace(ip))
            {
                new ProxyViewModel<ViewDataBase>().SetProxy(ip, port);
            }
            LogHelper.IsLogTest = st.IsEnableLogTest;
            ComLog.InitLogger(st.IsEnableLogTest);
            // Crash handlers are attached here only if the IsBugCollected setting is on.
            StartRuntime();
            NotifyModelBase.ExcuteOnUI = ControlLib.Helpers.DispatcherHelper.OnUIThread;
            DirectoryHelper.AppProductName = CONST.PRODUCTNAME;
            DirectoryHelper.OldAppProductName = CONST.OldAppName;
            // The window is constructed now but shown last, so an exit from the check below leaves
            // it unshown.
            var window = new MainWindow(); // 主窗口
            InstallJumpLink();

            // If AntiCrackImpl.CheckFilesBeModified returns true, a two-button dialog offers the
            // download page. The process then exits whichever button is pressed.
            if (AntiCrackImpl.CheckFilesBeModified())
            {
                if(ControlLib.Enums.EnumMessageButton.MessageBoxButtonYes ==
                    ControlLib.Dialogs.TSMessageBox.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("version_is_cracked"), AppViewHelper.GetAppResourceStr("down_load"), AppViewHelper.GetAppResourceStr("cancel_button"), ControlLib.Enums.EnumMessageImage.Notice_Erro))
                {
                    CBSHelper.JumpLink(TSCommon.ProductLinkType.Download);
                }
            
                logger.Warn("anti crack"); 
                Environment.Exit(0);
                return;
            }

            GAHelper.SetGAPara(true);
            GAHelper.ReportGA(GAHelper.BP100001, "");
            GAHelper.ReportGA(GAHelper.BP100013, _totalPhysicalMemory);
            TS.Common.Helper.LogHelper.WriteLog("send start end");
            Version ver = null;
            try
            {
                // If OSVersion throws InvalidOperationException, ver stays null and is treated
                // like a version below 10.
                ver = System.Environment.OSVersion.Version;
            }
            catch (InvalidOperationException) { }


            //驱动安装是异步的
            if (ver == null || ver.Major < 10)
            {
                // Runs only for a major version below 10 or an unknown version.
                svm.InstallAdroidDriver();
            }
            // Captured by the task's closure, so only the first pass can show the warning.
            bool isFirst = true;
            // Starts a pool-thread loop whose task is never awaited. The first pass warns if the
            // process exists; every pass then kills it and sleeps 5 s until isExit becomes true.
            var task = Task.Factory.StartNew(() =>
            {
                while (!isExit)
                {
                    if (isFirst && TS.Common.Helper.MultProcessHelper.ExistProcess("itunes"))
                    {
                        Thread.Sleep(1000);
                        // The message box is posted to the UI thread because WPF windows cannot be
                        // shown from this pool thread.
                        ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
                        {
                            AppViewHelper.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("not_run_iTunes")));
                        });
                    }
                    isFirst = false;
                    // The kill runs on every pass, including the first, whether or not a warning
                    // was shown.
                    TS.Common.Helper.MultProcessHelper.KillProcess("itunes");
                    Thread.Sleep(5 * 1000);
                }
            });
            window.Show();
        }

        /// <summary>
        /// On a pool thread, MD5-hashes each listed DLL in the startup folder and logs a JSON map
        /// from file name to hex digest. Missing files are skipped, so when none exist the logged
        /// map is "{}".
        /// </summary>
        public void GetMD()
        {
            Task.Run(() =>
            {
                List<string> dllList = new List<string>();
                dllList.Add("RegisterAndLog.dll");
                dllList.Add("CommonRegister.dll");
                dllList.Add("iCareFone.View.Common.dll");
                dllList.Add("ICareFone.ViewModel.dll");
                dllList.Add("ICareFone.Logic.dll");
                dllList.Add("ICareFone.Encaps.dll");
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // A single MD5 instance is reused for every file and disposed only after the loop.
                var md5 = MD5.Create();

                foreach (var name in dllList)
                {
                    var fileName = IOPath.Combine(DirectoryHelper.StartupPath, name);
                    if (!File.Exists(fileName))
                        continue;
                    using (var fs = File.OpenRead(fileName))
                    {
                        var sb = new StringBuilder();
                        byte[] hash = md5.ComputeHash(fs);
                        for (int i = 0; i < hash.Length; i++)
                        {
                            // Each byte becomes two lowercase hex digits, for example 0x0A becomes
                            // "0a", so a 16-byte digest gives 32 characters.
                            sb.Append(hash[i].ToString("x2"));
                        }
                        // The list names are distinct, so Add never meets a duplicate key.
                        dic.Add(name, sb.ToString());
                    }
                }
                var jstr = JsonConvert.SerializeObject(dic);
                logger.Info(string.Format("GetMD:{0} {1} {2} {3}", IntPtr.Size, "Net", CONST.PRODUCTNAME, jstr));
                md5.Dispose();
            });
        }
        /// <summary>
        /// Combines the registry product name, the .NET OS version string and the WMI details. Any
        /// exception returns an empty string and drops pieces already gathered.
        /// </summary>
        string PCInfo()
        {
            string s = "";
            try
            {
                string s2 = Getwin32OperatingSystemInfo();
                string s1 = RegistryHelper.GetRegistryData(Microsoft.Win32.Registry.LocalMachine,
                    "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "ProductName");
                s = "Current Version Name:" + s1 + ",OS Version=" +
                             System.Environment.OSVersion.VersionString + " " + s2;
            }
            catch
            {
            }
            return s;
        }
        /// <summary>
        /// Runs three lookups, each in its own try, so one failure still leaves the others in the
        /// result. OS rows overwrite os, so only the last row would be kept, while UUID rows are
        /// appended.
        /// </summary>
        string Getwin32OperatingSystemInfo()
        {
            string os = "";
            try
            {
                using (var searcher = new ManagementObjectSearcher(new SelectQuery("select Version,Caption,SerialNumber from win32_OperatingSystem")))
                {
                    foreach (ManagementBaseObject share in searcher.Get())
                    {
                        os = string.Format("Version:{0};\tCaption:{1};\tSerialNumber:{2}", share["Version"], share["Caption"], share["SerialNumber"]);
                    }
                }
            }
            catch (ManagementException)
            {
            }
            try
            {
                using (var searcher = new ManagementObjectSearcher(new SelectQuery("select UUID from Win32_ComputerSystemProduct")))
                {
                    foreach (ManagementBaseObject share in searcher.Get())
                    {
                        os += string.Format(";UUID:{0}", share["UUID"]);
                    }
                }
            }
            catch (ManagementException)
            {
            }
            try
            {
                ComputerInfo CI = new ComputerInfo();
                // Side effect: stores the formatted memory size that OnStartup later reports.
                _totalPhysicalMemory = StorageExtension.ToStorage(CI.TotalPhysicalMemory);

                os += ";\tTotalPhysicalMemory:" + _totalPhysicalMemory + ";";
            }
            catch (Exception ee)
            {
                logger.Info("Get PCInfos Exception", ee);
            }

            return os;
        }
        /// <summary>
        /// On a pool thread, logs the product and file versions of each listed library in the
        /// startup folder. All entries go into one line, in alphabetical order after the Sort.
        /// </summary>
        private void LogSystemInfo()
        {
            Task.Factory.StartNew(() =>
            {
                var names = new System.Collections.Generic.List<string>(){
                    "adbsdk",
                    "AndroidConnectSDK",
                    "crypt12lib",
                    "ios_manager",
                    "itunes_manager",
                    "iTunesDecrypt",
                    "lib_adb_communcation",
                    "lib_android_device_sdk",
                    "lib_convert_db_sdk",
                    "lib_package_data_sdk",
                    "RegisterAndLog",
                    "TSDataPackageSDK",
                    "TSLogSDK",
                    "lib_TSSqliteSDK",
                    "liblas",
                     "GgdriMgr"
               };
                names.Sort();
                var sb = new System.Text.StringBuilder();
                foreach (string name in names)
                {
                    try
                    {
                        string fileName = name + ".dll";
                        // An entry that already ends in .dll is used as is. No entry in this list
                        // does, so each one gets the suffix appended.
                        if (name.EndsWith(".dll"))
                            fileName = name;

                        string path = IOPath.Combine(DirectoryHelper.StartupPath, fileName);
                        // A missing file gets an error log line but does not stop the loop. An
                        // exception for one name is logged and the loop continues.
                        if (File.Exists(path))
                        {
                            var info = FileVersionInfo.GetVersionInfo(path);
                            sb.Append(fileName + " " + info.ProductVersion + " " + info.FileVersion + ";");
                        }
                        else
                        {
                            TS.Common.Helper.LogHelper.WriteErrorLog(fileName + ".dll is not exist！");
                        }
                    }
                    catch (Exception ex)
                    {
                        TS.Common.Helper.LogHelper.WriteExceptionLog("Get dll info:", ex);
                        TS.Common.Helper.LogHelper.WriteErrorLog("Get " + name + "  info error.");
                    }
                }
                TS.Common.Helper.LogHelper.WriteLog("dlls info: " + sb.ToString());
            });
        }
        /// <summary>
        /// Asks the register helper which page to open at launch and opens the register or download
        /// link to match. Any other result only writes a log line.
        /// </summary>
        private static void InstallJumpLink()
        {
            var flag = CommonRegister.Helpers.NewRegisterBuyHelper.CheckWebPageUrlOnStart();
            if (flag == DllWrapper.Register.WebPage.register)
            {
                CBSHelper.JumpLink(TSCommon.ProductLinkType.Register);
            }
            else if (flag == DllWrapper.Register.WebPage.download)
            {
                CBSHelper.JumpLink(TSCommon.ProductLinkType.Download);
            }
            else
            {
                TS.Common.Helper.LogHelper.WriteLog("InstallJumpLink:CBSHelper.JumpLink None");
            }
        }

        /// <summary>
        /// Returns the version of the entry assembly, that is the running executable, not of the
        /// assembly holding this class.
        /// </summary>
        public static Version GetVersion()
        {
            return System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
        }
        /// <summary>
        /// 初始化BugSplat
        /// </summary>
        private void InitBugSplat()
        {
            // Crash reporting depends on this setting. When it is off, none of the handlers below
            // are attached.
            if (!Settings.InStance.IsBugCollected)
            {
                logger.Warn("not collect crash");
                return;
            }
            var database = "iCareFone_WhatsAppTransfer_Win";
            // For example, an entry assembly named X gives the app name "X for Win".
            var appName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name + " for Win";
            var appVersion = GetVersion().ToString();

            CrashReporter.Init(database, appName, appVersion);
            CrashReporter.exceptionHandled += new CrashReporter.Callback(OnBugSplatEvent);
            CrashReporter.QuietMode = true;
            CrashReporter.ExitOnError = true;
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadException_EventHandler);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CrashReporter.AppDomainUnhandledExceptionHandler);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(TaskSchedulerUnobservedTaskException_EventHandler);
            System.Windows.Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledException_EventHandler);
            // Attaches only the files present in the logs folder at init time. Directory.GetFiles
            // throws DirectoryNotFoundException if that folder does not exist.
            CrashReporter.AdditionalFiles = Directory.GetFiles(IOPath.Combine(DirectoryHelper.StartupPath, "logs")).ToList();
        }

        private void ApplicationThreadException_EventHandler(object sender, ThreadExceptionEventArgs e)
        {
            CrashReporter.ApplicationThreadException(sender, e);
        }

        private void AppDomainUnhandledException_EventHander(object sender, UnhandledExceptionEventArgs e)
        {
            CrashReporter.AppDomainUnhandledExceptionHandler(sender, e);
        }

        private void TaskSchedulerUnobservedTaskException_EventHandler(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            //不知道为什么这个任务报错了，只能抛去主线程出来异常报出来
            ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                CrashReporter.TaskSchedulerUnobservedTaskExceptionHandler(sender, e);
            });
        }

        private void DispatcherUnhandledException_EventHandler(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            //允许页面被关机后出现报错可以继续使用软件
            var err = e.Exception as COMException;
            // Only a COM exception with exactly this error code is marked handled and ignored.
            // Every other dispatcher exception, including other COM codes, goes to the reporter.
            if (err != null && -2147221040 == err.ErrorCode)
            {
                e.Handled = true;
                return;
            }
            CrashReporter.DispatcherUnhandledExceptionHandler(sender, e);
        }
        /// <summary>
        /// Crash callback. It first releases the mutex so that its name is no longer held by this
        /// process. It then logs memory figures and the exception and shows the crash tip, with the
        /// product name in both placeholders.
        /// </summary>
        private void OnBugSplatEvent(Exception e)
        {
            ReleaseSingleMutex();
            var mem = Process.GetCurrentProcess();
            int size = 1024 * 1024;
            // Integer division by 1,048,576 truncates to whole megabytes, for example 1,572,864
            // bytes gives 1.
            logger.Info(string.Format("crash Process VirtualMemory:{0}MB WorkingSet: {1}MB PeakWorking:{2}MB PrivateMemory:{3}MB", mem.VirtualMemorySize64 / size, mem.WorkingSet64 / size, mem.PeakWorkingSet64 / size, mem.PrivateMemorySize64 / size));
            logger.Fatal("AppService.Component.DefaultBugSplat ", e);
            AppViewHelper.ShowOneButtonMessageBox(string.Format(ControlLib.Helpers.ApplicationHelper.GetResourceStr("app_crash_tip"), CONST.PRODUCTNAME, CONST.PRODUCTNAME));
            return;
        }
        /// <summary>
        /// Root logger, obtained with an empty name, used by the instance methods. The static
        /// methods here log through LogHelper instead.
        /// </summary>
        private readonly ILog logger;

        //添加获取系统错误原因
        [DllImport("Kernel32.dll")]
        public static extern int FormatMessage(int flag, ref IntPtr source, int msgid, int langid, ref string buf, int size, ref IntPtr args);

        private static string GetSysErrMsg(int errCode)
        {
            IntPtr tempptr = IntPtr.Zero;
            String msgText = null;
            int flg = FORMAT_MESSAGE_ALLOCATE_BUFFER | FORMAT_MESSAGE_IGNORE_INSERTS | FORMAT_MESSAGE_FROM_SYSTEM;
            FormatMessage(flg, ref tempptr, errCode, 0, ref msgText, 255, ref tempptr);
            return msgText;
        }

        const int FORMAT_MESSAGE_ALLOCATE_BUFFER = 0x00000100;
        const int FORMAT_MESSAGE_IGNORE_INSERTS = 0x00000200;
        const int FORMAT_MESSAGE_FROM_SYSTEM = 0x00001000;
        /// <summary>
        /// 退出程序
        /// </summary>
        /// <param name="e"></param>
        public void OnExit(System.Windows.ExitEventArgs e)
        {
            isExit = true;
            logger.Info(string.Format("exit ga count: {0}", GAHelper.GetGACount()));
            TS.Common.Helper.LogHelper.WriteLog("Result Code=XXXXXXXXXXXXXXXXXXXXXXXXX Application Exited. XXXXXXXXXXXXXXXXXXXXXXXXX");
            GAHelper.Exit();
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CrashReporter.AppDomainUnhandledExceptionHandler);
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= new EventHandler<System.Threading.Tasks.UnobservedTaskExceptionEventArgs>(CrashReporter.TaskSchedulerUnobservedTaskExceptionHandler);
            System.Windows.Application.Current.DispatcherUnhandledException -= new DispatcherUnhandledExceptionEventHandler(DispatcherUnhandledException_EventHandler);
            Thread.Sleep(1000);
        }
        /// <summary>
        /// Only installs crash reporting.
        /// </summary>
        protected void StartRuntime()
        {
            InitBugSplat();
        }
        private void ShowException(Exception e)
        {
            ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                if (e == null)
                    return;
                if (e.InnerException != null)
                {
                    System.Windows.MessageBox.Show(e.InnerException.StackTrace.ToString(), e.InnerException.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    System.Windows.MessageBox.Show(e.StackTrace.ToString(), e.Message, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });
        }

        /// <summary>
        /// Disposes the mutex handle without calling ReleaseMutex. The null check makes repeated
        /// calls harmless, as are calls when the restart launch never took a mutex.
        /// </summary>
        private static void ReleaseSingleMutex()
        {
            if (objSingleMutex == null)
            {
                return;
            }
            objSingleMutex.Dispose();
            objSingleMutex = null;
        }
    }
}
