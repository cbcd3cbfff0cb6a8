// Stand-in for the maker's TS.Framework.Helper.NetworkHelper (not published): network state and
// ping through System.Net.NetworkInformation.
using System;
using System.Net.NetworkInformation;

namespace TS.Framework.Helper
{
    public static class NetworkHelper
    {
        static NetworkHelper()
        {
            NetworkChange.NetworkAvailabilityChanged += (s, e) =>
            {
                var handler = AvailabilityChangedEvent;
                if (handler != null)
                {
                    handler(s, new NetworkAvailabilityChangedEventArgs(e.IsAvailable));
                }
            };
        }

        public static event EventHandler<NetworkAvailabilityChangedEventArgs> AvailabilityChangedEvent;

        public static bool IsNetworkAvailable()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public static bool NetworkPing(string host)
        {
            try
            {
                using (var ping = new Ping())
                {
                    return ping.Send(host, 3000).Status == IPStatus.Success;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
