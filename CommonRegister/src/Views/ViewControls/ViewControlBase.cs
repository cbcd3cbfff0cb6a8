/*
 * Base class for the registration views that relays static view-model events to every view
 * currently loaded. Each instance adds itself to a shared static list on Loaded and removes itself
 * on Unloaded. The static constructor subscribes once to the RegisterViewModelBase events, and
 * NotifyEveryView fans each event out to private Vm* handlers, which call the virtual OnView*
 * hooks that subclasses override. Start notices run on the raising thread, progress is marshalled
 * synchronously to the UI thread, and end and result notices are queued asynchronously; exceptions
 * from the hooks are logged rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using CommonRegister.Enums;

using CommonRegister.Models;
using CommonRegister.Helpers;
using CommonRegister.ViewModels;
using CommonRegister.HelpersInternal;
using CommonRegister.Views.ParentWindows;

namespace CommonRegister.Views.ViewControls
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class ViewControlBase : UserControl
    {
        /// <summary>
        /// Holds the views that are between their Loaded and Unloaded events; shared by all
        /// subclasses and guarded by lockobj on add and remove.
        /// </summary>
        private static List<ViewControlBase> lstLoadedView = new List<ViewControlBase>();

        private static object lockobj = new object();

        /// <summary>
        /// Set on Loaded from the containing window; it is null before the view loads or when that
        /// window is not a DialogBase.
        /// </summary>
        public DialogBase ParentWindow { get; private set; }

        /// <summary>
        /// Runs once per type before first use, so the event subscriptions below are made a single
        /// time however many views are created.
        /// </summary>
        static ViewControlBase()
        {
            InitViewModelEvents();
        }

        private static void InitViewModelEvents()
        {
            // The start event carries an argument object whose ReturnObj a view can set;
            // VMOperateStarted sets it to false when a view's hook throws.
            RegisterViewModelBase.VMActionProcessStartedWithArg += (o, b, d) =>
            {              
                NotifyEveryView(view =>
                {
                    //处理开始操作
                    view.VMOperateStarted(o, b, d);                 
                });
            };

            RegisterViewModelBase.VMActionProcessEnded += (o, d) =>
            {
                //如果有多个View同时运行，应该有更完善的逻辑
                //比如Vm1启动，View1和View2监听了Vm1的消息，
                //然后View1返回了结果，View2收不到结果了
                NotifyEveryView(view =>
                {
                    //通知窗体，操作完成
                    view.VMProcessEnded(o, d);
                });
            };

            RegisterViewModelBase.VMActionProgressUpdated += (o, r, d) =>
            {
                NotifyEveryView(view =>
                {
                    view.VMProgressUpdate(o, r, d);
                });
            };

            RegisterViewModelBase.VMActionResult += (r, d) =>
            {
                NotifyEveryView(view =>
                {
                    view.VMResult(r, d);
                });
            };

          
        }

        private static void NotifyEveryView(Action<ViewControlBase> act)
        {
            // Walks the list by index, re-reading Count on each pass, and catches per view so a
            // failing view does not stop the rest from being notified.
            for (int i = 0; i < lstLoadedView.Count; i++)
            {
                try
                {
                    ViewControlBase view = lstLoadedView[i];
                    act?.Invoke(view);
                }
                catch (Exception)
                {
                }
            }
        }

        public ViewControlBase()
        {
            this.Loaded += ViewsBase_Loaded;
            this.Unloaded += ViewsBase_Unloaded;
        }

        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            LogHelper.WriteLog($"View loaded.type={this.GetType()}");

            // Resolved before OnViewLoad runs, because subclasses read ParentWindow inside that
            // hook.
            this.ParentWindow = Window.GetWindow(this) as DialogBase;
            try
            {
                try
                {
                    // The view is registered before OnViewLoad, so it already receives broadcasts
                    // raised from its own load hook.
                    lock (lockobj)
                    {
                        lstLoadedView.Add(this);
                    }
                    OnViewLoad();

                  
                    // Right-to-left layout is used only when IsArabel is true; in every other case
                    // the layout is left-to-right.
                    if (ResourceDictionaryHelper.IsArabel==true)
                    {                     
                        ViewHelper.SetFlowDirection(this, FlowDirection.RightToLeft);
                    }
                    else
                    {
                        ViewHelper.SetFlowDirection(this, FlowDirection.LeftToRight);
                    }


                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("ViewsBase_Loaded.OnViewLoad() exception:{0},type={1}", ex.Message, this.GetType());

                }
                
                // Because of the inner catch, OnViewUpdateUI still runs after OnViewLoad or the
                // flow-direction step throws.
                OnViewUpdateUI();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ViewsBase_Loaded exception:{0},type={1}", ex.Message, this.GetType());
            }

        }

        private void ViewsBase_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LogHelper.WriteLog($"View Unloaded.type={this.GetType()}");
                OnviewUnloaded();               
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ViewsBase_UnLoaded exception:{0},type={1}", ex.Message, this.GetType());
            }
            finally
            {
                // Removal sits in finally so the view stops receiving broadcasts even when
                // OnviewUnloaded throws.
                lock (lockobj)
                {
                    lstLoadedView.Remove(this);
                }
            }
        }


        protected void CloseParentWindow()
        {
            // Invoke runs the close synchronously on the view's UI thread, so callers on other
            // threads can use it; it relies on ParentWindow having been set during Loaded.
            this.Dispatcher.Invoke(() =>
            {
                this.ParentWindow.Close();
            });
        }

        /// <summary>
        /// Called on Loaded after ParentWindow is set and the view has joined the broadcast list;
        /// exceptions are logged and loading continues.
        /// </summary>
        protected virtual void OnViewLoad()
        { }

        protected virtual void OnviewUnloaded()
        { }

        protected virtual void OnViewUpdateUI()
        { }

        #region process notify
        /// <summary>
        /// VM请求了新的操作
        /// </summary>
        /// <param name="operatetype"></param>
        /// <param name="arg"></param>
        /// <param name="viewdata"></param>
        internal virtual void OnViewStartOperate(EnumCommonRegisterOperateType operatetype, VMArg<object, bool> arg, ViewDataBase viewdata)
        {
        }

        /// <summary>
        /// VM通信
        /// </summary>
        /// <param name="operatetype"></param>
        /// <param name="obj"></param>
        /// <param name="viewdata"></param>
        internal virtual void OnViewCommunicate(EnumCommonRegisterOperateType operatetype, EventArgs obj, ViewDataBase viewdata)
        {
        }

        /// <summary>
        /// VM报告进度
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="percent"></param>
        /// <param name="progressInfo"></param>
        /// <param name="viewdata"></param>
        internal virtual void OnViewUpdateProgress(EnumCommonRegisterOperateType operateType, Double percent, RunInfo progressInfo, ViewDataBase viewdata)
        {
        }

        /// <summary>
        /// VM完成，但不一定有结果
        /// </summary>
        /// <param name="operatetype"></param>
        /// <param name="viewData"></param>
        internal virtual void OnViewProcessEnded(EnumCommonRegisterOperateType operatetype, ViewDataBase viewData)
        {
        }



        /// <summary>
        /// VM完成任务
        /// </summary>
        /// <param name="iresult"></param>
        /// <param name="operateResultInfo"></param>
        internal virtual void OnViewShowResult(EnumResultType iresult, ViewDataBase operateResultInfo)
        {
        }

        /// <summary>
        /// Runs on whatever thread raised the start event, with no dispatching, so an override that
        /// touches UI elements must marshal the call itself.
        /// </summary>
        private void VMOperateStarted(EnumCommonRegisterOperateType operatetype, VMArg<object, bool> arg, ViewDataBase viewdata)
        {
            try
            {
                LogHelper.WriteLog($"View received OperateTypeChanged,operate={operatetype},type={this.GetType()}");
                this.OnViewStartOperate(operatetype, arg, viewdata);
            }
            catch (Exception ex)
            {
                arg.ReturnObj = false; //为了区分否决操作和ex，这里不能传ex.Message
                LogHelper.WriteErrorLog("OnVMOperateTypeChanged exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        private void VMCommunicate(EnumCommonRegisterOperateType operatetype, EventArgs obj, ViewDataBase viewdata)
        {
            try
            {
                this.OnViewCommunicate(operatetype, obj, viewdata);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("OnVMRequestInfo exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        private void VMProgressUpdate(EnumCommonRegisterOperateType operateType, RunInfo progressInfo, ViewDataBase viewdata)
        {
            // Invoke blocks the reporting thread until the UI thread has handled the progress; the
            // percent is passed separately, taken from progressInfo.Percent.
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    //有可能窗口都没有加载完，就收到了进度消息
                    if (!this.IsLoaded)
                        return;

                    this.OnViewUpdateProgress(operateType, progressInfo.Percent, progressInfo, viewdata);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("OnVMProgressUpdate exception:{0},type={1}", ex.Message, this.GetType());
                }
            });

        }

        private void VMProcessEnded(EnumCommonRegisterOperateType operatetype, ViewDataBase viewData)
        {
            // BeginInvoke queues the hook and returns at once, so the raising thread does not wait
            // while the UI handles the end notice.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    OnViewProcessEnded(operatetype, viewData);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("OnVMProcessComplete exception:{0},type={1}", ex.Message, this.GetType());
                }
            }));
        }


        private void VMResult(EnumResultType resultType, ViewDataBase arg2)
        {
            //最后的操作一般是将某些结果，由VM传递到UI上，UI根据此结果做出相应的表现
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>//switch线程很容易死锁，必须延时一下
            {
                try
                {
                    // Reads CurrentOperate from arg2, so null view data throws here, lands in the
                    // catch below, and the hook is not called.
                    LogHelper.WriteLog($"View received VMResult,Current Operation={arg2.CurrentOperate}, Restult Type={resultType},type={this.GetType()}");
                    OnViewShowResult(resultType, arg2);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteErrorLog("OnVMResult exception:{0},type={1}", ex.Message, this.GetType());
                }
            }));
        }
        #endregion
    }
}
