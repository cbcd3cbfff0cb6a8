// Stand-in for the maker's TS.Service.Device.IDeviceContext (not published): one connected device.
namespace TS.Service.Device
{
    public interface IDeviceContext
    {
        DeviceMode Mode { get; }
        string NameWithType { get; }
        FirmwareInfo FirmwareInfo { get; }
    }
}
