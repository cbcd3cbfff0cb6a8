/*
 * Drives a firmware repair session end to end, from the firmware check through the download to
 * flashing, over an in-memory device service and a firmware server. The constructor builds a small
 * zip package on disk and publishes a release for it. It also installs an IoC resolver so that
 * view models created with no arguments find the shared ApplicationContext. Each test then drives
 * the session straight, or through its view models in the order the screens would, and polls with
 * WaitFor for background work to finish. Dispose tears the session down and deletes the temp
 * folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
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
        /// <summary>
        /// Unique per test instance, so packages and extracted folders from one test never meet
        /// another's.
        /// </summary>
        private readonly string _Dir = Path.Combine(Path.GetTempPath(), "sr-" + Guid.NewGuid().ToString("N"));
        private readonly DeviceService _Devices = new DeviceService();
        /// <summary>
        /// The device starts on 14.0, so a change of FirmwareInfo.ProductVersion to 15.0 proves a
        /// flash happened.
        /// </summary>
        private readonly DeviceContext _Device = new DeviceContext("dev1", "iPhone (iPhone 8)", "iPhone10,1", DeviceMode.Normal_Mode, "14.0");
        private readonly FirmwareServer _Server = new FirmwareServer();
        private readonly ApplicationContext _Context;
        private readonly string _Package;

        /// <summary>
        /// Construction order matters: the package must exist before its SHA-1 is published, and
        /// the resolver must be set before any view model is created.
        /// </summary>
        public SystemRepairTests()
        {
            Directory.CreateDirectory(_Dir);
            // The name follows the model_version.ipsw pattern, and the extraction folder checked
            // in the first test is derived from it.
            _Package = Path.Combine(_Dir, "iPhone10,1_15.0.ipsw");
            // The archive holds two entries, each containing its own name as text, so the
            // extracted files can be found by path.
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
            // The release's Sha1 is the uppercase hex SHA-1 of the bytes just written, so it
            // matches the package on disk exactly.
            _Server.Publish("iPhone10,1", new FirmwareRelease { ProductVersion = "15.0", Url = "http://127.0.0.1:1/iPhone10,1_15.0.ipsw", Sha1 = Convert.ToHexString(SHA1.HashData(File.ReadAllBytes(_Package))) });
            _Devices.AddDevice(_Device);
            _Context = new ApplicationContext("System Repair", _Devices, _Server);
            var language = new LanguageService("en");
            // Caliburn.Micro's static resolver is replaced outright, so only these two service
            // types resolve and every other type gives null.
            Caliburn.Micro.IoC.GetInstance = (type, key) => type == typeof(ApplicationContext) ? _Context : type == typeof(ILanguageService) ? language : null;
        }

        public void Dispose()
        {
            // The session is torn down before the folder is deleted, so background work does not
            // keep using files that are gone.
            _Context.DisposeSystemRepair();
            Directory.Delete(_Dir, true);
        }

        /// <summary>
        /// Polls up to 200 times, 50 ms apart, which is about 10 seconds, then asserts once more so
        /// a timeout fails the test instead of passing silently.
        /// </summary>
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
            // The folder is the test folder, so extraction lands beside the package and the first
            // test can look for the extracted kernel there.
            session.FirmwareFolder = _Dir;
            session.FirmwarePackage = _Package;
            session.IsDownload = true;
        }

        [Fact]
        public void StandardRepair_ChecksFirmwareThenFlashesTheDevice()
        {
            // The check view model runs its query in the background on Activate; the test waits
            // until State leaves Querying before reading the result.
            var check = new CheckFirmwareViewModel();
            check.Activate();
            WaitFor(() => check.State != FirmwareInfoState.Querying);
            Assert.Equal(FirmwareInfoState.Normal, check.State);
            Assert.Equal("15.0", check.Version);
            // With a download folder set the download command becomes runnable; the test only
            // checks this and does not download, because the package already exists.
            check.DownloadFolder = _Dir;
            Assert.True(check.DownloadCommand.CanExecute(null));
            // Deactivating with close = true ends the check screen before the repair screen
            // starts, as the screen flow would.
            check.Deactivate(true);

            UsePackage();
            var repairing = new RepairingViewModel();
            repairing.Activate();
            // Progress reaching 100 marks the whole repair as done; only then are the version and
            // the extracted files checked.
            WaitFor(() => repairing.RepairProgress == 100);
            Assert.Equal("15.0", _Device.FirmwareInfo.ProductVersion);
            // The package is extracted into a folder named after it without the .ipsw extension,
            // keeping the archive's inner paths.
            Assert.True(File.Exists(Path.Combine(_Dir, "iPhone10,1_15.0", "Firmware", "kernel.bin")));
        }

        [Fact]
        public void Repair_DeviceGoneAfterExtraction_IsFlashedWhenItReturns()
        {
            // The firmware check runs straight on the session here, with no view model, so that
            // the session knows the release before repairing.
            _Context.GetSystemRepair().CheckFirmwareInfo();
            UsePackage();
            // Removing the device before the repair screen starts makes the session wait for it to
            // come back.
            _Devices.RemoveDevice("dev1");
            var repairing = new RepairingViewModel();
            repairing.Activate();
            WaitFor(() => _Context.GetSystemRepair().IsWaitingForConnect);
            // While the session waits the device is untouched and still reports 14.0.
            Assert.Equal("14.0", _Device.FirmwareInfo.ProductVersion);

            _Devices.AddDevice(_Device);
            // After the device returns the screen is closed and opened again; the second Activate
            // picks up the waiting session and completes the flash.
            repairing.Deactivate(true);
            repairing.Activate();
            WaitFor(() => repairing.RepairProgress == 100);
            Assert.Equal("15.0", _Device.FirmwareInfo.ProductVersion);
        }

        /// <summary>
        /// The download screen is joined to the session as its download callback, as its OnActivate does
        /// once the view has loaded (the wait for the view, the ping and the screen changes need WPF).
        /// </summary>
        [Fact]
        public void Download_BrokenMidway_RetryResumesTheRestAndThePackageCanBePicked()
        {
            // The local listener serves these exact bytes, and the final file is compared to them
            // byte for byte.
            byte[] package = File.ReadAllBytes(_Package);
            // Integer division: a 301-byte package gives half = 150, so the first response sends
            // bytes 0 to 149 and the retry sends 150 to 300.
            int half = package.Length / 2;
            // Port 0 lets the OS pick a free loopback port; it is read back from LocalEndpoint
            // when the release URL is published.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string range = null;
            // The server accepts exactly two connections in turn, first a broken full download and
            // then the resumed rest.
            var serving = Task.Run(() =>
            {
                foreach (bool resume in new[] { false, true })
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream);
                        // Reads request header lines until the blank line that ends them, or until
                        // the stream ends and ReadLine gives null.
                        for (string line; !string.IsNullOrEmpty(line = reader.ReadLine());)
                        {
                            // Keeps the last Range header seen, so after both requests it holds
                            // the retry's header.
                            range = line.StartsWith("Range:") ? line : range;
                        }
                        // The first reply promises the full Content-Length but only half the body
                        // follows before the connection closes, so the client sees the transfer
                        // break.
                        stream.Write(Encoding.ASCII.GetBytes(resume
                            ? $"HTTP/1.1 206 Partial Content\r\nContent-Length: {package.Length - half}\r\nContent-Range: bytes {half}-{package.Length - 1}/{package.Length}\r\n\r\n"
                            : $"HTTP/1.1 200 OK\r\nContent-Length: {package.Length}\r\n\r\n"));
                        // The retry answers 206 with the remaining length - half bytes, matching
                        // its Content-Range of half to length - 1.
                        stream.Write(package, resume ? half : 0, resume ? package.Length - half : half);
                    }
                }
            });
            // Publishing again for the same model points the release at the local listener for
            // this test.
            _Server.Publish("iPhone10,1", new FirmwareRelease { ProductVersion = "15.0", Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/iPhone10,1_15.0.ipsw" });
            var session = _Context.GetSystemRepair();
            session.CheckFirmwareInfo();
            session.FirmwareFolder = Path.Combine(_Dir, "download");
            // The package path is the download folder plus the file name taken from the release
            // URL.
            session.FirmwarePackage = Path.Combine(session.FirmwareFolder, Path.GetFileName(session.FirmwareURL));
            var downloading = new DownloadingFirmwareViewModel();
            // The download screen is attached as the session's callback, so its ProgressValue
            // tracks the session's download.
            session.SetDownloadFirmwareCallback(downloading);
            // The web log is static and keeps earlier tests' reports, so finished downloads are
            // counted as a rise from a baseline, not as an absolute number.
            Func<int> ended = () => WebLogService.GetInstance().GetReports().Count(r => r.Contains(GA.Action.FirmwareDonwloadDone));
            int before = ended();

            session.StartDownload();
            // The broken first attempt also logs a download-done report; waiting for one more than
            // the baseline waits for that attempt to end.
            WaitFor(() => ended() == before + 1);
            // Progress stops at the fraction received: with 301 bytes it is 150/301.
            Assert.Equal((double)half / package.Length, downloading.ProgressValue);
            // After the break no file sits at the final package path.
            Assert.False(File.Exists(session.FirmwarePackage));

            // The second StartDownload resumes: the assertion below shows it asked for bytes from
            // half onward instead of starting over.
            session.StartDownload();
            WaitFor(() => ended() == before + 2);
            // The server task is awaited before the listener stops, so both connections have been
            // served when range is read.
            serving.Wait();
            listener.Stop();
            Assert.Equal("Range: bytes=" + half + "-", range);
            Assert.Equal(1d, downloading.ProgressValue);
            // The resumed file must equal the original package exactly, proving the two halves
            // were joined in order.
            Assert.Equal(package, File.ReadAllBytes(session.FirmwarePackage));

            var manual = new ManualSelectFirmwareViewModel();
            manual.Activate();
            // A path with .tmp appended is refused by the repair command, while the finished
            // package is accepted.
            manual.FirmwarePackage = session.FirmwarePackage + ".tmp";
            Assert.False(manual.RepairCommand.CanExecute(null));
            manual.FirmwarePackage = session.FirmwarePackage;
            Assert.True(manual.RepairCommand.CanExecute(null));
            manual.Deactivate(true);
        }

        [Fact]
        public void PurchaseAndSupportLinks_CarryTheLanguagePid()
        {
            // The link read for each language carries that language's pid as a query parameter.
            Assert.Equal("https://www.product-home.example/buy.html?pid=1183", WebHelp.ReadLink("ja", "link_purchase"));
            Assert.Equal("https://www.product-home.example/support.html?pid=1101", WebHelp.ReadLink("en", "link_support"));
            // An unknown link key gives null rather than a default link.
            Assert.Null(WebHelp.ReadLink("ja", "link_unknown"));
        }
    }
}
