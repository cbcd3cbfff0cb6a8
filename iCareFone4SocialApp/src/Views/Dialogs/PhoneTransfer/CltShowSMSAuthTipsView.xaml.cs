/*
 * Sets ConnectTrust's BBCode to the text for key "please_set_the_connect_app_as_the_default_sms"
 * with str inserted; ConnectTrust exists only after InitializeComponent has run.
 */
using iCareFone4SocialApp.Helpers;
using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views.Dialogs.PhoneTransfer
{
    public partial class CltShowSMSAuthTipsView : ViewsBase
    {
        public CltShowSMSAuthTipsView(string str)
        {
            InitializeComponent();
            ConnectTrust.BBCode = string.Format(AppViewHelper.GetAppResourceStr("please_set_the_connect_app_as_the_default_sms"), str); 
        }
    }
}
