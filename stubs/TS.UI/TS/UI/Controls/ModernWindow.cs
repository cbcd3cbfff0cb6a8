// Stand-in for the maker's TS.UI.Controls.ModernWindow (not published): a plain window that hands
// page navigation commands raised outside its frame on to the ModernFrame it holds.
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TS.UI.Controls
{
    public class ModernWindow : Window
    {
        public ModernWindow()
        {
            CommandBindings.Add(new CommandBinding(NavigationCommands.GoToPage, (s, e) => ToFrame(e), (s, e) => e.CanExecute = CanForward(e.OriginalSource)));
            CommandBindings.Add(new CommandBinding(NavigationCommands.BrowseBack, (s, e) => ToFrame(e), (s, e) => e.CanExecute = CanForward(e.OriginalSource)));
        }

        public bool ShowMinimize
        {
            get { return ResizeMode != ResizeMode.NoResize; }
            set { ResizeMode = value ? ResizeMode.CanMinimize : ResizeMode.NoResize; }
        }

        /// <summary>
        /// Only commands raised outside the frame are handed on; the frame answers its own.
        /// </summary>
        private bool CanForward(object source)
        {
            var frame = Content as ModernFrame;
            var visual = source as Visual;
            return frame != null && source != frame && (visual == null || !frame.IsAncestorOf(visual));
        }

        private void ToFrame(ExecutedRoutedEventArgs e)
        {
            ((RoutedCommand)e.Command).Execute(e.Parameter, (ModernFrame)Content);
        }
    }
}
