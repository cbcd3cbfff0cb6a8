// Stand-in for the maker's TS.ControlLib.Controls.TSRichText (not published): a RichTextBox that keeps
// the key of the text it decorates.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSRichText : RichTextBox
    {
        public string DecorationText { get; set; }
    }
}
