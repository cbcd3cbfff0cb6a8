/*
 * Window-level view model built around the shared connection service. Its constructor subscribes
 * to connect and disconnect events and calls InitConnection, so the native side and the timers are
 * set up when this view model is created. Connect navigates to the mirroring view and disconnect
 * navigates back. ViewLoadCommand picks the broadcast name and WindowClosedCommand disposes the
 * service.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using iCareFone.Airplay.Services;
using iCareFone.Airplay.Helpers;
using TS.MvvmLight;
using TS.MvvmLight.Command;
using TS.MvvmLight.Ioc;

namespace iCareFone.Airplay.ViewModels
{
    public class AirplayWindowViewModel:ViewModelBase
    {
        private AirplayDeviceConnectService airplayDeviceConnectService;
        public AirplayWindowViewModel()
        {
            this.airplayDeviceConnectService = SimpleIoc.Default.GetInstance<AirplayDeviceConnectService>();
            this.airplayDeviceConnectService.IsBroadcastSucceed = false;
            this.airplayDeviceConnectService.RaopDeviceDisconnectEvent += AirplayDeviceConnectService_RaopDeviceDisconnectEvent;
            this.airplayDeviceConnectService.RaopDeviceConnectEvent += AirplayDeviceConnectService_RaopDeviceConnectEvent;
            this.airplayDeviceConnectService.InitConnection();
        }

        /// <summary>
        /// Navigation is blocked only when CheckAirplayAvailable is set and returns false. A null
        /// delegate makes the comparison null == false, which is false, so navigation goes ahead.
        /// </summary>
        private  void AirplayDeviceConnectService_RaopDeviceConnectEvent(object sender, Modes.RaopDeviceConnectEventArgs e)
        {
            if (Module.CheckAirplayAvailable?.Invoke() == false)
            {
                return;
            }

            NavigationHelper.Navigate(NavigationHelper.AirplayView);
        }

        private  void AirplayDeviceConnectService_RaopDeviceDisconnectEvent(object sender, Modes.RaopDeviceConnectEventArgs e)
        {
            // StopConnection fills these IPs from the connection being dropped, so only a real
            // disconnect navigates back.
            if (e != null && e.LocalIP != null && e.RemoteIP != null)
            {
                Module.WriteLogger($"Device {e.RemoteIP} disconnected");
                NavigationHelper.Back();
            }

        }

        public RelayCommand<Frame> ViewLoadCommand
        {
            get
            {
                return new RelayCommand<Frame>((p) =>
                {
                    // The frame is stored so NavigationHelper can navigate inside it.
                    NavigationHelper.Frame = p;
                    Random r = new Random();

                    // Module.AppName must be set before this runs. A name containing this
                    // substring gets a fixed prefix; any other name is used as is. r.Next(1, 100)
                    // adds a number from 1 to 99, giving for example "App-42".
                    if (Module.AppName.ToLower().Contains("galtanix"))
                    {
                        airplayDeviceConnectService.BroadcastName = $"GaltaNix-{r.Next(1, 100)}";
                    }
                    else
                    {
                        airplayDeviceConnectService.BroadcastName = $"{Module.AppName}-{r.Next(1, 100)}";
                    }

                    Module.WriteLogger($"Start broadcast {airplayDeviceConnectService.BroadcastName}");
                });
            }
        }

        public RelayCommand<Window> WindowCloseCommand
        {
            get
            {
                // Only logs, reports the close and closes the window; the service is disposed
                // later by WindowClosedCommand.
                return new RelayCommand<Window>((w) =>
                {

                    Module.WriteLogger("User close airplay window.");
                    TS.Service.WebLogService.GetInstance().GAReport(
                        GA.Category.System,
                        GA.Action.AirPlay_InCareFone,
                        "",
                        true);
                    w.Close();

                });
            }
        }
        public RelayCommand WindowClosedCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    Module.WriteLogger("Airplay window closed, and dispose connection.");
                    // Dispose sets the state to UserCanceled, so the stop is complete: device
                    // connection, broadcast and both timers.
                    this.airplayDeviceConnectService.Dispose();
                });
            }
        }
    }
}
