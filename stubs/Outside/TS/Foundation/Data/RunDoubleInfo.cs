// Stand-in for the maker's TS.Foundation.Data.RunDoubleInfo (not published): progress counted in items and in bytes.
namespace TS.Foundation.Data
{
    public class RunDoubleInfo
    {
        public double DoneSize { get; set; }
        public long TotalSize { get; set; }
        public int SucceedOrDoneCount { get; set; }
        public int TotalCount { get; set; }
    }
}
