// Stand-in for the maker's TS.Framework.Core.Execute (not published): runs work on the WPF
// dispatcher of the running application, or inline when there is none.
using System;
using System.Windows;
using System.Windows.Threading;

namespace TS.Framework.Core
{
    public static class Execute
    {
        public static void OnUIThread(Action action)
        {
            var dispatcher = Application.Current == null ? null : Application.Current.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public static void UIThreadBeginInvoke(DispatcherPriority priority, Action action)
        {
            var dispatcher = Application.Current == null ? Dispatcher.CurrentDispatcher : Application.Current.Dispatcher;
            dispatcher.BeginInvoke(priority, action);
        }
    }
}
