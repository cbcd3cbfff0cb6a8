// Stand-in for the maker's TS.ControlLib.Controls.TSTextBox (not published): a plain TextBox.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSTextBox : TextBox
    {
    }
}
