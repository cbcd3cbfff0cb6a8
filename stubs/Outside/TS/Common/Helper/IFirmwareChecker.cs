// Stand-in for the maker's TS.Common.Helper.IFirmwareChecker (not published): what the firmware
// query reports back to.
namespace TS.Common.Helper
{
    public interface IFirmwareChecker
    {
        void OnStart();
        void OnFirmwareInfo(string strBuildVersion, string strProductVersion, string strFirmwareURL, string strFirmwareSHA1);
        void OnCompleted(int iError);
    }
}
