/*
 * Drives the waiting screen shown before a device connects. On load it starts broadcasting on a
 * worker thread and shows the broadcast name. A Bonjour start failure is shown as a dialog through
 * Module on the UI thread. It also keeps LanguageFlag in step with the language service.
 */
using AirplayLibWrapper;
using iCareFone.Airplay.Services;
using System;
using System.Threading.Tasks;
using System.Windows;
using TS.MvvmLight;
using TS.MvvmLight.Command;
using TS.MvvmLight.Ioc;
using TS.Common.Helper;
using TS.MvvmLight.Threading;
using TS.Service;
using GA;

namespace iCareFone.Airplay.ViewModels
{
    public class PrepareViewModel : ViewModelBase
    {
        private AirplayDeviceConnectService airplayDeviceConnectService;
        private ILanguageService _LanService;

        private string broadcastName;
        public string BroadcastName
        {
            get
            {
                return this.broadcastName;
            }
            set
            {
                this.broadcastName = value;
                RaisePropertyChanged("BroadcastName");
            }
        }

        private string _languageFlag;
        public string LanguageFlag
        {
            get { return this._languageFlag;}
            set
            {
                this._languageFlag = value;
                this.RaisePropertyChanged("LanguageFlag");
            }
        }

        /// <summary>
        /// Only the ON broadcast state is logged; other states are ignored.
        /// </summary>
        public void TsDeviceConnectManagerWrapper_BoardcastChangedEvent(object sender, BoardcastEventArgs e)
        {
            if (e.BoardcastType == BoardcastType.BRDCAST_TYPE_ON)
            {
                Module.WriteLogger($"Broadcast state {e.BoardcastType}");
            }
        }

        public PrepareViewModel()
        {
            this.airplayDeviceConnectService = SimpleIoc.Default.GetInstance<AirplayDeviceConnectService>();
            this.airplayDeviceConnectService.BonjourFailedEvent += AirplayDeviceConnectService_BonjourFailedEvent;
            this._LanService = IoC.Get<ILanguageService>();
            // When no language service is registered, LanguageFlag stays null and no change
            // handler is added.
            if(this._LanService != null)
            {
                this.LanguageFlag = this._LanService.GetCurrentLanguageFlag();
                this._LanService.LanguageChangedEvent += LanguageChanged_EventHandler;
            }
        }

        private  void AirplayDeviceConnectService_BonjourFailedEvent(object sender, EventArgs e)
        {
            // The failure is raised from StartConnection, which runs on the Task.Run worker thread
            // started in LoadedCommand, so the dialog is moved to the UI thread.
            DispatcherHelper.AsyncRunOnUI(() =>
            {
                Module.ShowBenjourSerNotRunningDialog();
            });
        }

        public RelayCommand<FrameworkElement> LoadedCommand
        {
            get
            {
                return new RelayCommand<FrameworkElement>((control) =>
                {
                    // StartBroadcast runs on a worker thread because it calls the native start.
                    Task.Run(() =>
                    {
                        this.airplayDeviceConnectService.StartBroadcast(TsDeviceConnectManagerWrapper_BoardcastChangedEvent);
                    });
                    // The name is read right away; it was chosen by
                    // AirplayWindowViewModel.ViewLoadCommand, not by StartBroadcast.
                    this.BroadcastName = this.airplayDeviceConnectService.BroadcastName;
                });
            }
        }

        private void LanguageChanged_EventHandler(object sender, EventArgs e)
        {
            this.LanguageFlag = this._LanService?.GetCurrentLanguageFlag();
        }
    }
}
