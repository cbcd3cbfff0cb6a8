using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Backs the chat app of an iPhone (device 1) up to this computer: the app's data as an iPhone
    /// backup in a new backup folder (IOSBackupfolder), then its entry in the backup list.
    /// </summary>
    public class IOSBackupViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public IOSBackupViewModel()
        {
            ViewData.TransferType = "Backup_iOS";
        }

        protected override EnumOperateType_Transfer DoneOperation
        {
            get { return EnumOperateType_Transfer.IosBackup_Done; }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = BackupFolderHelper.NewBackupFolder();
                string backup = ViewData.IOSBackupfolder = Path.Combine(folder, "Backup", ViewData.DeviceID1);
                string appData = Path.Combine(folder, "AppData");
                // The phone asks the user to trust the backup; the views close their prompt once it has let it through.
                int code = RunStep(EnumOperateType_Transfer.ShowWaitingBackupDialog, () =>
                {
                    int result = BackupSource(appData);
                    VMActionProgressMiddleUpdated?.Invoke(ViewData);
                    return result != 0 ? result : Directory.GetFiles(appData, "*", SearchOption.AllDirectories).Length == 0 ? (int)EnumErrorType.NoDataForBackupWhatsApp : 0;
                }, ViewData.DeviceID1);
                OnStepCompleted("Backup", new RunInfo(code));
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.DataPacking, () =>
                    {
                        BackupFolderHelper.WriteIOSBackup(appData, backup, BackupFolderHelper.Domain(SocialAppIds.Of(ViewData.DeviceID1)), ViewData.DeviceName1, ViewData.DeviceID1, (ViewData.DeviceContext1 as IDeviceContext)?.Property?.ProductType);
                        BackupFolderHelper.AddToBackupList(backup, "Device");
                        return 0;
                    });
                }
                DiskHelper.DeleteDirectory(appData);
                if (code != 0)
                {
                    DiskHelper.DeleteDirectory(folder);
                }
                return FinishTransfer(code);
            });
        }
    }
}
