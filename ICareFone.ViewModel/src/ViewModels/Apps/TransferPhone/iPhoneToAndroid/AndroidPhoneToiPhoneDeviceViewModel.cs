using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid
{
    /// <summary>
    /// The phones of an Android-to-iPhone whole-phone transfer (device 1 the Android source).
    /// </summary>
    public class AndroidPhoneToiPhoneDeviceViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        public AndroidPhoneToiPhoneDeviceViewModel()
        {
            ViewData.TransferType = "PhoneTransfer_AtoiOS";
        }
    }
}
