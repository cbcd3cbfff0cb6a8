// Stand-in for the maker's TS.Service.ManagerEncaps.DeviceManager (not published): the device connection manager (no member used here).
namespace TS.Service.ManagerEncaps
{
    public class DeviceManager : IEventDeviceManager
    {
    }
}
