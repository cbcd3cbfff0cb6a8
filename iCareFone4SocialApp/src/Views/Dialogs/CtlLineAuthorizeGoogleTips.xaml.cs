/*
 * A dialog that hosts an authorization view, picks its title by the current function type, and
 * records a true result when the user confirms trust.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using System.Windows.Controls;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlLineAuthorizeGoogleTips : AndroidViewBase
    {
        public CtlLineAuthorizeGoogleTips()
        {
            InitializeComponent();
            cpContent.Content = new Transfer.LINEAuthorizeGoogleView();
        }

        protected override void OnViewUpdateUI()
        {
            FunctionTypes funcType = SocialAppsHelper.CurrentFunType;
            // Backup gets the restore-oriented title; every other function type gets the trust
            // reminder.
            if (funcType == FunctionTypes.Backup)
            {
                tbTitle.BBCode = AppViewHelper.GetAppResourceStr("Before_restoring_please_enable_LINE_Free_Calls__Me");
            }
            else
            {
                tbTitle.BBCode = AppViewHelper.GetAppResourceStr("Please_make_sure_you_trust_LINE_Free_Calls__Messag");
            }
        }




        #region PublicProperty
        /// <summary>
        /// Stays null unless the confirm button was pressed, so callers can tell a confirmation
        /// from a window closed any other way.
        /// </summary>
        public bool? DialogResult { get; private set; }
        #endregion


        private void BtnTrusted_Click(object sender, RoutedEventArgs e)
        {
            // The result is set before closing, so it can already be read when the modal show call
            // returns.
            DialogResult = true;
            CloseParentWindow();
        }
    }
}
