/*
 * Hosts a navigation frame and pairs each page it shows with a view model, found from the page's
 * type, which it binds, activates and tracks so that only the newest one stays active. Loading the
 * window wires the frame's navigation events, and forward journal navigation is refused. Closing
 * first asks the tracked view model whether it may close, and after the window has closed that
 * view model is deactivated.
 */
namespace SystemRepair
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    using System.Timers;

    using TS.Service;
    using TS.UI.Controls;
    using TS.UI.Presentations;
    using TS.UI.Navigations;
    using TS.Framework.Core;
    using TS.Framework;
    using GA;
    using TS.Service.Device;

    /// <summary>
    /// Interaction logic for SystemRepairMainView.xaml
    /// </summary>
    public partial class SystemRepairMainView : ModernWindow
    {
        /// <summary>
        /// View model of the page currently shown in the frame; it is replaced on each navigation
        /// that finds a view model, and deactivated when replaced or when the window closes.
        /// </summary>
        private IDeactivate _PreviewViewModel;

        public SystemRepairMainView()
        {
            this.InitializeComponent();
        }

        #region Event Override
        protected override void OnClosing(CancelEventArgs e)
        {
            // Only a Screen can veto closing; any other tracked view model, or none, lets the
            // window close.
            Screen screen = _PreviewViewModel as Screen;
            if (screen != null)
            {
                bool close = true;
                // TryClose reports through close whether the view model agreed; false cancels the
                // window close.
                screen.TryClose(out close);

                if (!close)
                {
                    e.Cancel = true;
                }
            }

            base.OnClosing(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            if (_PreviewViewModel != null)
            {
                // Passing true deactivates with close semantics, since the window is already gone.
                _PreviewViewModel.Deactivate(true);
            }

            base.OnClosed(e);
        }
        #endregion

        #region PART_MainFrame
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (PART_MainFrame != null)
            {
                // Removing each handler before adding it keeps a repeated Loaded event from
                // attaching the same handler twice, which would bind and activate each page's view
                // model twice.
                PART_MainFrame.Navigated -= new EventHandler<NavigationEventArgs>(this.MainFrame_Navigated);
                PART_MainFrame.Navigated += new EventHandler<NavigationEventArgs>(this.MainFrame_Navigated);
                PART_MainFrame.Navigating -= new EventHandler<NavigatingCancelEventArgs>(this.MainFrame_Navigating);
                PART_MainFrame.Navigating += new EventHandler<NavigatingCancelEventArgs>(this.MainFrame_Navigating);
                PART_MainFrame.NavigationFailed -= new EventHandler<NavigationFailedEventArgs>(this.MainFrame_NavigationFailed);
                PART_MainFrame.NavigationFailed += new EventHandler<NavigationFailedEventArgs>(this.MainFrame_NavigationFailed);
            }
        }

        private void MainFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
        }

        private void MainFrame_Navigating(object sender, NavigatingCancelEventArgs e)
        {
            // Forward journal steps are cancelled, so pages are reached only by explicit
            // navigation or by going back.
            if (e.NavigationType == NavigationType.Forward)
            {
                e.Cancel = true;
            }
        }

        private void MainFrame_Navigated(object sender, NavigationEventArgs e)
        {
            Type viewType = e.Content.GetType();
            // A page with no matching view model is shown unbound, and the previously tracked view
            // model stays active.
            var vm = ViewModelLocator.LocateForViewType(viewType);
            if (vm != null)
            {
                ViewModelBinder.Bind(vm, e.Content, null);

                // The old view model is deactivated only after the new one is bound, and before
                // the new one is activated.
                if (_PreviewViewModel != null)
                {
                    _PreviewViewModel.Deactivate(true);
                }
                _PreviewViewModel = vm as IDeactivate;

                var activable = vm as IActivate;
                if (activable != null)
                {
                    activable.Activate();
                }
            }
        }
        #endregion
    }
}
