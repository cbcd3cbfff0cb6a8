/*
 * Base for the registration view models: runs operations on background tasks and reports each one
 * through static callbacks shared by every view model. SyncRunWithEvents is the core. It raises
 * the started callback, which may reject the operation, then runs the work, and raises the ended
 * callback with the result code stored on ViewData. MultiThreadRun runs that on a pool task with
 * no guard. SingleThreadRun adds an IsRunning guard, a stop flag and a final result callback, and
 * RunSingleStepMethod combines the two. SyncRunList runs indexed work items with bounded
 * concurrency and progress reports.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using CommonRegister.Models;
using CommonRegister.Enums;
using System.Windows;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Converters;
using CommonRegister.Models.HttpJsons;
using System.Diagnostics;

namespace CommonRegister.ViewModels
{
    class RegisterViewModelBase
    {
        #region 静态变量定义

        /// <summary>
        /// Static, so one set of listeners serves every view model instance; each call passes the
        /// ViewData of the model that raised it.
        /// </summary>
        public static Action<EnumCommonRegisterOperateType, EventArgs, ViewDataBase> VMActonCommunicate { set; get; }

        public static Action<EnumCommonRegisterOperateType, RunInfo, ViewDataBase> VMActionProgressUpdated { set; get; }

        public static Action<EnumResultType, ViewDataBase> VMActionResult { set; get; }

        /// <summary>
        /// A listener may set ReturnObj to false to reject the operation; see OnVMProcessStarted.
        /// </summary>
        public static Action<EnumCommonRegisterOperateType, VMArg<object, bool>, ViewDataBase> VMActionProcessStartedWithArg { set; get; }
        public static Action<EnumCommonRegisterOperateType, ViewDataBase> VMActionProcessEnded { set; get; }
        #endregion

    }
    class RegisterViewModelBase<T> : RegisterViewModelBase where T : ViewDataBase
    {
        internal RegisterViewModelBase()
        {
            try
            {
                // ViewData is created once per view model through T's public parameterless
                // constructor; if that fails, the error is logged and ViewData stays null.
                var viewdata = Activator.CreateInstance<T>();
                if (viewdata != null)
                {
                    SetViewData(viewdata);
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("Create viewModel Instance exception:{0},type={1}", ex.Message, this.GetType());
            }
        }
        public T ViewData { get; protected set; }


        internal void SetViewData(T viewdata)
        {
            ViewData = viewdata;
        }

        /// <summary>
        /// Asks the communicate listener a question: the listener reads the parameter from the
        /// VMArg and writes its answer to ReturnObj, which is then returned.
        /// </summary>
        protected TM OnVMCommunicate<T1, TM>(T1 para)
        {
            VMArg<T1, TM> res = new VMArg<T1, TM>(para);
            VMActonCommunicate?.Invoke(ViewData.CurrentOperate, res, ViewData);
            return res.ReturnObj;
        }

        protected int OnVMProcessStarted(EnumCommonRegisterOperateType obj, object arg = null)
        {
            // CurrentOperate is updated before the listeners run, so OnVMCommunicate calls made
            // during the operation carry this operation type.
            ViewData.CurrentOperate = obj;
            // Starts out accepted; only a listener that sets ReturnObj to false turns the result
            // into OperateRejected.
            VMArg<object, bool> para = new VMArg<object, bool>(arg) { ReturnObj = true };
            LogHelper.WriteLog($"ViewModel Process Started: operate={obj},type={this.GetType()}");
            VMActionProcessStartedWithArg?.Invoke(obj, para, ViewData);

            if (!para.ReturnObj)
            {
                return (int)EnumResultType.OperateRejected;
            }
            return (int)EnumResultType.OK;
        }
        protected void OnVMProgressUpdated(EnumCommonRegisterOperateType obj, RunInfo arg)
        {
            // Progress is dropped unless IsRunning is set, which SingleThreadRun does for the
            // length of its task.
            if (!ViewData.IsRunning)
            {
                return;
            }
            VMActionProgressUpdated?.Invoke(obj, arg, ViewData);
        }
        protected void OnVMProcessComplete(EnumCommonRegisterOperateType obj, int res)
        {
            // ResultValue is set before the ended callback, so listeners see this operation's
            // code.
            ViewData.ResultValue = res;
            LogHelper.WriteLog($"ViewModel Process Completed: operate={obj},Result Code={res},Result Type={ViewData.ResultType},Class type={this.GetType()}");

            VMActionProcessEnded?.Invoke(obj, ViewData);
        }
        protected void OnVMFinished()
        {
            // Signals the end of the whole flow as a Completed operation with result code 0.
            OnVMProcessStarted(EnumCommonRegisterOperateType.Completed);
            OnVMProcessComplete(EnumCommonRegisterOperateType.Completed, 0);
        }

        protected virtual void OnVMReturnResult()
        {
            VMActionResult?.Invoke(ViewData.ResultType, ViewData);
        }

        /// <summary>
        /// Returns true when the job should stop: a pending stop request turns ResultValue into
        /// OperateCancle, and any other non-OK ResultValue also counts.
        /// </summary>
        protected bool OnVMNeedStop()
        {
            if (ViewData.IsStopping)
            {
                ViewData.ResultValue = (int)EnumResultType.OperateCancle;
            }
            return ViewData.ResultValue != (int)EnumResultType.OK;
        }
        protected int SyncRunWithEvents(EnumCommonRegisterOperateType oper, Func<int> func, object arg = null, bool isMultiThread=false)
        {
             
            int iRes = (int)EnumResultType.OK;
            // A rejected start skips func but still raises the ended callback. An exception from
            // the started callback or from func becomes OtherError instead of propagating.
            try
            {
                iRes = OnVMProcessStarted(oper, arg);
                if (func != null && iRes == (int)EnumResultType.OK)
                {
                    iRes = func();
                }
            }
            catch(Exception ex)
            {
                LogHelper.WriteErrorLog($"RunAction {oper} Exception:{ex.Message},type={this.GetType()}");
                iRes = (int)EnumResultType.OtherError;
            }
            OnVMProcessComplete(oper, iRes);
            return iRes;
        }
        protected void MultiThreadRun(EnumCommonRegisterOperateType oper,Func<int> func, object arg = null)
        {
            // Fire-and-forget: the result arrives only through the ended callback, so callers such
            // as AccountInfoViewModel keep their own busy flags to avoid overlapping runs.
            Task.Factory.StartNew(() => SyncRunWithEvents(oper, func, arg,true));
        }
        private void SingleThreadRun(Func<int> func)
        {
            // Only one such job runs per ViewData at a time; a second request is logged and
            // dropped.
            if (ViewData.IsRunning)
            {
                Helpers.LogHelper.WriteLog("the method " + func.Method.Name + " of " + this.GetType().Name + " will not run.Because this is running now.");
                return;
            }
            Task.Factory.StartNew(() =>
            {
                ViewData.IsRunning = true;
                // The stop flag and the result are reset before running, so values from an earlier
                // job do not carry over.
                ViewData.IsStopping = false;
                ViewData.ResultValue = (int)EnumResultType.OK;
                int iRes = (int)EnumResultType.OK;
                try
                {
                    iRes = func();
                }
                catch (Exception exp)
                {
                    Helpers.LogHelper.WriteErrorLog("RunAction " + func.Method.Name + " Exception:" + exp.Message + ",type=" + this.GetType().Name);
                    iRes = (int)EnumResultType.OtherError;
                }

                ViewData.IsRunning = false;
                // A stop requested during the run overrides the job's own result.
                if (ViewData.IsStopping)
                {
                    iRes = (int)EnumResultType.OperateCancle;
                }
                ViewData.IsStopping = false;

                ViewData.ResultValue = iRes;
                // Reports the final ResultType to VMActionResult after IsRunning has been cleared,
                // so the listener can start the next job.
                OnVMReturnResult();
            });
        }

        protected void RunSingleStepMethod(EnumCommonRegisterOperateType operateType, Func<int> method)
        {

            SingleThreadRun(() =>
            {
                return SyncRunWithEvents(operateType, ()=> method(),null);
            });
        }
        protected void RunMultiStepMethod(Func<int>  method)
        {
            SingleThreadRun(() =>
            {
                return method();
            });
        }

        /// <summary>
        /// Calls funcRuni for each index from totalCount-1 down to 0, with at most semaporeCount
        /// running at once. It returns the stop or failure code found before launching an item, or
        /// OK otherwise; items that fail are not counted and do not stop the loop. beforeDoneCount
        /// offsets progress for earlier batches: with totalCount 3 and beforeDoneCount 2, the first
        /// success reports 3 of 5.
        /// </summary>
        protected int SyncRunList(EnumCommonRegisterOperateType opertype, int totalCount, Func<int, int> funcRuni, int semaporeCount = 1, int beforeDoneCount = 0)
        {
            return SyncRunWithEvents(opertype, () =>
            {
                int iRes = (int)EnumResultType.OK;
                int iSucceed = 0;

                if (totalCount > 0)
                {
                    int runCount = 0;
                    AutoResetEvent resetEvent = new AutoResetEvent(false);
                    // Created empty with the given maximum and then released to full, so the first
                    // semaporeCount items start without waiting.
                    Semaphore sempahore = new Semaphore(0, semaporeCount);
                    sempahore.Release(semaporeCount);
                    for (int i = totalCount - 1; i >= 0; i--)
                    {
                        int index = i;
                        // Blocks until a running item finishes and frees a slot.
                        sempahore.WaitOne();
                        if (OnVMNeedStop())
                        {
                            iRes = ViewData.ResultValue;
                        }

                        if (iRes != (int)EnumResultType.OK)
                        {
                            // Setting the event lets the wait below return at once; items that
                            // have already started keep running.
                            resetEvent.Set();
                            break;
                        }
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                int iResi = funcRuni(index);
                                if (iResi == (int)EnumResultType.OK)
                                {
                                    Interlocked.Increment(ref iSucceed);
                                    int allCount = totalCount + beforeDoneCount;
                                    int doneCount = iSucceed + beforeDoneCount;

                                    RunInfo info = new RunInfo(iResi, this, doneCount, allCount);
                                    OnVMProgressUpdated(opertype, info);
                                }
                            }
                            catch
                            {
                            }
                            finally
                            {
                                // The last item to finish wakes the waiting loop after a
                                // one-second pause.
                                Interlocked.Increment(ref runCount);
                                sempahore.Release();
                                if (runCount == totalCount)
                                {
                                    Thread.Sleep(1000);
                                    resetEvent.Set();
                                }
                            }
                        });
                    }
                    resetEvent.WaitOne();
                }
                // ResultInfo counts successes against totalCount only, without beforeDoneCount.
                ViewData.ResultInfo = new RunInfo(iRes, this, iSucceed, totalCount);

                return iRes;
            });

        }

        /// <summary>
        /// Marks the job as stopping only when isShowCancel is true, which makes its result
        /// OperateCancle. act runs on a pool task, and its exceptions are ignored.
        /// </summary>
        protected void StopInTask(Action act, bool isShowCancel)
        {
            if (isShowCancel)
            {
                ViewData.IsStopping = true;
            }
            Task.Factory.StartNew(() =>
            {
                try
                {
                    act?.Invoke();
                }
                catch { }
            });

        }
        protected int GetInfo<TData>(string token, string linksite, object jsonobj, Action<TData> setData)
        {
            try
            {
                // A blank token means no one is signed in, and no request is sent.
                if (string.IsNullOrWhiteSpace(token))
                {
                    return (int)EnumResultType.NotOnline;
                }

                Dictionary<string, string> addHeader = new Dictionary<string, string>();
                addHeader.Add("Access-Token", token);
                return HttpClientHelper.Get<TData>(linksite, jsonobj, setData, headers: addHeader, isresthenstop: false);
            }
            catch (Exception exp)
            {
                LogHelper.WriteExceptionLog($"GetInfo Exception", exp);
                return (int)EnumResultType.OtherError;
            }
        }
    }
}
