namespace CommonRegister.Models
{
    /// <summary>
    /// Progress of a list operation: result code and done/total counts.
    /// </summary>
    class RunInfo
    {
        public RunInfo(int code, object sender, int doneCount, int totalCount)
        {
            Code = code;
            DoneCount = doneCount;
            TotalCount = totalCount;
        }

        public int Code { get; }

        public int DoneCount { get; }

        public int TotalCount { get; }

        public double Percent
        {
            get { return TotalCount > 0 ? DoneCount * 100.0 / TotalCount : 0; }
        }
    }
}
