// Stand-in for the maker's TS.Foundation.Data.CallHistory.CallHistoryType (not published): the kind of
// a call as the backup scan numbers it; no kind is named by the callers.
namespace TS.Foundation.Data.CallHistory
{
    public enum CallHistoryType
    {
    }
}
