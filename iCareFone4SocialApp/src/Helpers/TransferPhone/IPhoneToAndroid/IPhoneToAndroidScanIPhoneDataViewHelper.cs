/*
 * Holds only a parameterless constructor chaining to the base one, so the helper behaves exactly
 * like TransferViewHelperBase.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Helpers.TransferPhone.IPhoneToAndroid
{
    public class IPhoneToAndroidScanIPhoneDataViewHelper : TransferViewHelperBase
    {

        public IPhoneToAndroidScanIPhoneDataViewHelper()
            : base()
        {

        }
    }
}
