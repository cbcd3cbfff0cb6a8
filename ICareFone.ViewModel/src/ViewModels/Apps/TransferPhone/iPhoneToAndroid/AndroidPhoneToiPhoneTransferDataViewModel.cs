using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The transfer of an Android-to-iPhone whole-phone transfer: reads each kind from the Android
    /// source and puts it on the iPhone.
    /// </summary>
    public class AndroidPhoneToiPhoneTransferDataViewModel<T> : PhoneTransferDataViewModelBase<T>
        where T : BackupTransferViewData, new()
    {
    }
}
