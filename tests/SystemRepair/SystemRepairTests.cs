using System;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Threading;
using SystemRepair.ViewModel;
using SystemRepair.WebSites;
using TS.Service;
using TS.Foundation.Data.Device;
using TS.Service.Device;
using Xunit;

namespace Tests.SystemRepair
{
    public class SystemRepairTests : IDisposable
    {
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "sr-" + Guid.NewGuid().ToString("N"));
        private readonly DeviceService _Devices = new DeviceService();
        private readonly DeviceContext _Device = new DeviceContext("dev1", "iPhone (iPhone 8)", "iPhone10,1", DeviceMode.Normal_Mode, "14.0");
        private readonly ApplicationContext _Context;
        private readonly string _Package;

        public SystemRepairTests()
        {
            Directory.CreateDirectory(_Dir);
            _Package = Path.Combine(_Dir, "iPhone10,1_15.0.ipsw");
            using (var zip = ZipFile.Open(_Package, ZipArchiveMode.Create))
            {
                foreach (var name in new[] { "BuildManifest.plist", "Firmware/kernel.bin" })
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write(name);
                    }
                }
            }
            var server = new FirmwareServer();
            server.Publish("iPhone10,1", new FirmwareRelease { ProductVersion = "15.0", Url = "http://127.0.0.1:1/iPhone10,1_15.0.ipsw", Sha1 = Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(_Package))) });
            _Devices.AddDevice(_Device);
            _Context = new ApplicationContext("System Repair", _Devices, server);
            var language = new LanguageService("en");
            Caliburn.Micro.IoC.GetInstance = (type, key) => type == typeof(ApplicationContext) ? _Context : type == typeof(ILanguageService) ? language : null;
        }

        public void Dispose()
        {
            _Context.DisposeSystemRepair();
            Directory.Delete(_Dir, true);
        }

        private static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The package the download step or the manual selection leaves in the session.
        /// </summary>
        private void UsePackage()
        {
            var session = _Context.GetSystemRepair();
            session.FirmwareFolder = _Dir;
            session.FirmwarePackage = _Package;
            session.IsDownload = true;
        }

        [Fact]
        public void StandardRepair_ChecksFirmwareThenFlashesTheDevice()
        {
            var check = new CheckFirmwareViewModel();
            check.Activate();
            WaitFor(() => check.State != FirmwareInfoState.Querying);
            Assert.Equal(FirmwareInfoState.Normal, check.State);
            Assert.Equal("15.0", check.Version);
            check.DownloadFolder = _Dir;
            Assert.True(check.DownloadCommand.CanExecute(null));
            check.Deactivate(true);

            UsePackage();
            var repairing = new RepairingViewModel();
            repairing.Activate();
            WaitFor(() => repairing.RepairProgress == 100);
            Assert.Equal("15.0", _Device.FirmwareInfo.ProductVersion);
            Assert.True(File.Exists(Path.Combine(_Dir, "iPhone10,1_15.0", "Firmware", "kernel.bin")));
        }

        [Fact]
        public void Repair_DeviceGoneAfterExtraction_IsFlashedWhenItReturns()
        {
            _Context.GetSystemRepair().CheckFirmwareInfo();
            UsePackage();
            _Devices.RemoveDevice("dev1");
            var repairing = new RepairingViewModel();
            repairing.Activate();
            WaitFor(() => _Context.GetSystemRepair().IsWaitingForConnect);
            Assert.Equal("14.0", _Device.FirmwareInfo.ProductVersion);

            _Devices.AddDevice(_Device);
            repairing.Deactivate(true);
            repairing.Activate();
            WaitFor(() => repairing.RepairProgress == 100);
            Assert.Equal("15.0", _Device.FirmwareInfo.ProductVersion);
        }

        [Fact]
        public void PurchaseAndSupportLinks_CarryTheLanguagePid()
        {
            Assert.Equal("https://www.product-home.example/buy.html?pid=1183", WebHelp.ReadLink("ja", "link_purchase"));
            Assert.Equal("https://www.product-home.example/support.html?pid=1101", WebHelp.ReadLink("en", "link_support"));
            Assert.Null(WebHelp.ReadLink("ja", "link_unknown"));
        }
    }
}
