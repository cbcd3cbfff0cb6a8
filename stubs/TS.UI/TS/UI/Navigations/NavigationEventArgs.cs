// Stand-in for the maker's TS.UI.Navigations.NavigationEventArgs (not published).
using System;

namespace TS.UI.Navigations
{
    public class NavigationEventArgs : EventArgs
    {
        public object Content { get; set; }
    }
}
