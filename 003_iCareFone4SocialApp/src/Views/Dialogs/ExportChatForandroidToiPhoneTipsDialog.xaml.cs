using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using iCareFone4SocialApp.ViewModels.Transfer;
using iCareFone4SocialApp.Manager;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Service;
using iCareFone4SocialApp.ViewModels;
using iCareFone4SocialApp.ViewModels.Restore;
using iCareFone4SocialApp.Commands.Restore;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// Outcome of an input step. The default None (0) is not InputStrSucceed, so success has to be
    /// checked by name.
    /// </summary>
    public enum InputStrError
    {
        None,
        InputStrSucceed,
        InputStrFail,
        AndroidConnectedFail,
        Cancel
    }
}
