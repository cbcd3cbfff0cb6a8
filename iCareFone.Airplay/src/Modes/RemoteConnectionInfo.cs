using System;

namespace iCareFone.Airplay.Modes
{
    /// <summary>
    /// The device that holds the connection: its addresses, its name and ID once it has connected,
    /// its last RAOP step and the time of its last feedback.
    /// </summary>
    public class RemoteConnectionInfo
    {
        public string LocalIP { get; set; }
        public string RemoteIP { get; set; }
        public string RemoteID { get; set; }
        public string RemoteName { get; set; }
        public RaopConnectionStep Step { get; set; }
        public DateTime LastTime { get; set; }
    }
}
