// Stand-in for the native AirPlay receiver's shared state airplay::TSContext (C++, no source): the
// log path, the mirroring resolution and the receiver's managers, joined here by TSFactory.
using System.Runtime.InteropServices;
using airplay.core;
using airplay.core.device;
using airplay.core.dnssd;

namespace airplay
{
    public unsafe struct TSContext
    {
        public GCHandle LogPath;
        public int Width;
        public int Height;
        public TSCoreManager* CoreManager;
        public TSBonjourManager* BonjourManager;
        public TSDnsSdManager* DnsSdManager;
        public TSDeviceManager* DeviceManager;

        /// <summary>
        /// AIR_DEVICE_RESOLUTION_720_16_9 (0) is the one resolution this stand-in knows: 1280x720.
        /// </summary>
        public void SetResolution(int resolution)
        {
            if (resolution == 0)
            {
                Width = 1280;
                Height = 720;
            }
        }

        public void Release()
        {
            TSFactory.Keep(ref LogPath, null);
        }
    }
}
