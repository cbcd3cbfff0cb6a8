// Stand-in for the maker's TS.ControlLib.Controls.TSRichTextBlock (not published): a plain TextBlock.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSRichTextBlock : TextBlock
    {
    }
}
