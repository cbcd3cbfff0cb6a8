/*
 * Declares no members of its own; the empty constructor only chains to TransferViewHelperBase,
 * which supplies everything this helper does.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Helpers.PhoneToPhone.AndroidToiPhone
{
    public class AndroidToiPhoneDeviceViewHelper : TransferViewHelperBase
    {
        public AndroidToiPhoneDeviceViewHelper()
            : base()
        {

        }
    }
}
