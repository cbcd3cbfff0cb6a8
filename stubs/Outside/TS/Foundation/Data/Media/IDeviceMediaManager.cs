// Stand-in for the maker's TS.Foundation.Data.Media.IDeviceMediaManager (not published): reads the
// media details of a file on this PC.
namespace TS.Foundation.Data.Media
{
    public interface IDeviceMediaManager
    {
        bool GetMediaInfo(int type, string localPath, ref DeviceMediaItem item);
    }
}
