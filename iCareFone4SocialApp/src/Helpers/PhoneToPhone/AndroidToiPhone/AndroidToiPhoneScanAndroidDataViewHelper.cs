/*
 * Overrides InitViewData so that it only stores the passed view model in ViewModel, without
 * calling the base class implementation.
 */
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;

namespace iCareFone4SocialApp.Helpers.PhoneToPhone.AndroidToiPhone
{
    public class AndroidToiPhoneScanAndroidDataViewHelper : TransferViewHelperBase
    {
        public override void InitViewData(AppBaseViewModel<TransferViewData> viewModel)
        {
            ViewModel = viewModel;
        }
    }
}
