// Stand-in for the maker's TS.ControlLib.Helpers.DispatcherHelper (not published): runs an action on the
// UI thread (at once when already there or when no application runs).
using System;
using System.Windows;

namespace TS.ControlLib.Helpers
{
    public static class DispatcherHelper
    {
        public static void OnUIThread(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        public static void UIThreadBeginInvoke(Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null)
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }
    }
}
