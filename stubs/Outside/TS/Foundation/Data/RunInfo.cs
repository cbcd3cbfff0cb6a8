// Stand-in for the maker's TS.Foundation.Data.RunInfo (not published): a result code, its object and a done/total count.
namespace TS.Foundation.Data
{
    public class RunInfo
    {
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
