// Stand-in for the native AirPlay receiver's shared state airplay::TSContext (C++, no source): the
// mirroring resolution and the receiver's managers, joined here by TSFactory.
using airplay.core;
using airplay.core.device;
using airplay.core.dnssd;

namespace airplay
{
    public unsafe struct TSContext
    {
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

        /// <summary>No log is written, so the context holds nothing to let go.</summary>
        public void Release()
        {
        }
    }
}
