using System;
using ICareFone.ViewModel.Data;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// The program's view models report to its views through these hubs; the views subscribe once.
    /// </summary>
    public class ProcessViewModelBase
    {
        public static Action<double, RunInfo> VMActionProgressUpdated { get; set; }

        public static Action<object> VMActionProgressMiddleUpdated { get; set; }

        public static Action<RunInfo> VMActionResult { get; set; }

        public static Action<EventArgs> VMActonCommunicate { get; set; }

        public static Action<EnumOperateType_Transfer, VMArg<object, bool>> VMActionProcessStartedWithArg { get; set; }

        public static Action<EnumOperateType_Transfer, RunInfo> VMActionProcessEnded { get; set; }
    }
}
