/*
 * Base for helpers that show a multi-step transfer on a TransferView. It keeps the view data's
 * progress steps in line with the running operation and swaps the view's running content. It also
 * builds the retry actions and result model that error views call back into. ChangeProgress sets
 * the current device and marks a step working and its predecessor finished, all on the UI thread.
 * It opens and closes the unlock and permission tip dialogs, each tracked by a field that is set
 * only while its dialog call is pending, so the close methods act only then.
 */
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Apps;
using iCareFone4SocialApp.ViewDataModels;
using iCareFone4SocialApp.Views;
using iCareFone4SocialApp.Views.Dialogs;
using iCareFone4SocialApp.Views.Dialogs.PhoneTransfer;
using iCareFone4SocialApp.Views.Transfer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using TS.Common.Helper;
using TS.ControlLib.Helpers;
using TS.ControlLib.ViewData.Model;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.Helpers.TransferHelper
{
    /// <summary>
    /// Transfer帮助类。
    /// </summary>
    public class TransferViewHelperBase : ViewHelperBase
    {
        /// <summary>
        /// Holds the unlock prompt while its dialog call is pending and is null otherwise.
        /// CloseTrustDialog relies on this.
        /// </summary>
        private CltiOSUnlockTipsView _cltiOSUnlockTipsView;

        /// <summary>
        /// The permission tip shown (SMS or others) while its dialog is open.
        /// </summary>
        private ViewsBase _authTipsView;

        /// <summary>
        /// The direction of the whole-phone transfer the phone-to-phone views run.
        /// </summary>
        public static TransferType S_TransferType { get; set; }

        public TransferView CurrentTransferView { get; set; }

        /// <summary>
        /// Each get returns a new delegate. The argument is ignored, and the retry reruns the view
        /// model on the current transfer view.
        /// </summary>
        protected Action<object> actRetryStartRun
        {
            get { return (o) => { StartRunViewModelOnView(CurrentTransferView); }; }
        }

        protected Action<object> actRetryConvert
        {
            get
            {
                return (o) =>
                {
                    // The device is checked before conversion restarts. The view model is used
                    // through the convert interface, and the cast result is called directly.
                    CurrentTransferView.CheckDeviceRunViewModel(() =>
                    {
                        (ViewModel as ICareFone.ViewModel.IViewModel.INeedConvertViewModel<ViewDataModels.TransferViewData>).StartConvertData();
                    }, true);
                };
            }
        }

        protected Action<object> actRetryMergeDatabase
        {
            get
            {
                // The merge restarts without a device check, unlike the convert and push retries.
                return (o) => { (ViewModel as ICareFone.ViewModel.IViewModel.IMergeDatabaseViewModel<ViewDataModels.TransferViewData>).StartMergeDatabase(); };
            }
        }

        protected Action<object> actRetryPushFiles
        {
            get
            {
                return (o) => { CurrentTransferView.CheckDeviceRunViewModel(() => { (ViewModel as ICareFone.ViewModel.IViewModel.IPushFileViewModel<ViewDataModels.TransferViewData>).PushFiles(); }, true); };
            }
        }

        protected Func<DialogModel> funcGetResultModel
        {
            get
            {
                return () =>
                {
                    // Reads _resultValue and _resultInfo when the error view invokes it, not when
                    // the delegate is taken, so it sees the latest result.
                    return GetResultViewModel(_resultValue, CurrentTransferView.CurrentDeviceID, CurrentTransferView.CurrentOperate, _resultInfo);
                };
            }
        }

        internal override void StartRun()
        {
            StartRunViewModelOnView(CurrentTransferView);
        }

        protected void ChangeProgress(int index, string deviceid, ViewsBase view, bool isShowNote = true)
        {
            // Device, step state and content change together on the UI thread, so callers on
            // worker threads can use this.
            DispatcherHelper.OnUIThread(() =>
            {
                OnChangedDeviceid(deviceid);
                SetCurrentWorkingProgress(index);
                CurrentTransferView.ChangeRunningViewContent(view, isShowNote);
            });

        }

        protected void OnChangedDeviceid(string deviceid)
        {
            CurrentTransferView.SetCurrentDeviceid(deviceid);
        }

        protected void SetProgressInfoResource(int index, string titleResource, List<string> tipsResource, string titleRightResource = "")
        {
            var item = ViewData.ProgressInfos[index];

            item.Title = AppViewHelper.GetAppResourceStr(titleResource);

            // An empty right title falls back to the title key. With no right title,
            // "Restore_successfully" would show the same text on both sides.
            if (titleRightResource == "")
            {
                titleRightResource = titleResource;
            }

            item.TitleRight = AppViewHelper.GetAppResourceStr(titleRightResource);

            // Tips are cleared first, so repeated calls such as a UI refresh do not add
            // duplicates.
            item.Tips.Clear();
            for (int i = 0; i < tipsResource.Count; i++)
            {
                string tipresource = tipsResource[i];
                item.Tips.Add(string.Format("{0}", AppViewHelper.GetAppResourceStr(tipresource)));
            }
            
        }

        protected void SetCurrentWorkingProgress(int index)
        {
            int progresscount = ViewData.ProgressInfos.Count;
            // Accepts 0 to Count inclusive. Anything else returns with nothing changed.
            if (index < 0 || index > progresscount)
            {
                return;
            }

            // An index equal to Count means past the last step: no step is set working and
            // CurrentStepIndex keeps its value. With four steps, index 4 only marks step 3
            // finished.
            if (index < progresscount)
            {
                CurrentStepIndex = index;
                ChangeProgressState(ViewData.ProgressInfos[index], ProgressState.Working);
            }

            // Only the step directly before is marked finished. With index 2, step 1 becomes
            // finished and step 0 keeps its state.
            if (index > 0)
            {
                ChangeProgressState(ViewData.ProgressInfos[index - 1], ProgressState.Finished);
            }

            CurrentTransferView.ChangRunningProgressInfo(index);
        }

        /// <summary>
        /// One animation instance per helper, reused by every step that shows it.
        /// </summary>
        AnimationView _animationView = new AnimationView();
        protected AnimationView GetAnimationView()
        {
            return _animationView;
        }

        protected void ShowPromtLogon(int index)
        {
            OnChangedDeviceid(null);
            SetCurrentWorkingProgress(index);
            // The view model is passed to the PromtLogon view through the restore interface cast.
            CurrentTransferView.ChangeSubView(new PromtLogon(ViewModel as ICareFone.ViewModel.IViewModel.IRestoreViewModel<ViewDataModels.TransferViewData>));
        }

        protected void ShowLINEPromtLogon(int index, ViewsBase view)
        {
            OnChangedDeviceid(null);
            SetCurrentWorkingProgress(index);
            CurrentTransferView.ChangeSubView(view);
        }

        internal void ShowTrustDialogBox(DeviceContext deviceContext)
        {
            if (deviceContext != null)
            {
                //Devices that need automatic pop-up
                Version lowerBool = new Version(16, 1);
                Version equalBool = new Version(15, 7, 1);
                // ProductVersion must parse as a version string, or the Version constructor
                // throws.
                Version dc = new Version(deviceContext.Property.ProductVersion);

                // Shows the prompt when the device is at 16.1 or later, or exactly 15.7.1. For
                // 16.2 the comparison gives -1 and it shows; for 15.7 neither test holds.
                if (lowerBool.CompareTo(dc) == 0 || lowerBool.CompareTo(dc) == -1 || equalBool.CompareTo(dc) == 0)
                {
                    Task.Run(() =>
                    {
                        DispatcherHelper.OnUIThread(() =>
                        {
                            string nameorty = AppViewHelper.GetColorText(deviceContext.NameWithType, "#06CFC8");
                            string appResourceStrs = string.Format(AppViewHelper.GetAppResourceStr("unlock_to_continue"), nameorty);
                            _cltiOSUnlockTipsView = new CltiOSUnlockTipsView(appResourceStrs);
                            WinDialog.ShowDialog(_cltiOSUnlockTipsView, 500d, "", false, ResizeMode.NoResize, null, null, true);
                            // Cleared once ShowDialog returns, so the field is set only while the
                            // prompt's call is pending.
                            _cltiOSUnlockTipsView = null;
                        });
                    });
                }
            }
            else
            {
                LogHelper.Error(string.Format("ShowTrustDialogBox deviceContext:{0}", deviceContext));
            }
        }
        internal void CloseTrustDialog()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                // Does nothing unless an unlock prompt call is still pending.
                if (_cltiOSUnlockTipsView != null)
                {
                    WinDialog.ColseCurrentDialog();
                }
            });
        }

        /// <summary>
        /// Asks the user to make the companion app the default SMS app on the phone named; the
        /// dialog stays until CloseSMSAuthDiag (or the user closes it, when isShowClose).
        /// </summary>
        internal void ShowSMSAuthDiag(string deviceName, bool isShowClose = false)
        {
            ShowAuthDiag(() => new CltShowSMSAuthTipsView(deviceName), isShowClose);
        }

        internal void CloseSMSAuthDiag()
        {
            CloseAuthDiag();
        }

        /// <summary>
        /// Asks the user to allow the companion app to read the data on the phone named.
        /// </summary>
        internal void ShowOthersAuthDiag(string deviceName, bool isShowClose = false)
        {
            ShowAuthDiag(() => new CltShowOthersAuthTipsView(deviceName), isShowClose);
        }

        internal void CloseOthersAuthDiag()
        {
            CloseAuthDiag();
        }

        /// <summary>
        /// Like the trust prompt, posted to the UI thread from a pool task, so the caller goes on.
        /// </summary>
        private void ShowAuthDiag(Func<ViewsBase> createView, bool isShowClose)
        {
            Task.Run(() =>
            {
                DispatcherHelper.OnUIThread(() =>
                {
                    // The view is built on the UI thread by the factory passed in, and the field
                    // holds it only while the dialog call is pending.
                    _authTipsView = createView();
                    CltWinDialog.ShowDialog(_authTipsView, 512, 300, "", isShowClose, ResizeMode.NoResize, null, true, Visibility.Collapsed);
                    _authTipsView = null;
                });
            });
        }

        /// <summary>
        /// The SMS and other permission tips share this one field, so either close method closes
        /// whichever tip is open.
        /// </summary>
        private void CloseAuthDiag()
        {
            DispatcherHelper.OnUIThread(() =>
            {
                if (_authTipsView != null)
                {
                    CltWinDialog.CloseCurrentDialog();
                }
            });
        }

        protected void SetCurrentErrorProgress(int index)
        {
            // Unlike SetCurrentWorkingProgress, there is no range check, so the index must name an
            // existing step. Earlier steps keep their states.
            CurrentStepIndex = index;

            ChangeProgressState(ViewData.ProgressInfos[index], ProgressState.Error);
        }

        protected void ChangeProgressState(ProgressInfo progress, ProgressState newstate)
        {
            progress.State = newstate;
        }

        internal override void ShowSuccessView()
        {
            // Resets the app-wide transfer type to None before showing the transfer success view.
            SocialAppsHelper.CurrentTransferType = TransferType.None;
            MainWindow.ChangeView(new TransferSuccessView(ViewData),true);
        }


    }
}
