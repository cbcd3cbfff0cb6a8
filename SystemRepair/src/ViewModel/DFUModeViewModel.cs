/*
 * Backs the DFU-mode guide page. While active it is the ISystemRepair connection callback, and a
 * device connect moves the frame on: to the repairing page if ISystemRepair is waiting for a
 * connection, otherwise back to the start page. The Linker command switches the guide to the
 * recovery-mode page.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using System.ComponentModel.Composition;
using TS.Framework.Core;
using TS.Framework.Util;
using TS.UI;
using TS.UI.Presentations;
using TS.UI.Dialogs;
using TS.UI.Controls;
using TS.Service;
using TS.Service.Device;

namespace SystemRepair.ViewModel
{
    [Export(typeof(DFUModeViewModel))]
    public class DFUModeViewModel : Screen, IConnentionChangedProcessor
    {
        private ApplicationContext _AppContext;
        private ISystemRepair _SystemRepair;
        private ModernFrame _Frame;

        public DFUModeViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
        }

        /// <summary>
        /// Stores the hosting frame that every navigation here targets; it stays null if no
        /// ModernFrame is an ancestor.
        /// </summary>
        protected override void OnViewLoaded(Object view)
        {
            _Frame = VisualTreeHelperEx.GetParentObject<ModernFrame>(view as DependencyObject);
            //
            base.OnViewLoaded(view);
        }       
        protected override void OnActivate()
        {
            WebLogService.GetInstance().GAReport(GA.Category.Repair, GA.Action.DFUGuideShow, "DFU");
            _SystemRepair = _AppContext.GetSystemRepair();
            _SystemRepair.SetConnectionChangedCallback(this);
            //
            base.OnActivate();
        }
        /// <summary>
        /// Clears the connection callback registered in OnActivate so connect events no longer
        /// navigate away from this page.
        /// </summary>
        protected override void OnDeactivate(Boolean close)
        {
            _SystemRepair.SetConnectionChangedCallback(null);
            //
            base.OnDeactivate(close);
        }

        /// <summary>
        /// Navigation is queued on the application dispatcher at Background priority, and
        /// IsWaitingForConnect is read when the queued action runs, not when the event arrives.
        /// </summary>
        public void OnConnected()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() =>
            {
                if (_SystemRepair.IsWaitingForConnect)
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RepairingView.xaml", _Frame);
                }
                else
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/NormalStartView.xaml", _Frame);
                }
            }));
        }
        public void OnDisconnected()
        {
        }

        #region Commands
        public RelayCommand LinkerCommand
        {
            get
            {
                return new RelayCommand(delegate(Object p)
                {
                    NavigationCommands.GoToPage.Execute("/SystemRepair;component/Views/RecoveryModeView.xaml", _Frame);
                }, null);
            }
        }
        #endregion

    }
}
