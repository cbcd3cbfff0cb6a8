/*
 * Adds nothing to TransferViewHelperBase; its parameterless constructor only calls the base
 * constructor, so all of its behaviour is inherited unchanged.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows.Threading;

namespace iCareFone4SocialApp.Helpers.PhoneToPhone.AndroidToiPhone
{
    public class AndroidToiPhoneTransferToiPhoneViewHelper : TransferViewHelperBase
    {

        public AndroidToiPhoneTransferToiPhoneViewHelper()
            : base()
        {

        }
    }
}
