/*
 * Event data holding the local and remote IP addresses of a connection.
 */
using System;

namespace iCareFone.Airplay.Modes
{
    public class RaopDeviceConnectEventArgs : EventArgs
    {
        public string LocalIP { get; set; }
        public string RemoteIP { get; set; }
    }
}
