using System.Collections.Generic;
using ICareFone.ViewModel.Enums;
using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// View data of a transfer or restore from a source (device 1 or a backup) to a target device 2.
    /// </summary>
    public class BackupTransferViewData : BackupViewData
    {
        public string DeviceID2 { get; set; }

        public string DeviceName2 { get; set; }

        public IDeviceContextBase DeviceContext2 { get; set; }

        /// <summary>
        /// The TransferType name of the run.
        /// </summary>
        public string TransferType { get; set; }

        public bool IOSFirstTrust { get; set; }

        public string SourceSocialAppVersion { get; set; }

        public long SourceBackupSize { get; set; }

        public string LINEAccountMid { get; set; }

        public string LastTwoDigits { get; set; }

        public string PhoneCountryCode { get; set; }

        public string PhoneNumber { get; set; }

        public bool IsBackupCrypt15 { get; set; }

        public string BackupCrypt15Pwd { get; set; }

        public string AndroidWAEndToEnd64Key { get; set; }

        public string AndroidWAEndToEndImagePath { get; set; }

        public string Crypt12FilePath { get; set; }

        public string DeviceCrypt12FilePath { get; set; }

        public long AndroidBackupTimeStamp { get; set; }

        /// <summary>
        /// Attachment kinds the user left out of the transfer.
        /// </summary>
        public List<AttachmentDataType> AttachmentTypeItems { get; set; } = new List<AttachmentDataType>();
    }
}
