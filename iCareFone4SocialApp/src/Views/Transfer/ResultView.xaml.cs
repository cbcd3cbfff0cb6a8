/*
 * Lists extended error kinds with fixed numeric codes. None is 0, the enum's default value, so an
 * unset value reads as no error.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Manager;
using iCareFone4SocialApp.ViewDataModels;
using TS.ControlLib;
using TS.Common.Helper;
using iCareFone4SocialApp.Views.Dialogs;

namespace iCareFone4SocialApp.Views.Transfer
{
    public enum EnumErrorTypeEx
    {
        None = 0,
        NoUnlockEx = 1000003,
        NotEqualEx = 1000019,
        NotLegalEx = 1000034
    }
}
