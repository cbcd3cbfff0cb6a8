// Stand-in for the maker's TS.Service.UpdateManager.IFirmwareDownloader (not published): what the
// firmware download reports back to.
namespace TS.Service.UpdateManager
{
    public interface IFirmwareDownloader
    {
        void OnStart();
        void OnDownloading(long downloaded, long total);
        void OnCompleted(int iError);
    }
}
