// Stand-in for the maker's TS.ControlLib.Controls.TSBBCodeBlock (not published): a TextBlock that shows
// BBCode text; this stand-in shows the text with the [tag] marks taken out.
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSBBCodeBlock : TextBlock
    {
        public static readonly DependencyProperty BBCodeProperty = DependencyProperty.Register(
            "BBCode", typeof(string), typeof(TSBBCodeBlock), new PropertyMetadata(null, (d, e) =>
            {
                ((TSBBCodeBlock)d).Text = e.NewValue == null ? null : Regex.Replace((string)e.NewValue, @"\[/?[a-zA-Z]+(=[^\]]*)?\]", "");
            }));

        public string BBCode
        {
            get { return (string)GetValue(BBCodeProperty); }
            set { SetValue(BBCodeProperty, value); }
        }
    }
}
