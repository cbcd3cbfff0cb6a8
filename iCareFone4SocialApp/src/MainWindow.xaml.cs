/*
 * Hosts the application's single content area and routes every screen change through it. When
 * loaded, the window stores itself in a static field, and the static ChangeView swaps the content
 * presenter's view on the UI thread and wires the go-back button to the new view. Closing passes
 * several gates: a view running a backup may veto the close, then an exit-offer dialog may cancel
 * it, and only after that are running backups stopped and views notified. The closed handler, also
 * attached to the UpdaterManager's relaunch handler, stops device listening, kills helper
 * processes, deletes cache folders and shuts the application down.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.Views.Analysis;
using iCareFone4SocialApp.Views.Backup;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Menu;
using iCareFone4SocialApp.Views.Restore;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using TS.Common.Helper;
using TS.Common.Infrastructure;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : TSWindow
    {
        private string configPath;
        public string DeletePathKey;
        private EmptyView emptyview;
        public MainWindow()
        {
            configPath = Path.Combine(DirectoryHelper.StartupPath, "DeletePath.config");
            DeletePathKey = "Temporaryfloder";
            emptyview = new EmptyView();
            InitializeComponent();

            var menuView = new MenuView();
            menuView.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            menuView.Height = 40;

            this.Tag = menuView;

            _isDialog = false;

            // Captured after InitializeComponent so it holds the padding set in XAML;
            // TSWindow_StateChanged restores it whenever the window leaves the maximized state.
            _normalPadding = this.Padding;
            // Subscribed before InitializeLanguage so that, if loading the language raises the
            // event, flow direction, title, font family and size are applied at once.
            AppViewHelper.LanguageService.LanguageChangedEvent += LanguageService_LanguageChangedEvent;
            AppViewHelper.LanguageService.InitializeLanguage(AppDomain.CurrentDomain.BaseDirectory + "Languages");

            // The UpdaterManager's install-will-relaunch handler runs the same shutdown path as
            // closing the window, including process cleanup and Application.Shutdown.
            TSCommon.UpdaterManager.Instance().UpdaterInstallWillRelanchHandler += TSWindow_Closed;

            // When the Windows session ends, the flag that skips the exit-offer dialog is set, so
            // no dialog is shown while the session closes.
            Application.Current.SessionEnding += Application_SessionEnding;
        }
        /// <summary>
        /// When true, OnClosing skips the exit-offer dialog; it is set by Application_SessionEnding
        /// and by TSWindow_Closed.
        /// </summary>
        private bool _allowExitWithoutDiscount;

        internal RunningViewBase ConfirmedBackupCloseView { get; set; }

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // A view in a backup flow gets the first say: if MainWindowClosing returns false,
                // the close is cancelled and nothing else runs, not even base.OnClosing or the
                // exit-offer dialog.
                if (cp.Content is RunningViewBase backupView && backupView.IsBackupFlow && !backupView.MainWindowClosing())
                {
                    e.Cancel = true;
                    return;
                }
            }
            finally
            {
                // Cleared on every close attempt, whether the close was cancelled above or not.
                ConfirmedBackupCloseView = null;
            }
            
            base.OnClosing(e);

            // The exit-offer dialog is shown only when nothing has cancelled the close, no plain
            // exit has been allowed, the dispatcher is not shutting down and
            // ComRegisterHelper.IsRegisted is false; a null config also skips it.
            if (!e.Cancel && !_allowExitWithoutDiscount && !Dispatcher.HasShutdownStarted && !ComRegisterHelper.IsRegisted)
            {
                var config = ExitDiscountHelper.GetConfig();
                if (config != null)
                {
                    Grid layoutRoot = null;
                    Border overlay = null;

                    try
                    {
                        layoutRoot = Template.FindName("LayoutRoot", this) as Grid;

                        if (layoutRoot != null)
                        {
                            // Dims the whole window behind the dialog: black at alpha 102 of 255,
                            // about 40% opacity, with corners matching the parent Border so no
                            // square edges show.
                            overlay = new Border
                            {
                                Background = new SolidColorBrush(Color.FromArgb(102, 0, 0, 0)),
                                CornerRadius = (layoutRoot.Parent as Border)?.CornerRadius ?? new CornerRadius()
                            };

                            // RowSpan must be at least 1, so a grid with no row definitions still
                            // gets a span of 1; otherwise the overlay covers every row, and the
                            // maximum Z-index keeps it above all other children.
                            Grid.SetRowSpan(overlay, Math.Max(1, layoutRoot.RowDefinitions.Count));
                            Panel.SetZIndex(overlay, int.MaxValue);

                            layoutRoot.Children.Add(overlay);
                        }

                        var dialog = new CtlExitDiscount(config);
                        WinDialog.ShowDialog(dialog, 834, "", false, System.Windows.ResizeMode.NoResize, null, new Thickness(0), false);
                        // A dialog result of true keeps the application open; false or null lets
                        // the close go on. If showing the dialog throws, e.Cancel keeps its
                        // earlier value of false and the window closes.
                        e.Cancel = dialog.DialogResult == true;


                    }
                    catch (Exception ex) {
                        LogHelper.WriteExceptionLog("Show exit discount dialog failed", ex);
                    }

                    finally
                    {
                        // overlay is only non-null when layoutRoot was found, so this removal
                        // never runs against a null grid.
                        if (overlay != null)
                            layoutRoot.Children.Remove(overlay);
                    }
                }
            }

            if (!e.Cancel)
            {
                // Once the close is final, a backup still running in the current view is stopped
                // before views are told the close is confirmed.
                if (cp.Content is RunningViewBase runningview && runningview.IsBackupFlow)
                {
                    runningview.ViewModel.Stop();
                }
                ViewsBase.NotifyMainWindowCloseConfirmed();
            }

        }

        private void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            _allowExitWithoutDiscount = true;
        }

        void LanguageService_LanguageChangedEvent(object sender, EventArgs e)
        {
            GAHelper.ReportGA(GAHelper.BP100012, "");
            ApplicationHelper.ChangeFlowDirection(this);
            ChangeTitle();
            AppViewHelper.SetFontFamilyForWindow(this);
            // Arabic uses a larger base font size: 18 instead of 14.
            this.FontSize = AppViewHelper.LanguageService.IsArab ? 18 : 14;
        }

        /// <summary>
        /// The title argument is only tested for being non-empty; its text is not used, and any
        /// non-empty value gives the fixed backup-view resource string. With go-back shown and a
        /// function type other than Transfer, Backup or Restore, the title stays as it was. Any
        /// exception is swallowed, so a failed lookup leaves the old title.
        /// </summary>
        public void ChangeTitle(string title = "")
        {
            try
            {
                if (!ShowGoback)
                {
                    Title = CONST.PRODUCTNAME;
                }
                else if (title != "")
                {
                    Title = CONST.PRODUCTNAME + " > " + AppViewHelper.GetAppResourceStr("title_view_backup");
                }
                else if (SocialAppsHelper.CurrentFunType == FunctionTypes.Transfer)
                {
                    Title = CONST.PRODUCTNAME + " > " + AppViewHelper.GetAppResourceStr("whatsApp_transfer");
                }
                else if (SocialAppsHelper.CurrentFunType == FunctionTypes.Backup)
                {
                    Title = CONST.PRODUCTNAME + " > " + AppViewHelper.GetAppResourceStr("whatsApp_backup");
                }
                else if (SocialAppsHelper.CurrentFunType == FunctionTypes.Restore)
                {
                    Title = CONST.PRODUCTNAME + " > " + AppViewHelper.GetAppResourceStr("whatsApp_restore");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Set in TSWindow_Loaded; ChangeView and CurrentMain depend on it, so calling ChangeView
        /// before the window has loaded dereferences null on the UI thread.
        /// </summary>
        private static MainWindow _main;
        public static MainWindow CurrentMain
        {
            get { return _main; }
        }

        /// <summary>
        /// Shared instances are reused on each navigation, so their state survives leaving and
        /// returning to them.
        /// </summary>
        public static LeftNavigationBar CurrentNavigation { get; set; } = new LeftNavigationBar();

        public static ViewBackupNavigation CurrentViewBackup { get; set; } = new ViewBackupNavigation();

        public string CacheFolder { get; set; }



        private void TSWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Called before the try block, so an exception it throws synchronously is not caught
            // by the handler below.
            ExitDiscountHelper.PreloadPricesAsync();
            try
            {
                // delete cache folders
                ChangeTitle();

                SocialAppsHelper.DeleteCacheFolders();

                // Must be set before StartListenOrRetryCheck, which navigates through the static
                // ChangeView that reads _main.
                _main = this;

                AttachedHelper.SetBoolValue(this, true);

                // The OS report runs for any registry value other than the string "0".
                var registerInfo = RegistryHelper.GetRegistryData(Microsoft.Win32.Registry.LocalMachine, CONST.PRODUCTNAMEKEY, "Collected");
                if ("0" != registerInfo)
                    CheckSystemOS();

                AppleEnvHelper.Init();

                StartListenOrRetryCheck();

                // The trailing wildcard also matches names with extra text after ".exe", so
                // leftover copies with added suffixes in the startup folder are deleted too.
                var exes = Directory.GetFiles(DirectoryHelper.StartupPath, "iCareFone for WhatsApp Transfer.exe*");
                foreach (var item in exes)
                {
                    File.Delete(item);
                }

                LogHelper.WriteLog("TSWindow_Loaded end ");
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("TSWindow_Loaded Exception ", ex);
            }
            // Outside the try, so this event is reported even when loading failed part way.
            GAHelper.ReportGA(GAHelper.BP109016, "");
        }

        private void SendDumpFiles()
        {
            // Runs on a thread-pool thread; exceptions are caught inside, so the continuation
            // always goes on to SendLocalCrashDumpFiles.
            Task.Run(() =>
            {
                try
                {
                    var dic = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                    var basefiles = dic.GetFiles("*.dmp");
                    // Only dumps created after a fixed cutoff are reported; older ones are still
                    // deleted below.
                    var exceptionfiles = basefiles.Where(o => o.CreationTime > new DateTime(2022, 9, 28));
                    if (exceptionfiles.Any())
                    {
                        LogHelper.Info("collection DumpExpection start");
                        GAHelper.ReportGA(GAHelper.BP109015, string.Join(";",exceptionfiles.Select(o=>o.Name+"_"+o.Length)));
                        // With bug collection off, this return leaves the lambda before the
                        // deletion loop, so the dump files stay on disk; the continuation still
                        // runs.
                        if (!Settings.InStance.IsBugCollected)
                        {
                            return;
                        }
                        var exception = new DumpExpection();
                        LogHelper.Fatal("AppService.Component.DefaultBugSplat ", exception);
                        // Dump paths are attached for this one report, and afterwards every .dmp
                        // entry is removed from the shared AdditionalFiles list so later reports
                        // do not send them again.
                        global::BugSplat.CrashReporter.AdditionalFiles.AddRange(exceptionfiles.Select(o => o.FullName).ToList());
                        global::BugSplat.CrashReporter.createReport(exception);
                        LogHelper.Info("collection DumpExpection end");
                        global::BugSplat.CrashReporter.AdditionalFiles.RemoveAll(o => o.EndsWith(".dmp"));
                        Thread.Sleep(2000);
                    }
                    // Every .dmp file found is deleted, not only the reported ones; a file that
                    // cannot be deleted, such as a locked one, is skipped silently.
                    if (basefiles.Any())
                    {
                        foreach (var item in basefiles)
                        {
                            try
                            {
                                item.Delete();
                            }
                            catch
                            {

                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Warn("collect dump Exception", ex);
                }
            }).ContinueWith((s) => SendLocalCrashDumpFiles());
        }

        private Task SendLocalCrashDumpFiles()
        {
            return Task.Run(() =>
            {
                try
                {
                    // Per-user crash dump folder under local application data; when it does not
                    // exist there is nothing to report.
                    var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CrashDumps");
                    if (!Directory.Exists(path))
                    {
                        return;
                    }
                    var dic = new DirectoryInfo(path);
                    var basefiles = dic.GetFiles("*.dmp").Where(o => o.Name.Contains(CONST.PRODUCTNAME)).ToArray();
                    // The shared CrashDumps folder holds other programs' dumps. Only files whose
                    // names contain the product name are reported and deleted.
                    var exceptionfiles = basefiles.Where(o => o.CreationTime > new DateTime(2022, 9, 28)&&o.Name.Contains(CONST.PRODUCTNAME));
                    if (exceptionfiles.Any())
                    {
                        LogHelper.Info("collection LocalDumpExpection start");
                        GAHelper.ReportGA(GAHelper.BP109026, string.Join(";", exceptionfiles.Select(o => o.Name + "_" + o.Length)));
                        // As in SendDumpFiles, with bug collection off this returns before
                        // deletion and the matching dumps are kept.
                        if (!Settings.InStance.IsBugCollected)
                        {
                            return;
                        }
                        var exception = new LocalDumpExpection();
                        LogHelper.Fatal("AppService.Component.DefaultBugSplat ", exception);
                        global::BugSplat.CrashReporter.AdditionalFiles.AddRange(exceptionfiles.Select(o => o.FullName).ToList());
                        global::BugSplat.CrashReporter.createReport(exception);
                        LogHelper.Info("collection LocalDumpExpection end");
                        global::BugSplat.CrashReporter.AdditionalFiles.RemoveAll(o => o.EndsWith(".dmp"));
                        Thread.Sleep(2000);
                    }
                    // basefiles was already filtered by product name, so only this application's
                    // dumps are deleted here.
                    if (basefiles.Any())
                    {
                        foreach (var item in basefiles)
                        {
                            try
                            {
                                item.Delete();
                            }
                            catch
                            {

                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Warn("collect dump Exception", ex);
                }
            });
        }

        private void StartListenOrRetryCheck()
        {
            // Starts iOS connection listening through the StartupViewModel that emptyview
            // resolves, before the first screen is chosen.
            emptyview.RunViewModelMethod<StartupViewModel> ((vm) =>
            {
                vm.StartListenIOSConnect(true);

                
            });
            // Dedicated-app builds open the left navigation bar for their app type; otherwise the
            // home page is shown without a go-back button.
            if (CONST.IsLINETransferApp)
            {
                HomePageView.OpenleftNavigationBar(TS.Foundation.RestoreAppType.LINE);
            }
            else if (CONST.IsFenreNixTransferApp)
            {
                HomePageView.OpenleftNavigationBar(TS.Foundation.RestoreAppType.Kik);
            }
            else
            {
                ChangeView(new HomePageView(), false);
            }
        }

        public void LoadiTunesUpdateView()
        {
            // The empty view is shown first so the iTunes update it starts is visible in the
            // content area.
            ChangeView(emptyview, false);

            emptyview.UpdateiTunes();
        }


        public  void ChangeToNavigationView()
        {
            // The go-back button is shown only when neither dedicated-app flag is set.
            ChangeView(CurrentNavigation, !CONST.IsLINETransferApp && !CONST.IsFenreNixTransferApp);
        }


        public void BackToAnalysisNavigationView()
        {
            // Reuses the static CurrentViewBackup, keeping its state from the previous visit.
            ChangeView(CurrentViewBackup, true);
        }

        public  void ChangeToRestoreView(bool? isRestoreToIos)
        {
            ChangeView(new SelectRestoreDeviceView(isRestoreToIos));
        }
        public void ChangeToPhoneToPhoneSelectDeviceView()
        {
            ChangeView(new Views.TransferPhone.AndroidToiPhone.PhoneToPhoneSelectDeviceView());
        }
        public void ChangeToRestoreGBToWAView()
        {
            ChangeView(new SelectRestoreDeviceGBToWAView());
        }
        private void CheckSystemOS()
        {
            string OS = SysOsHelper.GetOsVersionInfo();//OS类型
            string name = Environment.OSVersion.Platform.ToString();

            GAHelper.ReportGA(GAHelper.BP100003, OS + " " + name);
        }


        /// <summary>
        /// Marshals to the UI thread. ShowGoback is applied on every call, but content, CanGoback
        /// and the go-back action change only when a different view instance is passed, so passing
        /// the current view again only toggles the button.
        /// </summary>
        public static void ChangeView(ViewsBase view, bool isShowGoback = true)
        {
            DispatcherHelper.OnUIThread(() =>
            {
                _main.ShowGoback = isShowGoback;
                if (_main.cp.Content != view)
                {
                    _main.cp.Content = view;
                    _main.CanGoback = true;
                    _main.ActGoBack = view.OnClickMainWindowGoBackButton;
                }
            });
        }

        /// <summary>
        /// Setting the flag and removing the session handler keep the exit-offer dialog from
        /// appearing while the application shuts down.
        /// </summary>
        private void TSWindow_Closed(object sender, EventArgs e)
        {
            _allowExitWithoutDiscount = true;
            Application.Current.SessionEnding -= Application_SessionEnding;
            try
            {
                LogHelper.WriteLog("send Close start");
                // Sent synchronously so the close event goes out before the process exits.
                GAHelper.SyncReportGA(GAHelper.BP100002, "");
                LogHelper.WriteLog("GACollection:Close. SyncReportGA(GAHelper.BP100002)");


                // Listening is stopped before the adb and InstallAndDriver processes are killed.
                IoC.GetOrNewSigton<StartupViewModel>().StopListen();

                Thread.Sleep(100);

                MultProcessHelper.KillProcess("adb");
                LogHelper.WriteLog("Kill ADB");

                MultProcessHelper.KillProcess("InstallAndDriver");
                LogHelper.WriteLog("Kill InstallAndDriver");

                Thread.Sleep(100);

                // delete cache folders
                SocialAppsHelper.DeleteCacheFolders();
                LogHelper.WriteLog("DeleteCacheFolders");


                IoC.GetOrNewSigton<StartupViewModel>().StopListen();
                LogHelper.WriteLog("stop listen and download");

                IoC.GetOrNewSigton<PackageITunesViewModel<ViewDataBase>>().StopDownload();


                // Each ProcessThread object is disposed; a failure is logged with the thread id
                // and does not stop the loop.
                foreach (var thread in Process.GetCurrentProcess().Threads)
                {

                    if (thread is ProcessThread iThread)
                    {
                        try
                        {
                            iThread.Dispose();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteErrorLog(string.Format("Dispose Thread Error. threadId={0},exception={1}", iThread.Id, ex.Message));
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                LogHelper.Error("colse windows expection ", ex);
            }

            LogHelper.WriteLog("Result Code=XXXXXXXXXXXXXXXXX  MainWindow Closed.  XXXXXXXXXXXXXXXXX ");

            LogHelper.WriteLog(string.Format("MainWindow Shutdown start windows count： {0} gacount:{1}", Application.Current.Windows.Count, GAHelper.GetGACount()));
            // Reached even if cleanup threw, because the try above catches every exception.
            Application.Current.Shutdown();
            LogHelper.WriteLog(string.Format("MainWindow Shutdown end windows count： {0}", Application.Current.Windows.Count));
        }

        Thickness _normalPadding;
        /// <summary>
        /// A maximized window has no padding; any other state restores the padding captured in the
        /// constructor.
        /// </summary>
        private void TSWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                Padding = new Thickness(0);
            }
            else
            {
                Padding = _normalPadding;
            }
        }


    }
}
