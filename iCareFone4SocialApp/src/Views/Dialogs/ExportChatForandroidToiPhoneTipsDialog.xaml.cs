/*
 * Outcomes of an input step: none yet, success, failure, a failed Android connection, or
 * cancellation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using iCareFone4SocialApp.Manager;
using iCareFone4SocialApp.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public enum InputStrError
    {
        None,
        InputStrSucceed,
        InputStrFail,
        AndroidConnectedFail,
        Cancel
    }
}
