// Stand-in for the maker's TS.ControlLib.Controls.TSRadioButton (not published): a plain RadioButton.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSRadioButton : RadioButton
    {
    }
}
