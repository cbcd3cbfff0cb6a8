using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The transfer of an iPhone-to-Android whole-phone transfer: puts what the scan read from the
    /// iPhone (its cache folder) on the Android phone.
    /// </summary>
    public class IPhoneToAndroidTransferDataViewModel<T> : PhoneTransferDataViewModelBase<T>
        where T : BackupTransferViewData, new()
    {
    }
}
