/*
 * Extends BackupTransferViewData with phone and key verification state and a list of per-step
 * progress rows for a transfer.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace iCareFone4SocialApp.ViewDataModels
{
    public class TransferViewData: BackupTransferViewData
    {
        /// <summary>
        /// IsVerifyPending and DecryptVerifyType are plain auto-properties, so unlike the two
        /// description strings they raise no change notifications.
        /// </summary>
        public bool IsVerifyPending { get; set; }

        /// <summary>
        /// Being a set, this ignores a type that is added twice.
        /// </summary>
        public HashSet<string> PendingVerifyTypes { get; } = new HashSet<string>();
        public string DecryptVerifyType { get; set; }

        /// <summary>
        /// The list is get-only; bindings follow rows being added or removed.
        /// </summary>
        public ObservableCollection<ProgressInfo> ProgressInfos { get; } = new ObservableCollection<ProgressInfo>();

        private string _verifyPhoneDescriptString;
        public string VerifyPhoneDescriptString
        {
            get { return _verifyPhoneDescriptString; }
            set
            {
                _verifyPhoneDescriptString = value;
                OnPropertyChanged(p => VerifyPhoneDescriptString);
            }
        }

        private string _keyDescriptString;
        public string KeyDescriptString
        {
            get { return _keyDescriptString; }
            set
            {
                _keyDescriptString = value;
                OnPropertyChanged(p => KeyDescriptString);
            }
        }
    }
}
