/*
 * Shows the saved and detected backups of the current social app in a grid and lets the user open,
 * restore, import, rename, delete, reveal or lock them. LoadData runs on a worker thread: it
 * merges the stored JSON lists, drops entries whose folder is gone or empty, rescans the iTunes
 * backup folder, and then hands the list to ShowList on the UI thread. The in-memory list
 * _backupFiles is the grid's source and is kept in step with the JSON file by AddBackupToListJson,
 * RemoveItem or a full rewrite. Every open or restore action goes through ChangeToRestoreView,
 * which requires a selection and decrypts encrypted iOS backups first. UpdateDataGrid re-sorts by
 * the stored column and direction after each change.
 */
using iCareFone4SocialApp;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Analysis;
using iCareFone4SocialApp.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using TS.Common.Helper;
using TS.ControlLib.Enums;
using TS.ControlLib.Helpers;
using TS.ControlLib.Dialogs;
using TS.Foundation.Data.Backup;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using System.Windows;
using TS.Common;

namespace iCareFone4SocialApp.Views.Restore
{
    /// <summary>
    /// BackupListView.xaml 的交互逻辑
    /// </summary>
    public partial class BackupListView : ViewsBase
    {
        /// <summary>
        /// Maps an encrypted backup's original path to the folder its decrypted copy was written
        /// to. It is static, so a backup decrypted once is reused by every instance of this view
        /// for the rest of the process.
        /// </summary>
        private static Dictionary<string, string> DecryptBackups = new Dictionary<string, string>();

        /// <summary>
        /// Rows of the grid. It is replaced on the worker thread in LoadData and then changed on
        /// the UI thread by import, delete and rename.
        /// </summary>
        List<BackupFileInfo> _backupFiles = new List<BackupFileInfo>();

        /// <summary>
        /// Last folder chosen in the import dialog. When empty it falls back to the iTunes backup
        /// folder.
        /// </summary>
        private string localOldDirectory;

        /// <summary>
        /// iTunes backup root, read in OnViewLoad before LoadData runs. It is used both for the
        /// scan and to tag imported folders as "iTunes".
        /// </summary>
        private string itunesFolder = "";

        /// <summary>
        /// Display index of the column to sort by. -1 means none has been chosen yet, and
        /// UpdateDataGrid then uses 3 (Date). Indexes 0 to 3 sort by a string key and 4 sorts by
        /// Size.
        /// </summary>
        int sortindex = -1;

        /// <summary>
        /// Direction applied with sortindex. It is null until the user sorts or UpdateDataGrid sets
        /// its default.
        /// </summary>
        ListSortDirection? sortDescription;

        public BackupListView()
        {
            InitializeComponent();
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            SocialAppsHelper.CurrentFunType = FunctionTypes.Restore;
            if (!SocialAppsHelper.IsSupportAndroid)
            {
                // Without Android support, both the restore-to-Android button and the Android
                // import entry are collapsed, so they take no layout space.
                this.restoreToAndroid.Visibility = Visibility.Collapsed;
                this.fromAndoridImportData.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.restoreToAndroid.Visibility = Visibility.Visible;
                this.fromAndoridImportData.Visibility = Visibility.Visible;
            }
            // Hidden rather than Collapsed, so the import panel keeps its space for GBWhatsApp.
            this.spImport.Visibility = SocialAppsHelper.IsGBWhatsApp ? Visibility.Hidden : Visibility.Visible;
            // Set before LoadData, because the worker thread reads itunesFolder.
            itunesFolder = DirectoryHelper.ITunesBackupPath;
            LoadData();
        }

        protected override void OnViewUpdateUI()
        {
            // For GBWhatsApp, the two restore buttons mean restoring to WhatsApp and to GBWhatsApp
            // instead of to iOS and to Android. The click handlers below branch on the same flag.
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                restoreToIOS.Content = AppViewHelper.GetAppResourceStr("restore_to_WhatsApp");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_GBWhatsApp");
            }
            else
            {
                restoreToIOS.Content = AppViewHelper.GetAppResourceStr("restore_to_IOS");
                restoreToAndroid.Content = AppViewHelper.GetAppResourceStr("restore_to_Android");
            }
            // The encrypt button shows only while the flag is null; any true or false value hides
            // it.
            this.BtnEncrypt.Visibility = CONST.IsBackupListEncrypt == null ? Visibility.Visible : Visibility.Collapsed;
            // Locking again needs a saved password, that is a list unlocked with it (true).
            this.BtnLockNow.Visibility = CONST.IsBackupListEncrypt == true ? Visibility.Visible : Visibility.Collapsed;
        }


        protected override void OnviewUnloaded()
        {
            base.OnviewUnloaded();
            if (SocialAppsHelper.CurrentSelectedBackup != null)
            {
                LogHelper.WriteLog("Current Selected Backup:" + SocialAppsHelper.CurrentSelectedBackup.Path);
            }
        }

        private void LoadData()
        {
            // Resetting sortindex makes the next UpdateDataGrid fall back to Date descending,
            // which matches the order ShowList applies.
            sortindex = -1;
            backupListDataGrid.ItemsSource = null;
            BackupLoading.Visibility = Visibility.Visible;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Everything from here to ShowList runs off the UI thread. Only ShowList and
                    // UpdateDataGrid touch controls, and both marshal to the dispatcher.
                    _backupFiles = ObjSerializer.GetJsonList<BackupFileInfo>(SocialAppsHelper.BackupListJSON);
                    string oldBackupListJsonPath = SocialAppsHelper.OldBackupListJSON;
                    LogHelper.WriteLog("oldBackupListJson path:" + oldBackupListJsonPath);
                    // An older list file, if present, is merged once. It is deleted below only
                    // after the merged list has been written to the current JSON file.
                    if (File.Exists(oldBackupListJsonPath))
                    {
                        try
                        {
                            List<BackupFileInfo> _oldbackupfileList = ObjSerializer.GetJsonList<BackupFileInfo>(oldBackupListJsonPath);

                            _backupFiles.AddRange(_oldbackupfileList);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.WriteExceptionLog("GetJsonList from old backup list.", ex);
                        }
                    }
                    // Walks backwards so RemoveAt does not shift entries that have not been
                    // checked yet. An entry is dropped when its folder is missing or reports a
                    // size of 0.
                    for (int i = _backupFiles.Count - 1; i >= 0; i--)
                    {
                        string backupFolder = _backupFiles[i].Path;
                        if (!Directory.Exists(backupFolder) || DiskHelper.GetFolderSize(backupFolder) == 0)
                        {
                            _backupFiles.RemoveAt(i);
                        }
                    }
                    // Writes the pruned list back, so stale entries and the merged old entries are
                    // persisted before the old file goes away.
                    ObjSerializer.WriteObjectToJsonFile(_backupFiles, SocialAppsHelper.BackupListJSON);
                    try
                    {
                        if (File.Exists(oldBackupListJsonPath))
                        {
                            File.Delete(oldBackupListJsonPath);
                        }
                    }
                    catch { }
                    try
                    {
                        // The iTunes scan is skipped for GBWhatsApp, so only the stored list is
                        // shown there.
                        if (!SocialAppsHelper.IsGBWhatsApp)
                        {
                            if (Directory.Exists(itunesFolder))
                            {
                                string[] itunesBackPaths = Directory.GetDirectories(itunesFolder);
                                foreach (string path in itunesBackPaths)
                                {
                                    // Each subfolder of the iTunes root is probed. The callback
                                    // only refreshes the grid, and the scanned entries are added
                                    // to the in-memory list but not written to the JSON file here.
                                    BackupFileInfo bfi = SocialAppsHelper.GetBackupInfo(path, "iTunes", fileInfo => { UpdateDataGrid(); }, false);
                                    if (bfi != null)
                                    {
                                        var oldInfo = _backupFiles.FirstOrDefault(x => x.Path.Equals(bfi.Path, StringComparison.CurrentCultureIgnoreCase));
                                        // A folder already in the stored list keeps its recorded
                                        // BackupSource; a newly found one is tagged
                                        // "Local_iTunes".
                                        bfi.BackupSource = oldInfo == null ? "Local_iTunes" : oldInfo.BackupSource;

                                        // Replaces any entry with the same path, ignoring case,
                                        // and keeps the stored Name.
                                        AddToBackupFileList(bfi);
                                    }
                                }
                            }
                        }
                    }
                    catch { }

                    ShowList();
                }
                catch (Exception ex)
                {
                    // Any failure before ShowList is only logged.
                    LogHelper.WriteErrorLog("BackupListView LoadData exception:{0},type={1}", ex.Message, this.GetType());
                }
            });
        }

        private void ShowList()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                try
                {
                    BackupLoading.Visibility = Visibility.Collapsed;
                    if (_backupFiles.Count == 0)
                    {
                        noBackupDetected.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        noBackupDetected.Visibility = Visibility.Collapsed;

                        // Marks the Date column (display index 3) with a descending arrow so the
                        // header matches the ordering set on the next line.
                        backupListDataGrid.ColumnFromDisplayIndex(3).SortDirection = ListSortDirection.Descending;
                        backupListDataGrid.ItemsSource = _backupFiles.OrderByDescending(x => x.Date);

                        if (SocialAppsHelper.CurrentSelectedBackup != null)
                        {
                            // Reselects the backup chosen earlier by exact path. If it is no
                            // longer listed, or nothing was chosen, the first row is selected.
                            var lastInfo = _backupFiles.FirstOrDefault(x => x.Path == SocialAppsHelper.CurrentSelectedBackup.Path);
                            if (lastInfo != null)
                            {
                                backupListDataGrid.SelectedItem = lastInfo;
                            }
                            else
                            {
                                backupListDataGrid.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            backupListDataGrid.SelectedIndex = 0;
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("BackupListView ShowList exception:{0},type={1}", ex.Message, this.GetType());
                }
            });
        }

        private void BackupNowBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sends the user to the Backup function through the left navigation bar.
            MainWindow.CurrentNavigation.ChangeLeftNavigationBarContent(FunctionTypes.Backup);
        }

        #region 列表动作

        private void ViewBtn_Click(object sender, RoutedEventArgs e)
        {
            BackupFileInfo bfileinfo = backupListDataGrid.SelectedItem as BackupFileInfo;
            string appname = SocialAppsHelper.GetAppName();
            // Without a selected backup only a prompt is shown, and no analytics event is sent.
            if (bfileinfo == null)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_backup"));
                return;
            }
            else
            {
                if (bfileinfo.IsIOSBackup)
                {                    
                    // The event label is the app name plus "_iOS" or "_Andorid". For the LINE
                    // transfer app an iOS backup sends an empty label.
                    GAHelper.ReportGA(GAHelper.BP109001, CONST.IsLINETransferApp ? "" : (appname + "_iOS"));
                }
                else
                {
                    GAHelper.ReportGA(GAHelper.BP109001, appname + "_Andorid");
                }
            }
            // ChangeToRestoreView checks the selection again, decrypts if needed and sets
            // CurrentSelectedBackup. Only then does it run this action, which opens the backup
            // viewer in CustomBackup mode.
            ChangeToRestoreView(() =>
            {
                AnalysisViewBase.ClearSearchText();
                MainWindow.CurrentViewBackup.ChangeAnalysisType(BackupAnalysisType.CustomBackup);
                MainWindow.CurrentMain.ChangeTitle("view");
                MainWindow.ChangeView(MainWindow.CurrentViewBackup, true);
            });
        }

        private void LoaclImportData_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                var dialog = new System.Windows.Forms.FolderBrowserDialog();
                // The dialog starts in the last chosen folder, or in the iTunes backup root on
                // first use, and only if that folder still exists.
                if (string.IsNullOrWhiteSpace(localOldDirectory))
                {
                    localOldDirectory = itunesFolder;
                }
                if (Directory.Exists(localOldDirectory))
                {
                    dialog.SelectedPath = localOldDirectory;
                }
                // Starts as Abort, so if ShowDialog throws, the OK branch is skipped and the
                // remembered folder is cleared.
                var result = System.Windows.Forms.DialogResult.Abort;
                try
                {
                    result = dialog.ShowDialog();
                }
                catch
                {
                    localOldDirectory = "";
                }
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    LogHelper.WriteLog("Import Backup:" + localOldDirectory);
                    localOldDirectory = dialog.SelectedPath;
                    // Only folders that ExistBackup accepts are added; anything else gets the "no
                    // backup detected" message.
                    if (SocialAppsHelper.ExistBackup(localOldDirectory))
                    {
                        AddBackupToList(localOldDirectory);
                    }
                    else
                    {
                        AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("no_backup_detected"));
                        return;
                    }
                }
            }
            catch { }
        }

        private void AddBackupToList(string localOldDirectory)
        {
            Task.Factory.StartNew(() =>
            {
                // The prefix test is case-sensitive: a folder under the iTunes root is tagged
                // "iTunes", any other folder "Other".
                string sourceType = localOldDirectory.StartsWith(itunesFolder) ? "iTunes" : "Other";
                // GetBackupInfo runs on this worker thread. When it invokes the callback with a
                // non-null result, that result is persisted, the grid is refreshed and the
                // matching row is selected on the UI thread.
                var backupFile = SocialAppsHelper.GetBackupInfo(localOldDirectory, sourceType, fi =>
                {
                    if (fi != null)
                    {
                        AddBackupToListJson(fi);
                        UpdateDataGrid();
                        DispatcherHelper.OnUIThread(() =>
                        {
                            var bfileinfo = _backupFiles.FirstOrDefault(x => x.Path.Equals(fi.Path, StringComparison.CurrentCultureIgnoreCase));
                            if (bfileinfo != null)
                            {
                                backupListDataGrid.SelectedItem = bfileinfo;
                            }
                        });
                    }
                }, true);
                // The returned result is applied on the UI thread. A null result means no app data
                // was found in the chosen folder.
                DispatcherHelper.OnUIThread(() =>
                {
                    try
                    {
                        if (backupFile == null)
                        {
                            AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("no_whatsapp_data_detected"));
                            return;
                        }

                        // The memory list is updated before UpdateDataGrid re-sorts it. The JSON
                        // entry is added, or replaced when its path matches ignoring case.
                        AddToBackupFileList(backupFile);
                        AddBackupToListJson(backupFile);
                        UpdateDataGrid();
                        backupListDataGrid.SelectedItem = backupFile;
                        backupListDataGrid.ScrollIntoView(backupFile);

                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog("AddBackupToList exception:{0},type={1}", ex.Message, this.GetType());
                    }
                });
            });
        }

        private void AddBackupToListJson(BackupFileInfo backupFile)
        {
            // Upsert into the stored list, matching on Path without regard to case, so importing
            // the same folder twice leaves one entry.
            ObjSerializer.AddorReplaceItem<BackupFileInfo>(backupFile, SocialAppsHelper.BackupListJSON, x => x.Path.Equals(backupFile.Path, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Keeps one row per path, ignoring case. Example: the user renames "C:\B\x" to "Work", and
        /// a rescan finds "c:\b\x". The old row is removed and the new object inherits "Work". The
        /// new object goes to the end, but the grid order comes from the sort, not from the list
        /// order.
        /// </summary>
        private void AddToBackupFileList(BackupFileInfo backupFile)
        {
            var existInfo = _backupFiles.FirstOrDefault(x => x.Path.Equals(backupFile.Path, StringComparison.CurrentCultureIgnoreCase));
            if (existInfo != null)
            {
                _backupFiles.Remove(existInfo);
                backupFile.Name = existInfo.Name;
            }

            _backupFiles.Add(backupFile);
        }

        private void UpdateDataGrid()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                // The selected object is captured first, so that the finally block can reselect it
                // after ItemsSource is rebuilt.
                var oldSource = backupListDataGrid.SelectedItem;
                try
                {
                    if (_backupFiles.Count == 0)
                    {
                        noBackupDetected.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        noBackupDetected.Visibility = Visibility.Collapsed;
                    }
                    // Default sort when the user has not clicked a header: Date (index 3)
                    // descending, the same order ShowList uses.
                    if (sortindex == -1)
                    {
                        sortindex = 3;
                        sortDescription = ListSortDirection.Descending;
                    }
                    // The position in this list equals the column display index. Example:
                    // sortindex 1 with Ascending sets the arrow on column 1 and orders rows by
                    // Model.
                    List<Func<BackupFileInfo, string>> funcs = new List<Func<BackupFileInfo, string>>() {
                            (x)=>x.Name, (x)=>x.Model, (x)=>x.SocialAppVersion, (x)=>x.Date
                        };
                    // Cleared before a new ordered sequence is assigned, so the grid always
                    // rebinds, even when the sort is unchanged.
                    backupListDataGrid.ItemsSource = null;
                    switch (sortindex)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            backupListDataGrid.ColumnFromDisplayIndex(sortindex).SortDirection = sortDescription;
                            if (sortDescription == ListSortDirection.Ascending)
                            {
                                backupListDataGrid.ItemsSource = _backupFiles.OrderBy(funcs[sortindex]);
                            }
                            else
                            {
                                backupListDataGrid.ItemsSource = _backupFiles.OrderByDescending(funcs[sortindex]);
                            }
                            break;
                        // Size gets its own case so it is ordered by its own value rather than
                        // through the string key list.
                        case 4:

                            backupListDataGrid.ColumnFromDisplayIndex(4).SortDirection = sortDescription;
                            if (sortDescription == ListSortDirection.Ascending)
                            {
                                backupListDataGrid.ItemsSource = _backupFiles.OrderBy(x => x.Size);
                            }
                            else
                            {
                                backupListDataGrid.ItemsSource = _backupFiles.OrderByDescending(x => x.Size);
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("UpdateDataGrid exception:{0},type={1}", ex.Message, this.GetType());
                }
                finally
                {
                    // The old object is reselected by reference. If nothing was selected, the
                    // first row is selected instead. The selected row is then scrolled into view.
                    if (oldSource != null)
                    {
                        backupListDataGrid.SelectedItem = oldSource;
                    }
                    else
                    {
                        backupListDataGrid.SelectedIndex = 0;
                    }
                    if (backupListDataGrid.SelectedItem != null)
                        backupListDataGrid.ScrollIntoView(backupListDataGrid.SelectedItem);
                }
            });
        }

        private void FromAndoridImportData_HelpClick(object sender, RoutedEventArgs e)
        {
            var msg = AppViewHelper.GetAppResourceStr("use_backup_import_whatsApp_backup_and_decrypt");
            var cancel = AppViewHelper.GetAppResourceStr("cancel_button");
            var ok = AppViewHelper.GetAppResourceStr("backUp_Now");
            // Button1 carries the "backUp_Now" text. Choosing it sends the user to the Backup
            // function, and Cancel does nothing.
            var dr = TSMessageBox.ShowTwoButtonMessageBox(msg, ok, cancel);
            if (dr == EnumMessageButton.Button1)
            {
                MainWindow.CurrentNavigation.ChangeLeftNavigationBarContent(FunctionTypes.Backup);
            }
        }


        private void DeleteBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (backupListDataGrid.SelectedItem == null)
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_backup"));
                    return;
                }
                var dr = AppViewHelper.ShowTwoButtonMessageBox(AppViewHelper.GetAppResourceStr("you_sure_want_to_delete_backup_file"), "yes_button", "no_button");
                // Anything other than Button1 ("yes") cancels before any change is made.
                if (dr != EnumMessageButton.Button1)
                {
                    return;
                }
                var bfi = backupListDataGrid.SelectedItem as BackupFileInfo;
                if (bfi != null)
                {
                    // The row is removed from memory and from the JSON file, matching on path
                    // without regard to case, before any folder is deleted.
                    if (_backupFiles.Contains(bfi))
                    {
                        _backupFiles.Remove(bfi);

                        ObjSerializer.RemoveItem<BackupFileInfo>(SocialAppsHelper.BackupListJSON, x => x.Path.Equals(bfi.Path, StringComparison.CurrentCultureIgnoreCase));

                        string parent = bfi.Path;
                        // The folder to delete depends on who made the backup. For the app's own
                        // backups it is two levels above Path for iOS and one level above for
                        // Android. For other owners it is Path itself.
                        if (bfi.Owner.Equals(DirectoryHelper.AppProductName, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (bfi.IsIOSBackup)
                            {
                                parent = Path.GetDirectoryName(parent);
                                parent = Path.GetDirectoryName(parent);
                            }
                            else
                            {
                                parent = Path.GetDirectoryName(parent);
                            }
                        }
                        else
                        {
                            if (!bfi.IsIOSBackup)
                            {
                                var newParentPath = Path.GetDirectoryName(bfi.Uuid);
                                var folder = Path.GetDirectoryName(parent);
                                newParentPath = bfi.Uuid.Replace(newParentPath, folder);
                                DiskHelper.DeleteDirectory(newParentPath);
                            }
                            
                        }
                        DiskHelper.DeleteDirectory(parent);
                    }
                    // The grid is refreshed even when the selected object was no longer in the
                    // list.
                    UpdateDataGrid();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("DeleteBtn_Click Exception:" + ex.Message);
            }
        }

        private void RestoreToIOS_Click(object sender, RoutedEventArgs e)
        {
            // For GBWhatsApp this button restores to WhatsApp through its own view. Otherwise it
            // opens the restore view with true, the iOS target; RestoreToAndroid_Click passes
            // false.
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                GAHelper.ReportGA(GAHelper.BP1090011, "");
                ChangeToRestoreView(() =>
                {
                    MainWindow.CurrentMain.ChangeToRestoreGBToWAView();
                });
            }
            else
            {
                ChangeToRestoreView(() =>
                {
                    MainWindow.CurrentMain.ChangeToRestoreView(true);
                });
            }

        }

        /// <summary>
        /// Gate for every open and restore action. It needs a selected backup and, if the backup is
        /// encrypted, a decrypted copy. Only after both does it publish the selection and run the
        /// action. Any exception is swallowed, so the action is simply not run.
        /// </summary>
        private void ChangeToRestoreView(Action action)
        {
            try
            {
                if (backupListDataGrid.SelectedItem == null)
                {
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("please_select_backup"));
                    return;
                }

                var bfi = backupListDataGrid.SelectedItem as BackupFileInfo;
                if (bfi != null)
                {
                    if (bfi.IsEncrypted)
                    {
                        // A backup already decrypted in this process is pointed at its decrypted
                        // folder without asking again.
                        if (DecryptBackups.Keys.Contains(bfi.Path))
                        {
                            var backupPath = DecryptBackups[bfi.Path];
                            bfi.Path = backupPath;
                        }
                        else
                        {
                            var tip = AppViewHelper.GetAppResourceStr("unable_read_encrypted_backup");
                            var ok = AppViewHelper.GetAppResourceStr("decrypt");
                            var cancel = AppViewHelper.GetAppResourceStr("cancel_button");
                            var res = AppViewHelper.ShowTwoButtonMessageBox(tip, ok, cancel);
                            if (res != EnumMessageButton.Button1)
                                return;

                            // Space is checked on the drive with the most free space, and it must
                            // hold at least the encrypted folder's size. Example: 5 GB free and an
                            // 8 GB backup show the free-up-space message and stop.
                            var targetRoot = DiskHelper.GetHardDiskLargestFreeSpace(true);
                            var freeSpace = DiskHelper.GetHardDiskFreeSpace(targetRoot);
                            var size = DiskHelper.GetFolderSize(bfi.Path);
                            LogHelper.WriteLog($"Disk Space Compare:free space is {freeSpace},MinRequiredSpace={size}");
                            if (freeSpace < size)
                            {
                                tip = string.Format(AppViewHelper.GetAppResourceStr("free_up_space"), DirectoryHelper.GetPathRoot(targetRoot, false), size.ToStorage());
                                AppViewHelper.ShowOneButtonMessageBox(tip);
                                return;
                            }

                            // The decrypted copy goes to a new folder on the largest-free disk,
                            // built from Export, the app name and the current time.
                            string outputFolder = DirectoryHelper.CreateFolder(DirectoryHelper.LargestDiskFolder, FunctionTypes.Export.ToString(), bfi.SocialAppName, DateTime.Now.ToString("yyyy - MM - dd HH - mm - ss"));
                            var dlg = new CtlIOSDecrypt(bfi.Path, outputFolder);
                            WinDialog.ShowDialog(dlg);

                            // On success the original path is remembered and the BackupFileInfo
                            // object itself is changed to point at the decrypted folder.
                            // Cancelling or failing stops without running the action.
                            if (dlg.DialogResult == true)
                            {
                                DecryptBackups.Add(bfi.Path, outputFolder);
                                bfi.Path = outputFolder;
                                bfi.IsEncrypted = false;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    // IsAnalysis is cleared and CurrentSelectedBackup set before the action runs,
                    // so the next view reads this backup.
                    SocialAppsHelper.CurrentSelectedBackup = bfi;
                    SocialAppsHelper.IsAnalysis = false;

                    if (action != null)
                        action.Invoke();
                }
            }
            catch { }
        }

        private void RestoreToAndroid_Click(object sender, RoutedEventArgs e)
        {
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                // The analytics event is sent only for GBWhatsApp; the restore itself is the same
                // for both apps.
                GAHelper.ReportGA(GAHelper.BP1090012, "");
            }
            ChangeToRestoreView(() =>
            {
                MainWindow.CurrentMain.ChangeToRestoreView(false);
            });

        }

        private void BackupListDataGrid_ColumnReordered(object sender, DataGridColumnEventArgs e)
        {

        }

        private void BackupListDataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            sortindex = e.Column.DisplayIndex;
            // The stored direction is the opposite of the column's current one, so a click on an
            // Ascending column gives Descending, and a click on an unsorted or Descending column
            // gives Ascending. The event is not marked handled, so the grid also sorts itself. The
            // stored values keep later refreshes in the chosen order.
            this.sortDescription = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            LogHelper.WriteLog($"BackupListDataGrid_Sorting,DisplayIndex={sortindex},SortDirection={e.Column.SortDirection}");
        }

        void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteBtn_Click(sender, e);
        }

        void BtnMore_Click(object sender, RoutedEventArgs e)
        {

        }

        void BtnReName_Click(object sender, RoutedEventArgs e)
        {
            var appName = SocialAppsHelper.GetAppName();
            GAHelper.ReportGA(GAHelper.BP109017, appName);
            var bfileinfo = this.backupListDataGrid.SelectedItem as BackupFileInfo;
            // The dialog is filled with the current name, or null when nothing is selected. A
            // rename is applied only when a row is selected and the returned name is not empty.
            var win = new RenameBackup(bfileinfo?.Name);
            WinDialog.ShowDialog(win);
            if (bfileinfo != null && !string.IsNullOrEmpty(win.NewBackupName))
            {
                bfileinfo.Name = win.NewBackupName;
                // The whole in-memory list is rewritten, so this also stores the iTunes entries
                // found by the scan that were not saved before.
                ObjSerializer.WriteObjectToJsonFile(_backupFiles, SocialAppsHelper.BackupListJSON);
                UpdateDataGrid();
            }
        }

        void BtnOpenFileLocation_Click(object sender, RoutedEventArgs e)
        {
            var appName = SocialAppsHelper.GetAppName();
            GAHelper.ReportGA(GAHelper.BP109018, appName);
            if (this.backupListDataGrid.SelectedItem == null)
            {
                return;
            }
            var bfileinfo = this.backupListDataGrid.SelectedItem as BackupFileInfo;
            if (bfileinfo == null)
            {
                return;
            }
            try
            {
                // Explorer's /select opens the containing folder with the item highlighted. For
                // iOS that item is the backup folder itself; otherwise it is the folder that
                // contains Path.
                var filePath = bfileinfo.IsIOSBackup ? bfileinfo.Path : Directory.GetParent(bfileinfo.Path).FullName;
                System.Diagnostics.Process.Start("Explorer", "/select," + filePath);
            }
            catch { }
        }

        void BtnEncrypt_Click(object sender, RoutedEventArgs e)
        {
            var appName = SocialAppsHelper.GetAppName();
            GAHelper.ReportGA(GAHelper.BP109019, appName);
            // CheckRegister gates the feature; a false result stops here. Its two callbacks only
            // send premium analytics, with the second one also saving "Pre_Encryption" as the last
            // buy source.
            if (!AppViewHelper.CheckRegister(() =>
            {
                var functionName = SocialAppsHelper.GetAppCoreFuncName();
                if (functionName != EnumCoreFuncNameType.UnknowFunction)
                {
                    var keyValues = new Dictionary<string, string>() { { "Label1", "Premium" }, { "Label2", "Pre_Encryption" } };
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Premium, functionName, EnumActionType.GenuineActivated, keyValues, "");
                }
            }
            , () =>
            {
                var functionName = SocialAppsHelper.GetAppCoreFuncName();
                if (functionName != EnumCoreFuncNameType.UnknowFunction)
                {
                    var keyValues = new Dictionary<string, string>() { { "Label1", "Premium" }, { "Label2", "Pre_Encryption" } };
                    LicenseAttributionCache.SaveLastBuySource("Pre_Encryption");
                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.Premium, functionName, EnumActionType.BuyNow, keyValues, "");
                }
                GAHelper.ReportGA(GAHelper.BP1080013, "");
            }))
            {
                return;
            }
            var win = new CtlBackListEncryptPwdView(true);
            WinDialog.ShowDialog(win);
            // After the password dialog succeeds, the flag is set to false and the navigation
            // content is rebuilt under the Restore function. This is the same sequence BtnLockNow
            // runs.
            if (win.DialogResult == true)
            {
                CONST.IsBackupListEncrypt = false;
                SocialAppsHelper.CurrentFunType = FunctionTypes.Restore;
                MainWindow.CurrentMain.ChangeToNavigationView();
                MainWindow.CurrentNavigation.ChangeContent();
            }
        }

        void BtnLockNow_Click(object sender, RoutedEventArgs e)
        {
            var appName = SocialAppsHelper.GetAppName();
            GAHelper.ReportGA(GAHelper.BP109020, appName);
            // Setting the flag to false and rebuilding the navigation makes the Restore content
            // load again with the list locked.
            CONST.IsBackupListEncrypt = false;
            SocialAppsHelper.CurrentFunType = FunctionTypes.Restore;
            MainWindow.CurrentMain.ChangeToNavigationView();
            MainWindow.CurrentNavigation.ChangeContent();
        }

        void BackupListDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the hit point, so only a double-click inside a row
            // opens the backup. Clicks on headers or empty grid space do nothing.
            var dataGrid = sender as DataGrid;
            Point pt = e.GetPosition(dataGrid);
            System.Windows.DependencyObject dep = dataGrid.InputHitTest(pt) as System.Windows.DependencyObject;
            while (dep != null)
            {
                if (dep is DataGridRow)
                {
                    ViewBtn_Click(sender, e);
                }
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            }

        }
        #endregion

    }
}
