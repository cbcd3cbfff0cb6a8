// Stand-in for the maker's TS.Service.IRepairSystemProcessor (not published): what the firmware
// check, extraction and flash report back to.
namespace TS.Service
{
    public interface IRepairSystemProcessor
    {
        void OnCheckStarted();
        void OnCheckProgress(int iCurrent, int iTotal);
        void OnCheckCompleted(bool isSucceed);
        void OnExtractStarted();
        void OnExtractProgress(int iCurrent, int iTotal);
        void OnExtractCompleted(bool isSucceed);
        void OnRepairStarted();
        void OnRepairProgress(int iOperation, int iCurrent, int iTotal, string strMessage);
        void OnRepairCompleted(int iError);
    }
}
