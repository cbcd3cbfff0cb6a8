// Stand-in for the native AirPlay receiver's airplay::core::TSBonjourManager (C++, no source):
// advertises the receiver's name over DNS-SD. The names advertised on this machine are kept in one
// list that Browse shows, as a device looking for receivers would see them.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace airplay.core
{
    public struct TSBonjourManager
    {
        private static readonly List<string> advertised = new List<string>();
        private GCHandle name;

        public static string[] Browse()
        {
            lock (advertised)
            {
                return advertised.ToArray();
            }
        }

        public void Start(string name)
        {
            Stop();
            lock (advertised)
            {
                advertised.Add(name);
            }
            TSFactory.Keep(ref this.name, name);
        }

        public void Stop()
        {
            if (!name.IsAllocated)
            {
                return;
            }
            lock (advertised)
            {
                advertised.Remove((string)name.Target);
            }
            TSFactory.Keep(ref name, null);
        }

        public void Release()
        {
            Stop();
        }
    }
}
