// Stand-in for the maker's TS.UI.Navigations.NavigatingCancelEventArgs (not published).
using System;

namespace TS.UI.Navigations
{
    public class NavigatingCancelEventArgs : EventArgs
    {
        public NavigationType NavigationType { get; set; }
        public bool Cancel { get; set; }
    }
}
