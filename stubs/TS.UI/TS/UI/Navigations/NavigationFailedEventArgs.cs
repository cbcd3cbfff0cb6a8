// Stand-in for the maker's TS.UI.Navigations.NavigationFailedEventArgs (not published).
using System;

namespace TS.UI.Navigations
{
    public class NavigationFailedEventArgs : EventArgs
    {
    }
}
