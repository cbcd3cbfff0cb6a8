/*
 * Checks that StartupViewModel reports phones added to or removed from the shared device service
 * only while it is listening, and that it keeps ViewData.Items in step with them.
 */
using System.Collections.Generic;
using ICareFone.ViewModel.ViewModels;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service;
using Xunit;

namespace Tests.App
{
    [Collection("ViewModelRuns")]
    public class StartupViewModelTests
    {
        [Fact]
        public void ListensToPhones_UntilStopped()
        {
            var vm = new StartupViewModel();
            vm.SimplestToolInitializer();
            // The view model listens to this same shared service, so devices added here reach its
            // events.
            var service = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
            var connected = new List<string>();
            var left = new List<string>();
            vm.ActionDeviceStateChanged += d => connected.Add(d.DeviceID);
            vm.ActionDeviceDisconnected += d => left.Add(d.DeviceID);

            service.AddDevice(new DeviceContext { DeviceID = "startup-1" });
            // startup-1 is added before StartListenIOSConnect and raises no event.
            Assert.Empty(connected);

            vm.StartListenIOSConnect(true);
            service.AddDevice(new DeviceContext { DeviceID = "startup-2", NameWithType = "iPhone" });
            Assert.Equal(new[] { "startup-2" }, connected);
            Assert.Contains(vm.ViewData.Items, d => d.DeviceID == "startup-2");

            service.RemoveDevice("startup-2");
            Assert.Equal(new[] { "startup-2" }, left);
            Assert.DoesNotContain(vm.ViewData.Items, d => d.DeviceID == "startup-2");

            // After StopListen, adding startup-3 leaves only one connected id in the list.
            vm.StopListen();
            service.AddDevice(new DeviceContext { DeviceID = "startup-3" });
            Assert.Single(connected);
            // The service is shared, so the two devices still in it are removed.
            service.RemoveDevice("startup-1");
            service.RemoveDevice("startup-3");
        }
    }
}
