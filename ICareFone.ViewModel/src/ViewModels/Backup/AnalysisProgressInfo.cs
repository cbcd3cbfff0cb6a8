namespace ICareFone.ViewModel.ViewModels.Backup
{
    /// <summary>
    /// 分析备份进度
    /// </summary>
    internal class AnalysisProgressInfo
    {
        /// <summary>
        /// 分析进度
        /// </summary>
        public int Current
        {
            // No range check: nothing keeps Current within 0..Total; callers must keep it
            // consistent.
            get;
            set;
        }
        /// <summary>
        /// 备份内容总数目
        /// </summary>
        public int Total
        {
            // Total may be zero, so guard any Current/Total percentage against division by zero.
            get;
            set;
        }
    }
}
