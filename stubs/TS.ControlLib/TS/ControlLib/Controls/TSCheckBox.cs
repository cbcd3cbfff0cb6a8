// Stand-in for the maker's TS.ControlLib.Controls.TSCheckBox (not published): a plain CheckBox.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSCheckBox : CheckBox
    {
    }
}
