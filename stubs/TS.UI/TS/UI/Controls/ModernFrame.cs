// Stand-in for the maker's TS.UI.Controls.ModernFrame (not published): shows the page a pack URI
// names, handles NavigationCommands.GoToPage and BrowseBack (back to the page given, or the
// previous one) and keeps the history.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Navigations;

namespace TS.UI.Controls
{
    /// <summary>
    /// Loads the URI's page via Application.LoadComponent and records the URI. Going back removes
    /// the target's last entry and every entry after it, then adds the target again. A cancelled
    /// Navigating, or a failed load (which raises NavigationFailed), leaves Content and history
    /// unchanged.
    /// </summary>
    public class ModernFrame : ContentControl
    {
        private readonly List<Uri> _History = new List<Uri>();

        public ModernFrame()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, (s, e) => Navigate(ToUri(e.Parameter), NavigationType.New), (s, e) => e.CanExecute = e.Parameter != null));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, (s, e) => BrowseBack(e.Parameter), (s, e) => e.CanExecute = _History.Count > 1));
        }

        public event EventHandler<NavigatingCancelEventArgs> Navigating;
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        private void BrowseBack(object parameter)
        {
            var target = parameter == null ? null : ToUri(parameter);
            if (target == null || !_History.Contains(target))
            {
                target = _History.Count > 1 ? _History[_History.Count - 2] : null;
            }
            if (target != null)
            {
                Navigate(target, NavigationType.Back);
            }
        }

        private void Navigate(Uri uri, NavigationType type)
        {
            var navigating = new NavigatingCancelEventArgs { NavigationType = type };
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel)
            {
                return;
            }

            object content;
            try
            {
                content = Application.LoadComponent(uri);
            }
            catch (Exception)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                return;
            }

            if (type == NavigationType.Back)
            {
                _History.RemoveRange(_History.LastIndexOf(uri), _History.Count - _History.LastIndexOf(uri));
            }
            _History.Add(uri);
            Content = content;
            Navigated?.Invoke(this, new NavigationEventArgs { Content = content });
        }

        private static Uri ToUri(object parameter)
        {
            return parameter as Uri ?? new Uri(parameter.ToString(), UriKind.Relative);
        }
    }
}
