// Stand-in for the maker's TS.Framework.Helper.NetworkAvailabilityChangedEventArgs (not published).
using System;

namespace TS.Framework.Helper
{
    public class NetworkAvailabilityChangedEventArgs : EventArgs
    {
        public NetworkAvailabilityChangedEventArgs(bool isAvailable)
        {
            IsAvailable = isAvailable;
        }

        public bool IsAvailable { get; private set; }
    }
}
