using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Windows;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// Sign-in to Google Drive: the account and password go to the run's view model; a refused
    /// sign-in is shown here and may be tried again. The run's helper takes the sign-in that went
    /// through (CompleteLogin, SaveGoogleAccount).
    /// </summary>
    public partial class GoogleLogin : ViewsBase
    {
        public const string REGISTERKEY_ACCOUNT = "LastLogonGoogleAccount";

        private readonly AppBaseViewModel<TransferViewData> _transferVM;
        private bool _isLoginPending;
        private string _account;

        /// <summary>
        /// The account of the last sign-in that went through, kept in the registry.
        /// </summary>
        public static string LastLogonAccount { get; private set; } = string.Empty;

        public GoogleLogin(AppBaseViewModel<TransferViewData> viewModel)
        {
            InitializeComponent();
            _transferVM = viewModel;
            LastLogonAccount = AppViewHelper.GetRegistryData(REGISTERKEY_ACCOUNT);
            txtAccount.Text = LastLogonAccount;
        }

        /// <summary>
        /// Ends the pending sign-in once; one that did not go through is reported to the run.
        /// </summary>
        internal void CompleteLogin(RunInfo ri)
        {
            if (!_isLoginPending)
            {
                return;
            }
            _isLoginPending = false;
            if (ri.Code != 0)
            {
                _transferVM?.OnStepCompleted("Backup_Start", ri);
            }
        }

        internal void SaveGoogleAccount()
        {
            LastLogonAccount = _account;
            AppViewHelper.SetRegistryData(REGISTERKEY_ACCOUNT, LastLogonAccount);
        }

        public override void OnClickMainWindowGoBackButton(System.Windows.Input.ExecutedRoutedEventArgs obj)
        {
            CompleteLogin(new RunInfo(ConstMsgCode.CoreTransfer_OperationStop));
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            GoogleBackupViewModel<TransferViewData> vm = _transferVM as GoogleBackupViewModel<TransferViewData>;
            if (vm == null || vm.ViewData.IsRunning)
            {
                return;
            }
            _account = txtAccount.Text.Trim();
            loginErrorTip.Visibility = Visibility.Hidden;
            _isLoginPending = true;
            vm.Login(_account, txtPassword.Password);
        }

        protected override void OnViewShowResult(int iresult, RunInfo arg2)
        {
            if (_transferVM != null && arg2.Obj == _transferVM.ViewData && CurrentOperate == EnumOperateType_Transfer.GoogleLogin && iresult != 0)
            {
                loginErrorTip.Visibility = Visibility.Visible;
            }
        }
    }
}
