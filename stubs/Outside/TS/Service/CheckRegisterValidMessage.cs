// Stand-in for the maker's TS.Service.CheckRegisterValidMessage (not published): the licence
// check's answer, published on the event aggregator.
namespace TS.Service
{
    public class CheckRegisterValidMessage
    {
        public CheckRegisterInfoState State { get; set; }
    }
}
