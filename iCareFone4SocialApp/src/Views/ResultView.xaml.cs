/*
 * Shows an outcome screen, mostly failures, built from two delegates: one returns the DialogModel
 * that supplies the text, the other runs when the retry button is pressed. The constructor is
 * private, so instances come only from NewResultView. Callers set the delegates and call UpdateUI
 * with a ResultViewType. UpdateUI binds a freshly built model, picks background and overlay
 * images, and logs the error it shows. Every OnViewUpdateUI repeats this for the last type. The
 * back button is handled only for the backup-restore failure type.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using TS.Common.Helper;
using TS.ControlLib.ViewData.Model;
using TS.Foundation;
using TSCommon;

namespace iCareFone4SocialApp.Views
{
    /// <summary>
    /// ResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ResultView : ViewsBase
    {
        /// <summary>
        /// Remembered so OnViewUpdateUI can redraw the same result; None means no images are set
        /// up.
        /// </summary>
        private ResultViewType _currentResultType = ResultViewType.None;

        /// <summary>
        /// Whether this is set alone decides whether the retry button is shown.
        /// </summary>
        public Action<object> ActionTryAgain;

        /// <summary>
        /// Called on every UpdateUI, so the model and its text are rebuilt each time; a null
        /// delegate leaves the current DataContext in place.
        /// </summary>
        public Func<DialogModel> FuncUpdateViewModel;

        private ResultView()
        {
            InitializeComponent();
        }

        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            // Other result types leave the go-back click unhandled here. For backup-restore
            // failures the user must confirm leaving, with a flag saying whether the current
            // function is Restore. Only after confirming is going back disabled and the navigation
            // view shown with its content refreshed.
            if (_currentResultType == ResultViewType.IOSBackupRestoreFailed)
            {
                if (AppViewHelper.ConfirmRunningLeave(SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Restore))
                {
                    MainWindow.CurrentMain.CanGoback = false;
                    MainWindow.CurrentMain.ChangeToNavigationView();
                    MainWindow.CurrentNavigation.ChangeContent();
                }
            }
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            UpdateUI(_currentResultType);
        }

        public void UpdateUI(ResultViewType type)
        {
            _currentResultType = type;
            var vm = FuncUpdateViewModel?.Invoke();
            if (vm != null)
            {
                // Overrides whatever visibility the delegate set: the button appears exactly when
                // a retry action exists.
                vm.BtnYesVisibility = ActionTryAgain != null ? Visibility.Visible : Visibility.Collapsed;
                DataContext = vm;
            }
            // None stops after the model is bound, before any image work.
            if (type == ResultViewType.None)
            {
                return;
            }
            // The overlay image is cleared and the background returns to 528 by 361 before the
            // per-type case applies its own values.
            imgBefore.Source = new BitmapImage();

            imgBack.Width = 528;
            imgBack.Height = 361;

            TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                // Only the LINE upload failure hides the image area; it shows an authorization
                // view in cpContent instead.
                switch (type)
                {
                    case ResultViewType.UploadLINEDatabaseFailed:
                        gridImage.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        gridImage.Visibility = Visibility.Visible;
                        break;
                }
            });

            switch (type)
            {
                // NoData uses a smaller 229 by 120 background and sets the overlay to null rather
                // than an empty image.
                case ResultViewType.NoData:
                    imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/扫描不到备份文件.png"));

                    imgBack.Width = 229;
                    imgBack.Height = 120;
                    imgBefore.Source = null;

                    break;
                case ResultViewType.DownloadFailed://下载失败
                    imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-dow.png"));

                    imgBefore.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-2.png"));
                    imgBefore.Width = 43;
                    imgBefore.Height = 42;
                    imgBefore.Margin = new Thickness(0, 145, 0, 0);
                    break;
                case ResultViewType.InstallFailed://安装失败
                    imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-dow.png"));

                    imgBefore.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/itunes-4.png"));
                    imgBefore.Width = 42;
                    imgBefore.Height = 38;
                    imgBefore.Margin = new Thickness(0, 150, 0, 0);
                    break;
                case ResultViewType.TransferFailed:
                    imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/a-底图.png"));
                    imgBack.Width = 531;
                    imgBefore.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/资源 89.png"));
                    imgBefore.Width = 45;
                    imgBefore.Height = 48;
                    imgBefore.Margin = new Thickness(0, 140, 0, 0);
                    break;
                case ResultViewType.IOSBackupRestoreFailed:
                case ResultViewType.RestoreFailed:
                    imgBack.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/b-底图.png"));
                    imgBack.Width = 528;
                    imgBefore.Source = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/资源 89.png"));
                    imgBefore.Width = 45;
                    imgBefore.Height = 48;
                    // Same overlay as TransferFailed, but with a 20-pixel left margin.
                    imgBefore.Margin = new Thickness(20, 140, 0, 0);
                    break;
                case ResultViewType.UploadLINEDatabaseFailed:
                    cpContent.Content = new Transfer.LINEAuthorizeGoogleView();
                    break;

                default:
                    break;
            }

            if (vm != null)
            {
                // Logged only when a model was produced, so a view with no FuncUpdateViewModel
                // leaves no log entry.
                LogHelper.WriteLog($"Show Error:Title={vm.Title},Main description={vm.DescriptionMain} ,detail ={vm.DescriptionDetail} ,Hyperlink={vm.HyperlinkTips}");
            }
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // The retry action receives this view as its argument.
            AppViewHelper.TSButtonClicked(tsButton, () =>
            {
                ActionTryAgain?.Invoke(this);
            });
        }

        /// <summary>
        /// Applies the alignment to the view and to each direct FrameworkElement child of grid.
        /// Text blocks also get the matching text alignment, so their lines follow it.
        /// </summary>
        private void SetHorizontalAlignment(HorizontalAlignment horizontal)
        {
            HorizontalAlignment = horizontal;
            foreach (var item in grid.Children)
            {
                if (item is System.Windows.FrameworkElement el)
                {
                    el.HorizontalAlignment = horizontal;
                    if (el is System.Windows.Controls.TextBlock block)
                    {
                        block.TextAlignment = AppViewHelper.ConvertHorizontalAlignment(horizontal);
                    }
                }
            }
        }

        private void TSRichText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The hyperlink text is compared with localized resource strings to pick a target. The
            // feedback string opens the support page, the other string opens a user-defined link,
            // and any other text does nothing.
            if (this.DataContext is DialogModel dm)
            {
                var link = dm.HyperlinkRichText;
                if (link == AppViewHelper.GetAppResourceStr("feedback_link"))
                {
                    CBSHelper.JumpLink(ProductLinkType.Support);
                }
                else if (link == AppViewHelper.GetAppResourceStr("How_to_close_"))
                {
                    CBSHelper.JumpUserDefineLink("4ukeyMDM");
                }
            }
        }

        /// <summary>
        /// Either delegate may be null; EmptyView passes two nulls and assigns its own delegates
        /// later.
        /// </summary>
        public static ResultView NewResultView(Action<object> actTryagain, Func<DialogModel> funcUpdateViewModel, HorizontalAlignment horizontal = HorizontalAlignment.Center)
        {
            var first = new ResultView() { ActionTryAgain = actTryagain, FuncUpdateViewModel = funcUpdateViewModel };
            first.SetHorizontalAlignment(horizontal);
            return first;
        }
    }

    /// <summary>
    /// Downloading and Installing have no case in UpdateUI and fall to its default branch; None is
    /// the starting state.
    /// </summary>
    public enum ResultViewType
    {
        NoData,
        Downloading,
        DownloadFailed,
        Installing,
        InstallFailed,
        TransferFailed,
        UploadLINEDatabaseFailed,
        IOSBackupRestoreFailed,
        RestoreFailed,
        None
    }
}
