// Stand-in for the maker's TS.ControlLib.Controls.TSBBCodeBlock (not published): a TextBlock that shows
// BBCode text. [b], [i], [u], [color=…] and [backcolor=…] style the text between them; each stretch of text
// becomes its own Run, so a click handler can tell which part was clicked.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace TS.ControlLib.Controls
{
    public class TSBBCodeBlock : TextBlock
    {
        private static readonly Regex Tag = new Regex(@"\[(/?)(b|i|u|color|backcolor)(?:=([^\]]*))?\]", RegexOptions.IgnoreCase);

        public static readonly DependencyProperty BBCodeProperty = DependencyProperty.Register(
            "BBCode", typeof(string), typeof(TSBBCodeBlock), new PropertyMetadata(null, (d, e) => ((TSBBCodeBlock)d).Show((string)e.NewValue)));

        public string BBCode
        {
            get { return (string)GetValue(BBCodeProperty); }
            set { SetValue(BBCodeProperty, value); }
        }

        private void Show(string bbCode)
        {
            Inlines.Clear();
            if (string.IsNullOrEmpty(bbCode))
            {
                return;
            }
            var open = new List<KeyValuePair<string, string>>();
            int at = 0;
            foreach (Match match in Tag.Matches(bbCode))
            {
                AddRun(bbCode.Substring(at, match.Index - at), open);
                at = match.Index + match.Length;
                string name = match.Groups[2].Value.ToLowerInvariant();
                if (match.Groups[1].Value.Length == 0)
                {
                    open.Add(new KeyValuePair<string, string>(name, match.Groups[3].Value));
                }
                else
                {
                    int last = open.FindLastIndex(t => t.Key == name);
                    if (last >= 0)
                    {
                        open.RemoveAt(last);
                    }
                }
            }
            AddRun(bbCode.Substring(at), open);
        }

        private void AddRun(string text, List<KeyValuePair<string, string>> open)
        {
            if (text.Length == 0)
            {
                return;
            }
            var run = new Run(text);
            foreach (KeyValuePair<string, string> tag in open)
            {
                switch (tag.Key)
                {
                    case "b":
                        run.FontWeight = FontWeights.Bold;
                        break;
                    case "i":
                        run.FontStyle = FontStyles.Italic;
                        break;
                    case "u":
                        run.TextDecorations = System.Windows.TextDecorations.Underline;
                        break;
                    case "color":
                        run.Foreground = Brush(tag.Value) ?? run.Foreground;
                        break;
                    case "backcolor":
                        run.Background = Brush(tag.Value);
                        break;
                }
            }
            Inlines.Add(run);
        }

        private static Brush Brush(string color)
        {
            try
            {
                return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
