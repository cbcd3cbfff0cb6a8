using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone;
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

        public string LINEAccountName { get; set; }

        private bool _isEnabledSelectAll = true;
        private int _scanRunnedResult;
        private TransferRunnedResult _transferRunnedResult;
        private RunStatus _transferRunStatus;

        /// <summary>
        /// Whole-phone transfer: the kinds of data offered on the source phone, with the scan's counts.
        /// </summary>
        public ObservableCollection<TransferDatasTypeItem> DataTypes { get; } = new ObservableCollection<TransferDatasTypeItem>();

        /// <summary>
        /// Whole-phone transfer: the kinds being moved to the target, with their progress.
        /// </summary>
        public ObservableCollection<TransferDatasTypeItem> TransferDataTypes { get; } = new ObservableCollection<TransferDatasTypeItem>();

        /// <summary>
        /// Raised when the user ticks (true) or unticks the messages.
        /// </summary>
        public event Action<bool> SmsIsCheckedEvent;

        public bool IsEnabledSelectAll
        {
            get { return _isEnabledSelectAll; }
            set { _isEnabledSelectAll = value; OnPropertyChanged("IsEnabledSelectAll"); }
        }

        /// <summary>
        /// The end of the last scan (PhoneScanDataViewModelBase.Scan* codes; 0 none).
        /// </summary>
        public int ScanRunnedResult
        {
            get { return _scanRunnedResult; }
            set { _scanRunnedResult = value; OnPropertyChanged("ScanRunnedResult"); }
        }

        public TransferRunnedResult TransferRunnedResult
        {
            get { return _transferRunnedResult; }
            set { _transferRunnedResult = value; OnPropertyChanged("TransferRunnedResult"); }
        }

        public RunStatus TransferRunStatus
        {
            get { return _transferRunStatus; }
            set { _transferRunStatus = value; OnPropertyChanged("TransferRunStatus"); }
        }

        /// <summary>
        /// Offers the kinds given, all ticked, in this order.
        /// </summary>
        public void InitDataTypes(IEnumerable<SourceDeviceType> types)
        {
            DataTypes.Clear();
            foreach (SourceDeviceType type in types)
            {
                TransferDatasTypeItem item = new TransferDatasTypeItem(type, 0) { TransferIndex = DataTypes.Count };
                if (type == SourceDeviceType.Messages)
                {
                    item.CheckedChanged = o => SmsIsCheckedEvent?.Invoke(o);
                }
                DataTypes.Add(item);
            }
        }

        public void SetDataTypeSelected(SourceDeviceType type, bool isChecked)
        {
            foreach (TransferDatasTypeItem item in DataTypes.Where(o => o.SourceDeviceType == type))
            {
                item.IsChecked = isChecked;
            }
        }

        /// <summary>
        /// Lets the user pick kinds (true) or not.
        /// </summary>
        public void SetEnable(bool isEnabled)
        {
            foreach (TransferDatasTypeItem item in DataTypes)
            {
                item.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// The texts that follow the scan's result are read again in the new language.
        /// </summary>
        public void ScanUILanguageChanged()
        {
            OnPropertyChanged("ScanRunnedResult");
        }

        public void TransferUILanguageChanged()
        {
            OnPropertyChanged("TransferRunnedResult");
        }
    }
}
