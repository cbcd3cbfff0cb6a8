using ICareFone.ViewModel.IViewDataModels;
using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// View data of a backup from one device.
    /// </summary>
    public class BackupViewData : ViewDataBase, IBackupViewData
    {
        public string AppName { get; set; }

        public string DeviceID1 { get; set; }

        public string DeviceName1 { get; set; }

        public IDeviceContextBase DeviceContext1 { get; set; }

        /// <summary>
        /// Bytes the run needs free in the temp folder.
        /// </summary>
        public long MinRequiredSpace { get; set; }

        public string AndroidDecryptfolder { get; set; }

        public string AndroidEncryptfolder { get; set; }

        public string IOSBackupfolder { get; set; }
    }
}
