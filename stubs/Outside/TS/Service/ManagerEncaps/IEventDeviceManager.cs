// Stand-in for the maker's TS.Service.ManagerEncaps.IEventDeviceManager (not published): device connection events (none used here).
namespace TS.Service.ManagerEncaps
{
    public interface IEventDeviceManager
    {
    }
}
