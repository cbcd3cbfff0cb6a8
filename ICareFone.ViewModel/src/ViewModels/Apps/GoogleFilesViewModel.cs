/*
 * Lists the WhatsApp backups of the signed-in Google Drive account as view items and checks the
 * one picked before the backup run takes it. Both methods run in the background, wrap their work
 * in RunStep under an operation type, and report the resulting code through RunCompleted.
 * ViewData.Items is the state they share: the query fills it, and the report reads its count.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.VMDatas;
using ICareFone.ViewModel.ViewDataItemModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The WhatsApp backups of the Google Drive account signed in: QueryWhatsAppBackups lists them,
    /// StartDownload hands the one chosen on (Select_backup_history) to the backup run.
    /// </summary>
    public class GoogleFilesViewModel<T> : ProcessViewModelBase<ListItemsVMData<T>>
        where T : GoogleBackupFileModel, new()
    {
        public event Action<EnumOperateType_Transfer, RunInfo> RunCompleted;

        public void QueryWhatsAppBackups()
        {
            RunInBackground(() =>
            {
                int code = RunStep(EnumOperateType_Transfer.GoogleBackupsQuery, () =>
                {
                    // Each backup becomes one item, newest first. Its size is the sum of its
                    // files' lengths, added up as long.
                    List<CloudBackup> backups = CloudBackupStore.Google.ListBackups();
                    // Items is cleared before the null check, so a failed listing leaves the view
                    // with an empty list instead of stale entries.
                    ViewData.Items.Clear();
                    if (backups == null)
                    {
                        return (int)EnumErrorType.NoData;
                    }
                    // A backup without its encrypted chat database cannot be restored or viewed.
                    ViewData.Items.AddRange(backups.OrderByDescending(o => o.Time).Select(o => new T
                    {
                        FileName = o.Name,
                        FilePath = o.Name,
                        FileTime = o.Time,
                        FileSize = o.Files.Values.Sum(f => (long)f.Length),
                        PhoneNumber = o.PhoneNumber,
                        IsSupported = o.Files.Keys.Any(f => Path.GetFileName(f).StartsWith("msgstore.db.crypt", StringComparison.Ordinal))
                    }));
                    // This is reached for an empty listing too, so zero backups still counts as
                    // success.
                    return 0;
                });
                // The item count is passed in both count slots. After a failed listing it is 0,
                // since Items was already cleared.
                RunCompleted?.Invoke(EnumOperateType_Transfer.GoogleBackupsQuery, new RunInfo(code, ViewData, ViewData.Items.Count, ViewData.Items.Count));
                return code;
            });
        }

        public void StartDownload(T backup)
        {
            RunInBackground(() =>
            {
                // Only the IsSupported flag from the query is checked here. An item without a
                // msgstore.db.crypt file ends with NoData.
                int code = RunStep(EnumOperateType_Transfer.Select_backup_history, () => backup.IsSupported ? 0 : (int)EnumErrorType.NoData);
                // The report uses GoogleBackupsDownload although the step ran as
                // Select_backup_history, so listeners must match on this operation type.
                RunCompleted?.Invoke(EnumOperateType_Transfer.GoogleBackupsDownload, new RunInfo(code, ViewData, 0, 0));
                return code;
            });
        }
    }
}
