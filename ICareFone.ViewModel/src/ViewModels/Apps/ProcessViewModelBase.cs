using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.VMDatas;
using System;
using System.Threading.Tasks;
using TS.Foundation.Data;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// A view model that runs its operations one after another on a worker thread and reports each
    /// through the ProcessViewModelBase hub.
    /// </summary>
    public class ProcessViewModelBase<T> : ProcessViewModelBase
        where T : VMDataBase, new()
    {
        /// <summary>
        /// Code of an operation a view refused; the view has shown its own message.
        /// </summary>
        public const int RefusedByView = 100020;

        public ProcessViewModelBase()
        {
            ViewData = new T();
        }

        public T ViewData { get; protected set; }

        /// <summary>
        /// A named step of the run ended (for the usage reports).
        /// </summary>
        public event Action<string, RunInfo> StepCompleted;

        public void OnStepCompleted(string stepName, RunInfo stepInfo)
        {
            StepCompleted?.Invoke(stepName, stepInfo);
        }

        public virtual void Stop()
        {
            ViewData.IsStopping = true;
        }

        public void Reset()
        {
            ViewData.IsStopping = false;
            ViewData.ResultValue = 0;
        }

        /// <summary>
        /// Raises the start of an operation; false when a handler refused it.
        /// </summary>
        protected bool OnVMProcessStarted(EnumOperateType_Transfer oper, object arg = null)
        {
            VMArg<object, bool> args = new VMArg<object, bool>(arg) { ReturnObj = true };
            LoggerHelper.Info("ViewModel Process Started: operate={0},type={1}", oper, GetType());
            VMActionProcessStartedWithArg?.Invoke(oper, args);
            return args.ReturnObj;
        }

        /// <summary>
        /// The progress callback of a long operation: reports it and answers false once a stop is asked.
        /// </summary>
        protected bool OnVMProgressUpdated(int done, int total)
        {
            VMActionProgressUpdated?.Invoke(total == 0 ? 100 : 100.0 * done / total, new RunInfo(0, ViewData, done, total));
            return !ViewData.IsStopping;
        }

        /// <summary>
        /// Runs one operation between its start and end events; the end carries the code and arg
        /// (the view data when arg is null).
        /// </summary>
        protected int RunStep(EnumOperateType_Transfer oper, Func<int> step, object arg = null)
        {
            int code = RefusedByView;
            if (OnVMProcessStarted(oper, arg))
            {
                try
                {
                    code = step();
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format("RunStep {0} of {1}", oper, GetType()), ex);
                    code = (int)ResultCode.UnknownException;
                }
            }
            VMActionProcessEnded?.Invoke(oper, new RunInfo(code, arg ?? ViewData, 0, 0));
            return code;
        }

        /// <summary>
        /// Runs the steps on a worker thread unless a run is going on, then raises the result. A stop
        /// asked meanwhile turns the result into CoreTransfer_OperationStop.
        /// </summary>
        protected void RunInBackground(Func<int> steps)
        {
            lock (ViewData)
            {
                if (ViewData.IsRunning)
                {
                    return;
                }
                ViewData.IsRunning = true;
            }
            ViewData.IsStopping = false;
            Task.Run(() =>
            {
                int code;
                try
                {
                    code = steps();
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format("Run of {0}", GetType()), ex);
                    code = (int)ResultCode.UnknownException;
                }
                if (ViewData.IsStopping)
                {
                    code = ConstMsgCode.CoreTransfer_OperationStop;
                }
                ViewData.ResultValue = code;
                // Cleared before the result, so a result handler can start the next run.
                ViewData.IsRunning = false;
                VMActionResult?.Invoke(new RunInfo(code, ViewData, 0, 0));
            });
        }
    }
}
