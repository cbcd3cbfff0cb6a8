// Stand-in for the maker's TS.ControlLib.Converters.HighLightConverter (not published): puts the
// HighlightSearchText mark-up in place of each SearchText found in the text.
using System;
using System.Globalization;

namespace TS.ControlLib.Converters
{
    public class HighLightConverter : ConverterBase
    {
        public static string SearchText { get; set; }

        public static string HighlightSearchText { get; set; }

        protected override object ConvertMethod(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(SearchText) || HighlightSearchText == null)
            {
                return text;
            }
            return text.Replace(SearchText, HighlightSearchText, StringComparison.OrdinalIgnoreCase);
        }
    }
}
