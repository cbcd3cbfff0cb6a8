// Stand-in for the maker's TS.ControlLib.Controls.TSButton (not published): a Button with a HelpClick
// routed event, raised by RaiseHelpClick().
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

        public void RaiseHelpClick()
        {
            RaiseEvent(new RoutedEventArgs(HelpClickEvent, this));
        }
    }
}
