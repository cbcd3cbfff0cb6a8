// Stand-in for the maker's TS.Foundation.Data.AndroidDevice.AndroidDeviceConnectMode (not published).
namespace TS.Foundation.Data.AndroidDevice
{
    public enum AndroidDeviceConnectMode
    {
        Disconnect,
        StartADB,
        ConnectModeAdb,
        ConnectModeMtp,
        OffLine,
        Lost,
        RuningMode
    }
}
