// Stand-in for the maker's TS.MvvmLight.Common.Controls.KeywordTextBlock (not published): a TextBlock
// whose click raises the routed event KeywordClick with the text clicked.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TS.MvvmLight.Common.Controls
{
    public class KeywordTextBlock : TextBlock
    {
        public static readonly RoutedEvent KeywordClickEvent = EventManager.RegisterRoutedEvent(
            "KeywordClick", RoutingStrategy.Bubble, typeof(KeywordRoutedEventHandler), typeof(KeywordTextBlock));

        public event KeywordRoutedEventHandler KeywordClick
        {
            add { AddHandler(KeywordClickEvent, value); }
            remove { RemoveHandler(KeywordClickEvent, value); }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            RaiseEvent(new KeywordRoutedEventArgs(KeywordClickEvent, this) { Keyword = Text });
        }
    }
}
