// Stand-in for the maker's device firmware record (not published): the system version a device runs.
namespace TS.Service.Device
{
    public class FirmwareInfo
    {
        public string ProductVersion { get; set; }
    }
}
