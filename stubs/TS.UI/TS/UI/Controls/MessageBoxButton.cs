// Stand-in for the maker's TS.UI.Controls.MessageBoxButton (not published): the buttons of a
// message box, numbered as WPF's.
namespace TS.UI.Controls
{
    public enum MessageBoxButton
    {
        OK = 0,
    }
}
