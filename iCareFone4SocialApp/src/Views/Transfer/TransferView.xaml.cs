using System;
using System.Windows;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers.TransferHelper;
using iCareFone4SocialApp.ViewDataModels;
using TS.ControlLib.ViewData.Model;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// The run page of a device job: the step bar, the current step's view with its progress and
    /// notes, and in their place a sub view (a prompt, a choice or the error result). The helper
    /// swaps the views as the view model reports.
    /// </summary>
    public partial class TransferView : RunningViewBase
    {
        public TransferView(AppBaseViewModel<TransferViewData> vm, TransferViewHelperBase viewHelper)
            : base(vm, viewHelper)
        {
            InitializeComponent();
            if (viewHelper != null)
            {
                viewHelper.CurrentTransferView = this;
            }
        }

        protected override void OnOperateMiddleChanged(object ss)
        {
            _viewHelper.OperateMiddleChanged(ss);
        }

        public void ChangeRunningViewContent(ViewsBase view, bool isShowNote)
        {
            cpRunning.Content = view;
            icNotes.Visibility = isShowNote ? Visibility.Visible : Visibility.Collapsed;
            cpSub.Content = null;
            cpSub.Visibility = Visibility.Collapsed;
            gridRunning.Visibility = Visibility.Visible;
        }

        public void ChangeSubView(ViewsBase view)
        {
            cpSub.Content = view;
            cpSub.Visibility = Visibility.Visible;
            gridRunning.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the progress and notes of the step; an index past the last step keeps the last shown.
        /// </summary>
        public void ChangRunningProgressInfo(int index)
        {
            if (index >= 0 && index < _viewData.ProgressInfos.Count)
            {
                spStep.DataContext = _viewData.ProgressInfos[index];
            }
        }

        /// <summary>
        /// Shows the error result; its try-again button (shown only with a retry) runs the retry, as
        /// the operation given when there is one.
        /// </summary>
        public void ShowErrorResultView(Action<object> actRetry, Func<DialogModel> funcGetResultModel, EnumOperateType_Transfer retryOperate = EnumOperateType_Transfer.NONE)
        {
            if (actRetry != null && retryOperate != EnumOperateType_Transfer.NONE)
            {
                Action<object> retry = actRetry;
                actRetry = o =>
                {
                    _currentOperate = retryOperate;
                    retry(o);
                };
            }
            ChangeSubView(ResultView.NewResultView(actRetry, funcGetResultModel));
        }

        /// <summary>
        /// Shows the cloud account the run works on (Google Drive or iCloud).
        /// </summary>
        public void ShowGoogleAccount(string account, bool isGoogle)
        {
            tbAccount.Text = (isGoogle ? "Google: " : "iCloud: ") + account;
            tbAccount.Visibility = string.IsNullOrEmpty(account) ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
