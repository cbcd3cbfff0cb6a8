/*
 * Dialog content asking the user to enable data-scan permission, with the given text inserted into
 * the localized BBCode message; it keeps no state and handles no events.
 */
using System.Windows;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    /// <summary>
    /// CltShowOthersAuthTipsView.xaml 的交互逻辑
    /// </summary>
    public partial class CltShowOthersAuthTipsView : ViewsBase
    {
        public CltShowOthersAuthTipsView(string str)
        {
            InitializeComponent();
            ConnectTrust.BBCode = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("please_enable_the_permission_to_scan_data"), str);
        }
    }
}
