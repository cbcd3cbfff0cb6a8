/*
 * Base for view models that run operations on background tasks and report to the UI through static
 * callbacks. The non-generic class holds the hooks that every view model shares: start,
 * communicate, progress, end and result. The generic class owns a ViewData of type T, which
 * carries the running, stopping and result state. A run passes from RunSingleStepMethod or
 * RunMultiStepMethod to SingleThreadRun on a pool task, then to SyncRunWithEvents (start hook,
 * work, end hook), and ends with OnVMReturnResult firing the result hook.
 */
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.VMDatas;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TS.Foundation.Data;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// ViewModelBase
    /// </summary>
    public class ViewModelBase
    {
        //control function operate
        /// <summary>
        /// VMActionProcessStartedWithArg
        /// </summary>
        public static Action<EnumViewModelOperateType, VMArg<object, bool>, VMDataBase> VMActionProcessStartedWithArg { get; set; }
        /// <summary>
        /// communicate with ui
        /// </summary>
        public static Action<EnumViewModelOperateType, System.EventArgs, VMDataBase> VMActonCommunicate { get; set; }
        /// <summary>
        /// VMActionProgressUpdated
        /// </summary>
        public static Action<EnumViewModelOperateType, RunInfo, VMDataBase> VMActionProgressUpdated { get; set; }
        /// <summary>
        /// VMActionResult
        /// </summary>
        public static Action<EnumResultType, VMDataBase> VMActionResult { get; set; }//result event
        /// <summary>
        /// VMActionProcessEnded
        /// </summary>
        public static Action<EnumViewModelOperateType, VMDataBase> VMActionProcessEnded { get; set; }
    }

    /// <summary>
    /// View Model Base
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ViewModelBase<T> : ViewModelBase
        where T : VMDataBase
    {
        /// <summary>
        /// OnVMProcessStarted returns this when a start handler sets ReturnObj to false. Any result
        /// other than 0 makes SyncRunWithEvents skip the work.
        /// </summary>
        private const int StartRejectedResult = 200005;

        /// <summary>
        /// ViewModelBase
        /// </summary>
        public ViewModelBase()
        {
            // If creating T fails, the error is logged and ViewData stays null. In that case
            // SetViewData must be called before any run or stop member is used.
            try
            {
                var viewData = Activator.CreateInstance<T>();
                if (viewData != null)
                {
                    SetViewData(viewData);
                }
            }
            catch (Exception ex)
            {
                LoggerHelper.Error(string.Format(
                    "Create viewModel Instance exception:{0},type={1}", ex.Message, this.GetType()));
            }
        }
        /// <summary>
        /// View Data
        /// </summary>
        public T ViewData { get; protected set; }
        /// <summary>
        /// Set View Data
        /// </summary>
        /// <param name="viewdata"></param>
        public void SetViewData(T viewdata)
        {
            ViewData = viewdata;
        }

        /// <summary>
        /// actoin method when user click stop button.
        /// </summary>
        protected Action StopAction;
        /// <summary>
        /// Stop
        /// </summary>
        public virtual void Stop(bool isShowStopping = true)
        {
            this.StopInTask(isShowStopping);
        }

        /// <summary>
        /// communicate with ui
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="para"></param>
        /// <returns></returns>
        protected T2 OnVMCommunicate<T1, T2>(T1 para)
        {
            VMArg<T1, T2> args = new VMArg<T1, T2>(para);

            // The reply is whatever the UI handler writes into ReturnObj, because ReturnObj is
            // read as soon as the synchronous call returns.
            if(ViewModelBase.VMActonCommunicate != null)
                ViewModelBase.VMActonCommunicate(ViewData.CurrentOperate, args, ViewData);
            return args.ReturnObj;
        }

        /// <summary>
        ///  process Started
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        protected int OnVMProcessStarted(EnumViewModelOperateType obj, object arg = null)
        {
            // The operation is recorded first so handlers see it on ViewData. ReturnObj starts
            // true, so the start is accepted unless a handler sets it to false, which yields
            // StartRejectedResult.
            ViewData.CurrentOperate = obj;
            VMArg<object, bool> args = new VMArg<object, bool>(arg) { ReturnObj = true };
            LoggerHelper.Info(string.Format("ViewModel Process Started: operate={0},type={1}", obj, this.GetType()));
            if (ViewModelBase.VMActionProcessStartedWithArg != null)
                ViewModelBase.VMActionProcessStartedWithArg(obj, args, ViewData);
            if (!args.ReturnObj)
                return StartRejectedResult;
            return (int)ResultCode.Success;
        }

        /// <summary>
        /// process act
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="arg"></param>
        protected void OnVMProgressUpdated(EnumViewModelOperateType obj, RunInfo arg)
        {
            // Progress is reported only while IsRunning is true. SingleThreadRun sets it for the
            // length of a run; SyncRunWithEvents alone does not.
            if (!ViewData.IsRunning) return;
            if (ViewModelBase.VMActionProgressUpdated != null)
                ViewModelBase.VMActionProgressUpdated(obj, arg, ViewData);

        }

        /// <summary>
        /// child class need call base(no need call base)
        /// </summary>
        /// <param name="obj"></param>
        protected void OnVMProcessComplete(EnumViewModelOperateType obj, int res)
        {
            // The result is stored before the end hook fires so handlers read the final
            // ResultValue and ResultType.
            ViewData.ResultValue = res;
            LoggerHelper.Info(string.Format("ViewModel Process Completed: operate={0},Result Code={1},Result Type={2},Class type={3}",
                                          obj, res, ViewData.ResultType, this.GetType()));
            if (ViewModelBase.VMActionProcessEnded != null)
                ViewModelBase.VMActionProcessEnded(obj, ViewData);
        }

        /// <summary>
        /// Switch On VMFinished
        /// </summary>
        protected void OnVMFinished()
        {
            // The start hook's reply is ignored here, so the end hook always fires with Success.
            this.OnVMProcessStarted(EnumViewModelOperateType.Completed);
            this.OnVMProcessComplete(EnumViewModelOperateType.Completed, (int)ResultCode.Success);
        }
        /// <summary>
        /// Switch On VMReturnResult
        /// </summary>
        public virtual void OnVMReturnResult()
        {
            // A requested stop overrides whatever result the run stored.
            if (ViewData.IsStopping)
                ViewData.ResultValue = (int)ResultCode.InterruptedManually;
            if (ViewModelBase.VMActionResult != null)
                ViewModelBase.VMActionResult(ViewData.ResultType, ViewData);
        }

        /// <summary>
        /// Need Cancel
        /// </summary>
        protected bool OnVMNeedStop()
        {
            // Returns true for a requested stop and also for any failure code already stored, so
            // loops halt on either.
            if (ViewData.IsStopping)
                ViewData.ResultValue = (int)ResultCode.InterruptedManually;
            return ViewData.ResultValue != 0;
        }

        /// <summary>
        /// Sync Run WithEvents
        /// </summary>
        /// <param name="oper"></param>
        /// <param name="func"></param>
        /// <param name="arg"></param>
        /// <param name="isMultiThread"></param>
        /// <returns></returns>
        protected int SyncRunWithEvents(EnumViewModelOperateType oper,Func<int> func,object arg=null,bool isMultiThread=false)
        {
            // An exception from a start handler or from func becomes UnknownException. The end
            // hook fires on every path, including a rejected start, so each start is paired with
            // an end.
            int result = 0;
            try
            {
                result = OnVMProcessStarted(oper, arg);
                if(result == 0 && func != null)
                {
                    result = func();
                }
            }
            catch(Exception ex)
            {
                LoggerHelper.Error(string.Format("RunAction {0} Exception:{1},type={2}", oper, ex.Message, this.GetType()));
                result = (int)ResultCode.UnknownException;
            }
            OnVMProcessComplete(oper, result);

            return result;
        }

        /// <summary>
        /// MultiThread Run
        /// </summary>
        /// <param name="oper"></param>
        /// <param name="func"></param>
        /// <param name="arg"></param>
        protected void MultiThreadRun(EnumViewModelOperateType oper, Func<int> func,object arg=null)
        {
            // Returns at once. Unlike SingleThreadRun, it neither checks nor sets IsRunning and
            // does not call OnVMReturnResult.
            Task.Factory.StartNew(() => {
                SyncRunWithEvents(oper, func, arg, true);
            });
        }

        /// <summary>
        /// Guards the check and set of IsRunning so that only one run per view model can start.
        /// </summary>
        private readonly object runLock = new object();

        /// <summary>
        /// SingleThread Run
        /// </summary>
        /// <param name="func"></param>
        private void SingleThreadRun(Func<int> func)
        {
            // Only the check and set are locked. A call made while a run is active is logged and
            // dropped, not queued.
            lock (runLock)
            {
                if (ViewData.IsRunning)
                {
                    LoggerHelper.Info(string.Format("the method {0} of {1} will not run.Because this is running now.",
                        func.Method.Name, this.GetType().Name));
                    return;
                }
                ViewData.IsRunning = true;
            }
            Task.Factory.StartNew(() =>
            {
                // Clears any leftover stop flag and starts from Success, so OnVMNeedStop inside
                // func sees only this run's state.
                ViewData.IsRunning = true;
                ViewData.IsStopping = false;
                ViewData.ResultValue = (int)ResultCode.Success;
                int res = 0;
                try
                {
                    res = func();
                }
                catch (Exception ex)
                {
                    LoggerHelper.Error(string.Format("RunAction {0} Exception:{1},type={2}", func.Method.Name, ex.Message, this.GetType().Name));
                    res = (int)ResultCode.UnknownException;
                }
                // IsRunning is cleared before the result hook fires, so a handler can start a new
                // run. A stop request turns any result into InterruptedManually, and IsStopping is
                // reset for the next run.
                ViewData.IsRunning = false;
                if (ViewData.IsStopping)
                    res = (int)ResultCode.InterruptedManually;
                ViewData.IsStopping = false;
                ViewData.ResultValue = res;
                this.OnVMReturnResult();
            });
        }

        /// <summary>
        /// for one step action
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="method"></param>
        protected void RunSingleStepMethod(EnumViewModelOperateType operateType, Func<int> method)
        {
            // Wraps the work in SyncRunWithEvents, so start and end hooks surround it inside the
            // guarded run that ends with the result hook.
            SingleThreadRun(() =>
            {
                return SyncRunWithEvents(operateType, () =>
                {
                    return method();
                });
            });
        }

        /// <summary>
        /// RunMultiStepMethod
        /// </summary>
        /// <param name="method"></param>
        protected void RunMultiStepMethod(Func<int> method)
        {
            // Gives only the guard and the result hook. No start or end hook fires unless method
            // calls SyncRunWithEvents or SyncRunList for its steps.
            SingleThreadRun(() =>
            {
                return method();
            });
        }

        /// <summary>
        /// Sync Run List
        /// </summary>
        /// <param name="opertype"></param>
        /// <param name="totalCount"></param>
        /// <param name="funcRuni"></param>
        /// <param name="semaporeCount"></param>
        /// <param name="beforeDoneCount"></param>
        /// <returns></returns>
        protected int SyncRunList(EnumViewModelOperateType opertype, int totalCount, Func<int, int> funcRuni, int semaporeCount = 1, int beforeDoneCount = 0)
        {
            // Calls funcRuni for each index from totalCount - 1 down to 0, with at most
            // semaporeCount calls in flight. beforeDoneCount offsets progress: with totalCount 10
            // and beforeDoneCount 20, the third success reports 23 of 30.
            int res = SyncRunWithEvents(opertype, () =>
            {
                int result = (int)ResultCode.Success;
                int iSucceed = 0;
                // When totalCount is 0 or less, nothing runs and the result is Success with 0
                // succeeded.
                if (totalCount > 0)
                {
                    int runCount = 0;
                    System.Threading.AutoResetEvent resetEvent = new System.Threading.AutoResetEvent(false);
                    // The semaphore starts at zero and is then released to its maximum, leaving
                    // semaporeCount free slots. semaporeCount must be at least 1, because the
                    // Semaphore constructor rejects a zero maximum.
                    System.Threading.Semaphore semaphore = new System.Threading.Semaphore(0, semaporeCount);
                    semaphore.Release(semaporeCount);
                    for (int i = totalCount - 1; i >= 0; i--)
                    {
                        int index = i;
                        semaphore.WaitOne();

                        // Checked after a slot frees, so a stop or a stored failure halts
                        // scheduling. Items already started keep running, and the method returns
                        // without waiting for them.
                        if (OnVMNeedStop())
                            result = ViewData.ResultValue;
                        if (result != 0)
                        {
                            resetEvent.Set();
                            break;
                        }

                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                var itemResult = funcRuni(index);
                                // Only a zero result counts as a success and reports progress.
                                // Failures and exceptions count as finished but not as done.
                                if (itemResult == 0)
                                {
                                    System.Threading.Interlocked.Increment(ref iSucceed);
                                    int allCount = totalCount + beforeDoneCount;
                                    int done = iSucceed + beforeDoneCount;
                                    var rinfo = new RunInfo(itemResult, this, done, allCount);
                                    OnVMProgressUpdated(opertype, rinfo);
                                }
                            }
                            catch
                            { }
                            finally
                            {
                                // runCount counts every finished item. When it reaches totalCount,
                                // the task waits one second and then releases the waiting loop.
                                System.Threading.Interlocked.Increment(ref runCount);
                                semaphore.Release();
                                if (runCount == totalCount)
                                {
                                    System.Threading.Thread.Sleep(1000);
                                    resetEvent.Set();
                                }
                            }
                        });
                    }
                    resetEvent.WaitOne();
                }
                // Records the succeeded count against totalCount, excluding beforeDoneCount, for
                // callers to read after the run.
                ViewData.ResultInfo = new RunInfo(result, this, iSucceed, totalCount);

                return result;
            });

            return res;
        }

        /// <summary>
        /// Stop In Task
        /// </summary>
        /// <param name="isShowCancel"></param>
        protected void StopInTask(bool isShowCancel)
        {
            // When isShowCancel is false, the run is not flagged as stopping, so its result is not
            // forced to InterruptedManually.
            if (isShowCancel)
            {
                this.ViewData.IsStopping = true;
            }

            // StopAction runs on a pool task so the caller is not blocked, and any exception it
            // throws is swallowed.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    StopAction?.Invoke();
                }
                catch
                { }
            });
        }
        /// <summary>
        /// Get Result
        /// </summary>
        /// <param name="done"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        protected int GetResult(double done, double total)
        {
            // Equality means success: 5 of 5 is Success, 3 of 5 is ProcessedPartially, 0 of 5 is
            // EverythingFailed, and 0 of 0 is Success.
            if (done == total)
            {
                return (int)ResultCode.Success;
            }
            else if (done > 0)
            {
                return (int)ResultCode.ProcessedPartially;
            }
            else
            {
                return (int)ResultCode.EverythingFailed;
            }
        }
    }
}
