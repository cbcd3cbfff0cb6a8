// Stand-in for the maker's TS.UI.Controls.Buttons.ButtonOptimized (not published): a plain button.
using System.Windows.Controls;

namespace TS.UI.Controls.Buttons
{
    public class ButtonOptimized : Button
    {
    }
}
