// Stand-in for the maker's TS.MvvmLight.Common.Controls.KeywordRoutedEventHandler (not published): the
// KeywordClick handler.
namespace TS.MvvmLight.Common.Controls
{
    public delegate void KeywordRoutedEventHandler(object sender, KeywordRoutedEventArgs e);
}
