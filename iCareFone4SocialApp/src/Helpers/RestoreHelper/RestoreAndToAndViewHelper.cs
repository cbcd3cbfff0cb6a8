/*
 * Inherits every member of RestoreIOSToAndViewHelper unchanged and adds nothing, so its behaviour
 * is wholly the base class's.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views.Transfer;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Helpers.RestoreHelper
{
    public class RestoreAndToAndViewHelper : RestoreIOSToAndViewHelper
    {
    }
}
