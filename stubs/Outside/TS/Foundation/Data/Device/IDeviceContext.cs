// Stand-in for the maker's TS.Foundation.Data.Device.IDeviceContext (not published): a connected device.
namespace TS.Foundation.Data.Device
{
    public interface IDeviceContext
    {
    }
}
