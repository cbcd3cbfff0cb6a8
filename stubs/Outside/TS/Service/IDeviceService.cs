// Stand-in for the maker's TS.Service.IDeviceService (not published): the connected devices.
using TS.Service.Device;

namespace TS.Service
{
    public interface IDeviceService
    {
        IDeviceContext ActiveDevice { get; }
        IDeviceContext GetDevice(string id);
        string GetDeviceID(IDeviceContext device);
        string GetDeviceType(IDeviceContext device);
        bool IsDeviceConnected(string id);
    }
}
