// Stand-in for the maker's TS.MvvmLight.Common.Controls.KeywordRoutedEventArgs (not published): the
// KeywordClick event's data.
using System.Windows;

namespace TS.MvvmLight.Common.Controls
{
    public class KeywordRoutedEventArgs : RoutedEventArgs
    {
        public KeywordRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        public string Keyword { get; set; }
    }
}
