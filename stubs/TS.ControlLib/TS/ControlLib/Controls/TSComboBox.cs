// Stand-in for the maker's TS.ControlLib.Controls.TSComboBox (not published): a ComboBox whose SetText
// sets the text it shows.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSComboBox : ComboBox
    {
        public void SetText(string text)
        {
            Text = text;
        }
    }
}
