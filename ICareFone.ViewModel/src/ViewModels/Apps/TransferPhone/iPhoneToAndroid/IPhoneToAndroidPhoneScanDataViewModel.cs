using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using System.Collections.Generic;
using System.Linq;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The scan of the iPhone source of an iPhone-to-Android transfer. The companion app on the
    /// Android target writes a kind only once the user allows it there; the view asks through
    /// RequestAuth before the scan.
    /// </summary>
    public class IPhoneToAndroidPhoneScanDataViewModel<T> : PhoneScanDataViewModelBase<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// The permission groups of the companion app: 1 contacts, 2 calendar, 3 files.
        /// </summary>
        private static readonly Dictionary<int, SourceDeviceType[]> Groups = new Dictionary<int, SourceDeviceType[]>
        {
            { 1, new[] { SourceDeviceType.Contacts } },
            { 2, new[] { SourceDeviceType.Calender } },
            { 3, new[] { SourceDeviceType.IntelligentTransferPhotoLibrary, SourceDeviceType.IntelligentTransferFileDocument, SourceDeviceType.IntelligentTransferFileMedia } }
        };

        /// <summary>
        /// Whether the target lets the companion app write messages (isSms) or the groups given (all
        /// when none), of the kinds the user picked. SmsVerificationCodes only asks; ICloudPwd waits for the user's answer on the
        /// phone until CancelAuth, a stop, or the phone goes.
        /// </summary>
        public bool RequestAuth(bool isSms, AuthJsonType type, List<int> groups = null)
        {
            IEnumerable<SourceDeviceType> types = isSms ? new[] { SourceDeviceType.Messages }
                : Groups.Where(o => groups == null || groups.Contains(o.Key)).SelectMany(o => o.Value);
            types = types.Where(o => ViewData.DataTypes.Any(t => t.SourceDeviceType == o && t.IsChecked));
            return WaitAllowed(ViewData.DeviceID2, types.ToList(), type == AuthJsonType.ICloudPwd);
        }
    }
}
