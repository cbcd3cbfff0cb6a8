// Stand-in for the maker's TS.Foundation.Data.RunInfo (not published): the result of a run step,
// a code (0 = success) with an optional payload and done/total counts.
namespace TS.Foundation.Data
{
    public class RunInfo
    {
        public RunInfo()
        {
        }

        public RunInfo(int code)
        {
            Code = code;
        }

        public RunInfo(int code, object obj, int succeedOrDoneCount, int totalCount)
        {
            Code = code;
            Obj = obj;
            SucceedOrDoneCount = succeedOrDoneCount;
            TotalCount = totalCount;
        }

        public int Code { get; set; }

        public object Obj { get; set; }

        public int SucceedOrDoneCount { get; set; }

        public int TotalCount { get; set; }
    }
}
