// Stand-in for the maker's TS.Service.Device.DeviceMode (not published): the modes an iOS device
// is found in.
namespace TS.Service.Device
{
    public enum DeviceMode
    {
        Normal_Mode,
        Recovery,
        NormalRecovery_Mode,
        DFU_Mode,
    }
}
