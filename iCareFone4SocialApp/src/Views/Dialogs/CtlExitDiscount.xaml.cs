/*
 * Shows an exit-time discount offer. The constructor builds an ExitDiscountViewModel from the
 * given config, the current UI culture name and a fixed channel string, and binds it as the
 * DataContext. On load the view model fetches prices. The dialog closes itself if that load failed
 * or the product is already registered; otherwise it reports a show event and plays a card flip
 * that swaps each price panel from its "first" resource to its "last". A single
 * CancellationTokenSource ties the async load and the animation to the view's lifetime and is
 * cancelled on unload. The buy handler maps the chosen plan to a purchase link name and a source
 * tag, records and reports the source, opens the purchase and closes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media.Animation;
using ICareFone.ViewModel.ViewModels;
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Enums;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for CtlExitDiscount.xaml
    /// </summary>
    public partial class CtlExitDiscount : ViewsBase
    {
        private readonly ExitDiscountViewModel _viewModel;
        /// <summary>
        /// Cancelled once in OnviewUnloaded. The awaits in OnViewLoad and StartCardAnimationAsync
        /// check or observe it, so no UI work runs after the view is gone.
        /// </summary>
        private readonly CancellationTokenSource _lifetime = new CancellationTokenSource();

        /// <summary>
        /// Stays null until a button decides: false after close, true once a purchase has started.
        /// BtnBuy_Click uses true to ignore repeated clicks.
        /// </summary>
        public bool? DialogResult { get; private set; }

        public CtlExitDiscount(ICareFone.ViewModel.Helpers.ExitDiscountConfig config)
        {
            InitializeComponent();

            _viewModel = new ExitDiscountViewModel(
                config,
                AppViewHelper.LanguageService.CurrentCultureInfo.Name,
                "Net");
            DataContext = _viewModel;
        }

        protected override async void OnViewLoad()
        {
            try
            {
                // Both panels start on their "first" resource, so the pre-flip face shows while
                // prices load.
                LeftPriceContent.Content = LeftPriceBorder.Resources["first"];
                RightPriceContent.Content = RightPriceBorder.Resources["first"];

                var loaded = await _viewModel.InitializeAsync();
                // The view may have been unloaded during the await; returning here avoids touching
                // a window that is already going away.
                if (_lifetime.IsCancellationRequested)
                {
                    return;
                }

                // There is nothing to offer when prices failed to load or the user is already
                // registered, so the dialog closes without being shown.
                if (!loaded || ComRegisterHelper.IsRegisted)
                {
                    CloseParentWindow();
                    return;
                }

                GAHelper.CoreFuncReportAsyn(
                    EnumCategoryType.Operate,
                    EnumCoreFuncNameType.Itunes_Backup,
                    EnumActionType.Show,
                    new Dictionary<string, string> { { "Label1", "Discount" }, { "Label2", "Discount_Exit" } });
                // Cancelling the token makes the delays throw OperationCanceledException, which
                // the first catch swallows silently.
                await StartCardAnimationAsync(_lifetime.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Load exit discount dialog failed", ex);
                // On an error the dialog is closed only while the view is still alive.
                if (!_lifetime.IsCancellationRequested)
                {
                    CloseParentWindow();
                }
            }
        }

        protected override void OnviewUnloaded()
        {
            _lifetime.Cancel();
            _viewModel.OnDeactivate();
            // Passing null removes the running angle animation so it no longer drives the 3D
            // rotation after unload.
            cardRotation.BeginAnimation(AxisAngleRotation3D.AngleProperty, null);
        }

        private async Task StartCardAnimationAsync(CancellationToken token)
        {
            // Waits one second, then swaps both panels to their "last" content. Going to "Normal"
            // without a transition first is needed because the following GoToState to "Transition"
            // would do nothing if that state were already current.
            await Task.Delay(1000, token);

            VisualStateManager.GoToState(LeftPriceContent, "Normal", false);
            VisualStateManager.GoToState(RightPriceContent, "Normal", false);
            LeftPriceContent.Content = LeftPriceBorder.Resources["last"];
            RightPriceContent.Content = RightPriceBorder.Resources["last"];
            VisualStateManager.GoToState(LeftPriceContent, "Transition", true);
            VisualStateManager.GoToState(RightPriceContent, "Transition", true);

            // Rotates the card to 180 degrees over one second with a quartic ease-out, starting
            // from whatever angle it currently has.
            cardRotation.BeginAnimation(AxisAngleRotation3D.AngleProperty, new DoubleAnimation
            {
                To = 180,
                Duration = TimeSpan.FromSeconds(1.0),
                EasingFunction = new QuarticEase { EasingMode = EasingMode.EaseOut }
            });

            // This second one-second wait matches the rotation's duration. After it, the rotating
            // viewport is hidden and the second viewport is shown.
            await Task.Delay(1000, token);
            mainViewport.Visibility = Visibility.Hidden;
            mainViewport1.Visibility = Visibility.Visible;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            CloseParentWindow();
        }

        private void BtnBuy_Click(object sender, RoutedEventArgs e)
        {
            // Ignores clicks before prices are ready and after a purchase has started, so a single
            // click launches at most one purchase.
            if (!_viewModel.IsPriceReady || DialogResult == true)
            {
                return;
            }

            var plan = (sender as Button)?.CommandParameter as ICareFone.ViewModel.ViewDataModels.ExitDiscountPlan;
            if (plan?.GoodsInfo == null)
            {
                return;
            }

            string cbsName;
            string buySource;
            // Example: a plan whose AuthField is BackupAllInLimitTime opens the
            // "ExitDiscountByYear" link and records "Dis_Year". Any auth value outside the three
            // cases returns without doing anything.
            switch (plan.GoodsInfo.AuthField)
            {
                case GoodsAuth.FreeBackupLimit:
                    cbsName = "ExitDiscountByMonth";
                    buySource = "Dis_Month";
                    break;
                case GoodsAuth.BackupAllInLimitTime:
                    cbsName = "ExitDiscountByYear";
                    buySource = "Dis_Year";
                    break;
                case GoodsAuth.BackupAllInUnlimitTime:
                    cbsName = "ExitDiscountByLifetime";
                    buySource = "Dis_Lifetime";
                    break;
                default:
                    return;
            }

            // The source is saved before the purchase opens, so it is stored whether or not
            // opening succeeds.
            LicenseAttributionCache.SaveLastBuySource(buySource);
            GAHelper.CoreFuncReportAsyn(
                EnumCategoryType.Operate,
                EnumCoreFuncNameType.Itunes_Backup,
                EnumActionType.BuyClick,
                new Dictionary<string, string> { { "Label1", "Discount" }, { "Label2", buySource } });

            var needsDirectWeb = string.Equals(
                "Net",
                "TS",
                StringComparison.OrdinalIgnoreCase);
            // On the direct-web path only an absolute http or https link is accepted. Otherwise
            // the click is logged and the dialog stays open.
            if (needsDirectWeb && !IsValidBuyLink(plan.BuyLink))
            {
                LogHelper.WriteLog("Exit discount plan has invalid purchase link: {0}", plan.GoodsInfo.AuthField);
                return;
            }

            // Set before opening so the result is true even if opening throws; the finally block
            // closes the dialog either way.
            DialogResult = true;
            try
            {
                if (needsDirectWeb)
                {
                    WebSiteHelper.OpenWebSite(plan.BuyLink);
                }
                else
                {
                    CBSHelper.JumpUserDefineLink(cbsName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("Open exit discount purchase link failed", ex);
            }
            finally
            {
                CloseParentWindow();
            }
        }

        private static bool IsValidBuyLink(string buyLink)
        {
            Uri uri;
            return !string.IsNullOrWhiteSpace(buyLink)
                && Uri.TryCreate(buyLink, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
