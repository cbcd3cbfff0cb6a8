// Stand-in for the maker's TS.Foundation.Data.CallHistory.CallHistoryType (not published): direction of a call.
namespace TS.Foundation.Data.CallHistory
{
    public enum CallHistoryType
    {
        Incoming,
        Outgoing,
        Missed,
        Unknown
    }
}
