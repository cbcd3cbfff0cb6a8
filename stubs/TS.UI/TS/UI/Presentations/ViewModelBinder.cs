// Stand-in for the maker's TS.UI.Presentations.ViewModelBinder (not published): sets the view's
// DataContext and, once the view is loaded, attaches it to the Caliburn.Micro view model, which
// then calls OnViewLoaded.
using System.Windows;

namespace TS.UI.Presentations
{
    public static class ViewModelBinder
    {
        public static void Bind(object viewModel, object view, object context)
        {
            var element = view as FrameworkElement;
            if (element == null)
            {
                return;
            }
            element.DataContext = viewModel;
            var aware = viewModel as Caliburn.Micro.IViewAware;
            if (aware == null)
            {
                return;
            }
            if (element.IsLoaded)
            {
                aware.AttachView(view, context);
                return;
            }
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                element.Loaded -= loaded;
                aware.AttachView(view, context);
            };
            element.Loaded += loaded;
        }
    }
}
