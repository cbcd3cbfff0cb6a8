// Stand-in for the maker's TS.Foundation.Data.Device.DeviceState (not published): a phone's connection
// state as the phone-to-phone views show it.
namespace TS.Foundation.Data.Device
{
    public enum DeviceState
    {
        NotConnected,
        Connecting,
        Connected,
        EnableDebugMode,
    }
}
