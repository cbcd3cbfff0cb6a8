// Stand-in for the maker's TS.Foundation.Data.RunDoubleInfo (not published): progress counted in items
// and in bytes; it is reported wherever a RunInfo is.
namespace TS.Foundation.Data
{
    public class RunDoubleInfo : RunInfo
    {
        public double DoneSize { get; set; }
        public long TotalSize { get; set; }
    }
}
