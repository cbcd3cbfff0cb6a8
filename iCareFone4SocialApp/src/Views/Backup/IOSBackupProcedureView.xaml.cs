/*
 * Displays progress while an iOS backup runs. RunningViewBase owns the view model and view helper
 * and calls the overrides here. Start and mid-operation events are passed on to the helper,
 * progress updates are written into the first ProgressInfos entry that the XAML binds to, and
 * going back reports a cancel event before it navigates.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Helpers.BackupHelper;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Windows.Controls;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.Foundation.Data;

namespace iCareFone4SocialApp.Views.Backup
{
    /// <summary>
    /// IOSBackupProcedureView.xaml 的交互逻辑
    /// </summary>
    public partial class IOSBackupProcedureView : RunningViewBase
    {
        public IOSBackupProcedureView(AppBaseViewModel<iCareFone4SocialApp.ViewDataModels.TransferViewData> viewModel, ViewHelperBase viewHelper)
            :base(viewModel, viewHelper)
        {
            // After InitializeComponent, the view registers itself with the helper so the helper
            // can update it. The helper passed in must be a BackupIOSViewHelper.
            InitializeComponent();
            (viewHelper as BackupIOSViewHelper).CurrentRunView = this;
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
            // The base load runs first. Then the animation is set and the first progress entry
            // becomes the DataContext, so ProgressInfos must hold at least one item.
            imgGif.FilePath = "Assets/images/Animation/2.gif";
            //绑定数据
            this.DataContext = _viewData.ProgressInfos[0];
        }

        protected override void GoBack()
        {
            // The event reported depends on the function type. Any other function type sends no
            // report.
            switch (SocialAppsHelper.CurrentFunType)
            {
                case ICareFone.ViewModel.Enums.FunctionTypes.Backup:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP105012);
                    break;
                case ICareFone.ViewModel.Enums.FunctionTypes.Restore:
                    GAHelper.ReportTransferGA(ViewModel.ViewData.TransferType, GAHelper.BP106011);
                    break;
            }

            // As on the success screen, analysis mode returns to the analysis navigation and every
            // other mode returns to the main navigation.
            if (SocialAppsHelper.IsAnalysis)
            {
                MainWindow.CurrentMain.BackToAnalysisNavigationView();
            }
            else
            {
                MainWindow.CurrentMain.ChangeToNavigationView();
                MainWindow.CurrentNavigation.ChangeContent();
            }
        }
        //启动操作
        protected override void OnViewStartOperate(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
            // Only arg2 is passed on. The operate type is ignored.
            _viewHelper.OperateChanged(arg2);
        }
        //更新进度
        protected override void OnViewUpdateProgress(double percent, RunInfo arg)
        {
            // The first update switches the bar from indeterminate to determinate.
            progressBar.IsIndeterminate = false;
            // Progress holds the formatted text and ProgressValue holds the raw percent, both on
            // the entry bound as DataContext.
            _viewData.ProgressInfos[0].Progress = AppViewHelper.FormattedProgress(percent);
            _viewData.ProgressInfos[0].ProgressValue = percent;
        }

        protected override void OnOperateMiddleChanged(object ss)
        {
            // Mid-operation changes are passed to the helper without change.
            _viewHelper.OperateMiddleChanged(ss);
        }
    }
}
