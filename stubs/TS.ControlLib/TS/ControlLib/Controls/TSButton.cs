// Stand-in for the maker's TS.ControlLib.Controls.TSButton (not published): a Button with a HelpClick
// routed event; the plain template has no separate help link, so a click of the button raises it.
using System.Windows;
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSButton : Button
    {
        public static readonly RoutedEvent HelpClickEvent = EventManager.RegisterRoutedEvent(
            "HelpClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TSButton));

        public event RoutedEventHandler HelpClick
        {
            add { AddHandler(HelpClickEvent, value); }
            remove { RemoveHandler(HelpClickEvent, value); }
        }

        protected override void OnClick()
        {
            base.OnClick();
            RaiseEvent(new RoutedEventArgs(HelpClickEvent, this));
        }
    }
}
