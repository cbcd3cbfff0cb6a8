using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The phones of an iPhone-to-Android whole-phone transfer (device 1 the iPhone source).
    /// </summary>
    public class IPhoneToAndroidPhoneDeviceViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public IPhoneToAndroidPhoneDeviceViewModel()
        {
            ViewData.TransferType = "PhoneTransfer_iOStoA";
        }
    }
}
