/*
 * A notice dialog about two-step verification on a Google account. It shows the given address,
 * removes the sample address from the template copy and offers a help link. The help click reports
 * an analytics event, using the transfer type from the view model only in the transfer-app build,
 * and then opens the help page in a browser.
 */
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using System.Windows;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class GoogleTwoVerification : ViewsBase
    {
        AppBaseViewModel<TransferViewData> _transferVM;

        public GoogleTwoVerification(AppBaseViewModel<TransferViewData> viewModel, string e_mail)
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the BBCode loaded from XAML is there to
            // rewrite.
            GEmailCopywriting.BBCode = GEmailCopywritingReplace(GEmailCopywriting.BBCode);
            E_Mail.BBCode = e_mail;
            _transferVM = viewModel;
        }

        private string twoStepVerificationUrl = "https://support.google.com/accounts/answer/1064203?hl=en&co=GENIE.Platform";

        public string GEmailCopywritingReplace(string copywriting)
        {
            if (string.IsNullOrEmpty(copywriting))
            {
                return copywriting;
            }
            // The placeholder address is replaced by a single space instead of being removed; null
            // or empty copy is returned unchanged.
            return copywriting.Replace("xxxxxxxxx@gmail.com", " ");
        }


        #region event

        private void Tb_OK_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();
        }

        private void TwoStepVerification_HelpClick(object sender, RoutedEventArgs e)
        {
            // _transferVM and its ViewData are read only on this branch.
            if(CONST.IsLINETransferApp)
            {
                Helpers.GAHelper.ReportTransferHeadGA(_transferVM.ViewData.TransferType, Helpers.GAHelper.BP105027, "");
            }
            else
            {
                Helpers.GAHelper.ReportGA(Helpers.GAHelper.BP105027, "");
            }
            
            TS.Common.Helper.WebSiteHelper.OpenWebSite(twoStepVerificationUrl);
        }
        #endregion
    }
}
