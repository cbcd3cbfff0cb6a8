using ICareFone.ViewModel.Data;
using System;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// The hub through which every run view model reports to the views: the operation started (a
    /// handler may refuse it through ReturnObj), its progress, its end and the run's result.
    /// </summary>
    public class ProcessViewModelBase
    {
        /// <summary>
        /// Percent done and the counts (RunInfo.SucceedOrDoneCount of RunInfo.TotalCount).
        /// </summary>
        public static Action<double, RunInfo> VMActionProgressUpdated { get; set; }

        public static Action<object> VMActionProgressMiddleUpdated { get; set; }

        /// <summary>
        /// The result of a run: Code 0 on success, Obj the run's view data.
        /// </summary>
        public static Action<RunInfo> VMActionResult { get; set; }

        public static Action<EventArgs> VMActonCommunicate { get; set; }

        /// <summary>
        /// Raised synchronously; a handler that sets ReturnObj to false stops the operation.
        /// </summary>
        public static Action<EnumOperateType_Transfer, VMArg<object, bool>> VMActionProcessStartedWithArg { get; set; }

        public static Action<EnumOperateType_Transfer, RunInfo> VMActionProcessEnded { get; set; }
    }
}
