/*
 * Base user control that relays process, device and language events from the view models to every
 * on-screen view. A static constructor subscribes once to the shared events. Each event is fanned
 * out through NotifyEveryView over a registry that views join on Loaded and leave on Unloaded.
 * Per-view private handlers filter by device id, move work to the UI thread where needed, skip
 * views no longer loaded, and call protected virtual hooks that subclasses override. Exceptions
 * are logged at each layer instead of reaching the raiser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewModels;
using TS.Common.Helper;
using TS.ControlLib.Helpers;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using iCareFone4SocialApp.Helpers;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using TS.Foundation.Enums;

namespace iCareFone4SocialApp.Views
{
    public class ViewsBase : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Shared startup view model, fetched from IoC in the static constructor and used there for
        /// device notifications.
        /// </summary>
        protected static StartupViewModel _startupVM;

        /// <summary>
        /// Views currently loaded. Add and Remove are done under lockobj; only views in this list
        /// receive broadcast events.
        /// </summary>
        private static readonly List<ViewsBase> lstLoadedView = new List<ViewsBase>();
        private static object lockobj = new object();
        /// <summary>
        /// Last operate type announced by a process start, recorded just before OnViewStartOperate
        /// runs.
        /// </summary>
        protected EnumOperateType_Transfer _currentOperate;

        /// <summary>
        /// Device this view is bound to. Null or whitespace means the view handles device events
        /// for any device.
        /// </summary>
        protected string _currentDeviceid;

        /// <summary>
        /// Runs once, before the first ViewsBase is created. The subscriptions are never removed,
        /// so they live for the whole process. If one subscription throws, the ones after it in the
        /// block are skipped and only a log entry remains.
        /// </summary>
        static ViewsBase()
        {
            try
            {
                ProcessViewModelBase.VMActionProgressUpdated += (d, r) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.VMProgressUpdate(d, r);
                    });
                };

                 ProcessViewModelBase.VMActionProgressMiddleUpdated += (object d) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.OnVMActionMiddleUpdated(d);
                    });
                };

                ProcessViewModelBase.VMActionResult += (RunInfo r) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.VMResult(r);
                    });
                };
                ProcessViewModelBase.VMActonCommunicate += (EventArgs e) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.VMCommunicate(e);
                    });
                };

                ProcessViewModelBase.VMActionProcessStartedWithArg += (EnumOperateType_Transfer type, VMArg<object, bool> arg) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.VMOperateTypeChanged(type, arg);
                    });
                };

                ProcessViewModelBase.VMActionProcessEnded += (type, r) =>
                {
                    NotifyEveryView(view =>
                    {
                        view.VMProcessEnded(type, r);
                    });
                };

                // The startup view model is resolved here so its device events can be hooked. The
                // same instance stays in _startupVM for subclasses.
                _startupVM = IoC.GetOrNewSigton<StartupViewModel>(true);
                _startupVM.ActionDeviceDisconnected += (d) =>
                 {
                     NotifyEveryView(view =>
                     {
                         view.DeviceDisconnected(d);
                     });
                 };

                _startupVM.ActionDeviceStateChanged += (d) =>
                 {
                     NotifyEveryView(view =>
                     {
                         view.DeviceStateChanged(d);
                     });
                 };

                AppViewHelper.LanguageService.LanguageChangedEvent += (s, e) =>
                     {
                         NotifyEveryView(view =>
                         {
                             view.LanguageChangedEvent(s, e);
                         });
                     };
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("static ViewsBase", ex);
            }
        }

        /// <summary>
        /// Notify every loaded view
        /// </summary>
        private static void NotifyEveryView(Action<ViewsBase> act)
        {
            try
            {
                // Count is read again on each pass. A separate try per view means one view's
                // failing handler still lets the rest be notified.
                for (int i = 0; i < lstLoadedView.Count; i++)
                {
                    try
                    {
                        var view = lstLoadedView[i];
                        if (act != null)
                        {
                            act.Invoke(view);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteExceptionLog("NotifyEveryView", ex);
                    }
                }

                // After all views are notified, logs the type names of the registered views,
                // joined by semicolons.
                LogHelper.Debug("NotifyEveryView :" + string.Join(";", lstLoadedView.Select((o) => { return o.ToString(); })));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each instance hooks its own Loaded and Unloaded, which keep the static registry in step
        /// with what is on screen.
        /// </summary>
        public ViewsBase()
        {
            this.Loaded += new RoutedEventHandler(ViewsBase_Loaded);
            this.Unloaded += new RoutedEventHandler(ViewsBase_Unloaded);

            this.FontSize = 14;
            this.ClipToBounds = false;
        }

        public EnumOperateType_Transfer CurrentOperate
        {
            get
            {
                return _currentOperate;
            }
        }

        public string CurrentDeviceID
        {
            get
            {
                return _currentDeviceid;
            }
        }

        /// <summary>
        /// The view is registered before OnViewLoad, so broadcasts raised during its own load
        /// already reach it. OnViewLoad and OnViewUpdateUI each have their own try, so a failure in
        /// the first still lets the UI text be applied.
        /// </summary>
        private void ViewsBase_Loaded(object sender, RoutedEventArgs e)
        {
            lock (lockobj)
            {
                lstLoadedView.Add(this);
            }

            LogHelper.WriteLog(string.Format("View loaded.type={0}", this.GetType()));

            try
            {
                this.OnViewLoad();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ViewsBase_Loaded.OnViewLoad() exception:{0},type={1}", ex.Message, this.GetType());
            }

            try
            {
                this.OnViewUpdateUI();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ViewsBase_OnViewUpdateUI exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        public virtual void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {

        }

        /// <summary>
        /// Reports the close of the view (usage events); nothing by default.
        /// </summary>
        public virtual void ClosedReportGA()
        {
        }

        /// <summary>
        /// Runs OnMainWindowCloseConfirmed on every loaded view, synchronously on the calling
        /// thread.
        /// </summary>
        internal static void NotifyMainWindowCloseConfirmed()
        {
            NotifyEveryView(view =>
            {
                view.OnMainWindowCloseConfirmed();
            });
        }

        protected virtual void OnMainWindowCloseConfirmed()
        {
        }

        /// <summary>
        /// The OnviewUnloaded hook runs before the view leaves the registry, and removal happens
        /// even if the hook throws.
        /// </summary>
        private void ViewsBase_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LogHelper.WriteLog(string.Format("View Unloaded.type={0}", this.GetType()));

                this.OnviewUnloaded();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("ViewsBase_UnLoaded exception:{0},type={1}", ex.Message, this.GetType());
            }

            lock (lockobj)
            {
                lstLoadedView.Remove(this);
            }
        }

        protected virtual void OnviewUnloaded()
        {
        }

        private void UnSubscribeEvents()
        {
        }

        /// <summary>
        /// Setting an id limits device events to that device; see NotNeedDeal.
        /// </summary>
        public void SetCurrentDeviceid(string deviceid)
        {
            LogHelper.WriteLog(string.Format("Set Current Deviceid={0}, view type={1}", deviceid, this.GetType()));

            _currentDeviceid = deviceid;
        }

        /// <summary>
        /// Posted to the UI thread. The hosting window is closed only when it is a TSWindow shown
        /// as a dialog; otherwise nothing happens.
        /// </summary>
        protected void CloseParentWindow()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                var win = Window.GetWindow(this) as TS.ControlLib.Dialogs.TSWindow;
                if (win != null && win.IsDialog)
                {
                    win.Close();
                }
            });
        }

        /// <summary>
        /// The view model of type T is resolved first, then the action runs only if the device
        /// check passes. Errors from either step are logged and swallowed.
        /// </summary>
        public void RunViewModelMethod<T>(Action<T> act)
            where T : ProcessViewModelBase
        {
            try
            {
                var vm = IoC.GetOrNewSigton<T>(true);

                CheckDeviceRunViewModel(() =>
                {
                    act.Invoke(vm);
                });
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("RunViewModelMethod exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        /// <summary>
        /// When isCheckDeviceState is true and the current device is not trust-connected, the
        /// action is skipped silently. Passing false runs it unconditionally.
        /// </summary>
        public void CheckDeviceRunViewModel(Action act, bool isCheckDeviceState = true)
        {
            try
            {
                if (isCheckDeviceState && !DeviceBaseViewHelper.IsTrustConnected(this.CurrentDeviceID, false))
                {
                    return;
                }

                act.Invoke();
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("RunViewModelMethod exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        protected virtual void OnViewLoad()
        {
        }

        /// <summary>
        /// Marshalled to the UI thread. The IsLoaded check covers a view unloaded between the event
        /// and the dispatch; the hook then re-applies text for the new language.
        /// </summary>
        private void LanguageChangedEvent(object sender, EventArgs e)
        {
            DispatcherHelper.OnUIThread(() =>
                {
                    try
                    {
                        if (!this.IsLoaded)
                        {
                            return;
                        }
                        this.OnViewUpdateUI();
                    }
                    catch (Exception ex)
                    {
                        TS.Common.Helper.LogHelper.WriteErrorLog("LanguageChangedEvent exception:{0},type={1}", ex.Message, this.GetType());
                    }
                });
        }

        protected virtual void OnViewUpdateUI()
        {
        }

        /// <summary>
        /// True means ignore the event. For example, with _currentDeviceid "A", an event for "B"
        /// gives true; with no id set it gives false, so events for every device are handled.
        /// </summary>
        private bool NotNeedDeal(string deviceID)
        {
            return !string.IsNullOrWhiteSpace(_currentDeviceid) && deviceID != _currentDeviceid;
        }

        /// <summary>
        /// The device filter runs on the raising thread before dispatch. Unlike DeviceDisconnected,
        /// there is no IsLoaded check in the UI callback.
        /// </summary>
        private void DeviceStateChanged(IDeviceContextBase device)
        {
            if (NotNeedDeal(device.DeviceID))
            {
                return;
            }
            
            DispatcherHelper.OnUIThread(() =>
                {
                    try
                    {
                        this.OnViewDeviceStateChanged(device);
                    }
                    catch (Exception ex)
                    {
                        TS.Common.Helper.LogHelper.WriteErrorLog("DeviceStateChanged exception:{0},device type={1},view type={2}", ex.Message, device.GetType(), this.GetType());
                    }
                });
        }

        /// <summary>
        /// The outer try covers the filter and the dispatch call; the inner try covers the hook on
        /// the UI thread after an IsLoaded check.
        /// </summary>
        private void DeviceDisconnected(IDeviceContextBase device)
        {
            try
            {
                if (NotNeedDeal(device.DeviceID))
                {
                    return;
                }

                DispatcherHelper.OnUIThread(() =>
                     {
                         try
                         {
                             if (!this.IsLoaded)
                             {
                                 return;
                             }
                             this.OnViewDeviceDisconnected(device);
                         }
                         catch (Exception ex)
                         {
                             TS.Common.Helper.LogHelper.WriteErrorLog("DeviceDisconnected exception:{0},device type={1},view type={2}", ex.Message, device.GetType(), this.GetType());
                         }
                     });
            }
            catch
            {
            }
        }

        protected virtual void OnViewDeviceStateChanged(IDeviceContextBase deviceContext)
        {
        }

        protected virtual void OnViewDeviceDisconnected(IDeviceContextBase deviceContext)
        {
        }

        /// <summary>
        /// Runs on the raising thread without dispatch. If the hook throws, arg2.ReturnObj is set
        /// to false, and the raiser can read that from the shared argument object.
        /// </summary>
        private void VMOperateTypeChanged(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
            try
            {
                _currentOperate = arg1;
                this.OnViewStartOperate(
                    arg1
                    , arg2);
            }
            catch (Exception ex)
            {
                arg2.ReturnObj = false;
                TS.Common.Helper.LogHelper.Error(string.Format("OnVMOperateTypeChanged exception,type={0}", this.GetType()), ex);
            }
        }

        protected virtual void OnViewStartOperate(EnumOperateType_Transfer arg1, VMArg<object, bool> arg2)
        {
        }

        private void VMCommunicate(EventArgs obj)
        {
            try
            {
                this.OnViewCommunicate(obj);
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog("OnVMRequestInfo exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        protected virtual void OnViewCommunicate(EventArgs obj)
        {
        }

        /// <summary>
        /// Called synchronously on the raising thread with no try here. Exceptions are caught per
        /// view inside NotifyEveryView.
        /// </summary>
        protected void OnVMActionMiddleUpdated(object obj)
        {
            OnOperateMiddleChanged(obj);
        }

        /// <summary>
        /// Progress is forwarded to the UI thread, and only to views still loaded when the callback
        /// runs.
        /// </summary>
        private void VMProgressUpdate(double percent, RunInfo arg)
        {
            DispatcherHelper.OnUIThread(() =>
                {
                    try
                    {
                        if (!this.IsLoaded)
                        {
                            return;
                        }
                        this.OnViewUpdateProgress(percent, arg);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteErrorLog("OnVMProgressUpdate exception:{0},type={1}", ex.Message, this.GetType());
                    }
                });
        }

        protected virtual void OnViewUpdateProgress(double percent, RunInfo arg)
        {
        }

        protected virtual void OnOperateMiddleChanged(object ss)
        {
        }
        /// <summary>
        /// Runs on the raising thread without dispatch or an IsLoaded check, so the hook must
        /// marshal any UI work itself.
        /// </summary>
        private void VMProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
            try
            {
                this.OnViewProcessEnded(arg1, arg2);
            }
            catch (Exception ex)
            {
                LogHelper.Error(string.Format("OnVMProcessComplete exception type={0}", this.GetType()), ex);
            }
        }

        protected virtual void OnViewProcessEnded(EnumOperateType_Transfer arg1, RunInfo arg2)
        {
        }

        /// <summary>
        /// The result code is read once on the raising thread. The hook then receives that raw code
        /// plus the full RunInfo on the UI thread.
        /// </summary>
        private void VMResult(RunInfo arg2)
        {
            var iresult = arg2.Code;
            var strErr = GetEnumStr(iresult);

            DispatcherHelper.OnUIThread(() =>
                {
                    try
                    {
                        if (!this.IsLoaded)
                        {
                            return;
                        }
                        this.OnViewShowResult(iresult, arg2);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(string.Format("OnVMResult exception type={0}", this.GetType()), ex);
                    }
                });
        }

        /// <summary>
        /// Casting an int to an enum does not validate it, and ToString gives the member name when
        /// the value is defined and otherwise the number as digits. For example, an undefined 9999
        /// gives "9999", the same text the catch returns.
        /// </summary>
        private string GetEnumStr(int iresult)
        {
            try
            {
                EnumErrorType result = (EnumErrorType)iresult;
                return result.ToString();
            }
            catch
            {
                return iresult.ToString();
            }
        }

        protected virtual void OnViewShowResult(int iresult, RunInfo arg2)
        {
        }
    }
}
