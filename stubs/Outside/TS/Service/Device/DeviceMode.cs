// Stand-in for the maker's TS.Service.Device.DeviceMode (not published): the modes an iOS device
// is found in. 003 names two of them Normal and DFU.
namespace TS.Service.Device
{
    public enum DeviceMode
    {
        Normal_Mode,
        Recovery,
        NormalRecovery_Mode,
        DFU_Mode,
        Disconnect_iOS,
        Normal = Normal_Mode,
        DFU = DFU_Mode,
    }
}
