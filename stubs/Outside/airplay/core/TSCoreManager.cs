// Stand-in for the native AirPlay receiver's airplay::core::TSCoreManager (C++, no source): starts
// listening for devices under a name (advertised through TSBonjourManager once the DNS-SD service
// answers) and holds the RAOP and AirPlay callbacks. Listening is the receiver that listens on this
// machine, the one a device reaches (TSDeviceManager.Connect).
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace airplay.core
{
    public unsafe struct TSCoreManager
    {
        public static TSCoreManager* Listening;
        public TSContext* Context;
        private GCHandle raopCallback;
        private GCHandle airplayCallback;

        public IRaopCallback RaopCallback
        {
            get { return (IRaopCallback)raopCallback.Target; }
        }

        public void SetRaopCallback(IRaopCallback callback)
        {
            TSFactory.Keep(ref raopCallback, callback);
        }

        public void SetAirplayCallback(IAirplayCallback callback)
        {
            TSFactory.Keep(ref airplayCallback, callback);
        }

        /// <summary>
        /// 0 when listening and advertised; -3 when the DNS-SD service does not answer.
        /// </summary>
        public int StartConnect(string name)
        {
            if (!Context->DnsSdManager->IsServiceRunning())
            {
                return -3;
            }
            Context->BonjourManager->Start(name);
            Listening = (TSCoreManager*)Unsafe.AsPointer(ref this);
            return 0;
        }

        /// <summary>
        /// Ends the device's session and stops listening; the name stays advertised until
        /// TSBonjourManager.Stop.
        /// </summary>
        public void StopConnect()
        {
            Context->DeviceManager->StopAll();
            if (Listening == Unsafe.AsPointer(ref this))
            {
                Listening = null;
            }
        }

        public void Release()
        {
            StopConnect();
            TSFactory.Keep(ref raopCallback, null);
            TSFactory.Keep(ref airplayCallback, null);
        }
    }
}
