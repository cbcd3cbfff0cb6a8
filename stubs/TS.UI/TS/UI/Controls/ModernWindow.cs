// Stand-in for the maker's TS.UI.Controls.ModernWindow (not published): a plain window that hands
// page navigation commands raised outside its frame on to the ModernFrame it holds.
using System.Windows;
using System.Windows.Input;

namespace TS.UI.Controls
{
    public class ModernWindow : Window
    {
        public ModernWindow()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, (s, e) => ToFrame(e), (s, e) => e.CanExecute = Content is ModernFrame));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, (s, e) => ToFrame(e), (s, e) => e.CanExecute = Content is ModernFrame));
        }

        public bool ShowMinimize
        {
            get { return ResizeMode != ResizeMode.NoResize; }
            set { ResizeMode = value ? ResizeMode.CanMinimize : ResizeMode.NoResize; }
        }

        private void ToFrame(ExecutedRoutedEventArgs e)
        {
            ((RoutedCommand)e.Command).Execute(e.Parameter, (ModernFrame)Content);
        }
    }
}
