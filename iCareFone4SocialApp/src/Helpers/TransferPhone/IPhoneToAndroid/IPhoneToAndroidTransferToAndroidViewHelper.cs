/*
 * Adds nothing to TransferViewHelperBase; the parameterless constructor just calls the base
 * constructor, so every behaviour is the inherited one.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows.Threading;

namespace iCareFone4SocialApp.Helpers.TransferPhone.IPhoneToAndroid
{
    public class IPhoneToAndroidTransferToAndroidViewHelper : TransferViewHelperBase
    {
        public IPhoneToAndroidTransferToAndroidViewHelper()
            : base()
        {

        }
    }
}
