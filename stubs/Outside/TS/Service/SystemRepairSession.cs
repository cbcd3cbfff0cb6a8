// Stand-in for the maker's device repair processor (not published): a session for the active
// device. It asks the firmware server, downloads the package over HTTP, checks its SHA-1, extracts
// it (an .ipsw is a zip) and "flashes" the device stand-in by moving it to normal mode with the
// release's version. Calls return NO_ERROR when the work started; results reach the callbacks.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service.Device;
using TS.Service.UpdateManager;

namespace TS.Service
{
    public class SystemRepairSession : ISystemRepair, IDisposable
    {
        private const int Failed = (int)Error.ERROR_UNKNOWN;
        private readonly IDeviceService _Devices;
        private readonly FirmwareServer _Server;
        private FirmwareRelease _Release;
        private string _ExtractFolder;
        private CancellationTokenSource _Cancel = new CancellationTokenSource();
        private IFirmwareChecker _Checker;
        private IConnentionChangedProcessor _ConnectionProcessor;
        private IFirmwareDownloader _Downloader;
        private IRepairSystemProcessor _RepairProcessor;

        public SystemRepairSession(IDeviceService devices, FirmwareServer server)
        {
            _Devices = devices;
            _Server = server;
            RepairDevice = devices.ActiveDevice;
            DeviceID = devices.GetDeviceID(RepairDevice);
            var events = devices as DeviceService;
            if (events != null)
            {
                events.ConnectionChanged += OnConnectionChanged;
            }
        }

        public Window Owner { get; set; }
        public string DeviceID { get; private set; }
        public IDeviceContext RepairDevice { get; private set; }
        public string FirmwareURL { get { return _Release == null ? null : _Release.Url; } }
        public string FirmwareVersion { get { return _Release == null ? null : _Release.ProductVersion; } }
        public string FirmwareFolder { get; set; }
        public string FirmwarePackage { get; set; }
        public bool IsAdvanced { get; set; }
        public bool IsDownload { get; set; }
        public bool IsWaitingForConnect { get; set; }

        public void SetCheckFirmwareCallback(IFirmwareChecker checker) { _Checker = checker; }
        public void SetConnectionChangedCallback(IConnentionChangedProcessor processor) { _ConnectionProcessor = processor; }
        public void SetDownloadFirmwareCallback(IFirmwareDownloader downloader) { _Downloader = downloader; }
        public void SetRepairCallback(IRepairSystemProcessor processor) { _RepairProcessor = processor; }

        public int CheckFirmwareInfo()
        {
            var checker = _Checker;
            checker?.OnStart();
            _Release = _Server.Find(_Devices.GetDeviceType(RepairDevice));
            if (_Release == null)
            {
                return Failed;
            }
            checker?.OnFirmwareInfo(_Release.BuildVersion, _Release.ProductVersion, _Release.Url, _Release.Sha1);
            checker?.OnCompleted((int)Error.NO_ERROR);
            return (int)Error.NO_ERROR;
        }

        public int StartDownload()
        {
            var downloader = _Downloader;
            var token = _Cancel.Token;
            Task.Run(async () =>
            {
                int result = (int)Error.NO_ERROR;
                string tmpFile = FirmwarePackage + ".tmp";
                try
                {
                    Directory.CreateDirectory(FirmwareFolder);
                    long done = File.Exists(tmpFile) ? new FileInfo(tmpFile).Length : 0;
                    using (var client = new HttpClient())
                    using (var request = new HttpRequestMessage(HttpMethod.Get, FirmwareURL))
                    {
                        request.Headers.Range = new System.Net.Http.Headers.RangeHeaderValue(done, null);
                        using (var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token))
                        {
                            response.EnsureSuccessStatusCode();
                            // A server that ignores the range sends the whole file again.
                            bool resumed = response.StatusCode == System.Net.HttpStatusCode.PartialContent;
                            done = resumed ? done : 0;
                            long total = done + (response.Content.Headers.ContentLength ?? 0);
                            downloader?.OnStart();
                            using (var source = await response.Content.ReadAsStreamAsync(token))
                            using (var target = new FileStream(tmpFile, resumed ? FileMode.Append : FileMode.Create))
                            {
                                var buffer = new byte[81920];
                                int read;
                                while ((read = await source.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                                {
                                    target.Write(buffer, 0, read);
                                    done += read;
                                    downloader?.OnDownloading(done, total);
                                }
                            }
                        }
                    }
                    File.Move(tmpFile, FirmwarePackage, true);
                }
                catch (UnauthorizedAccessException)
                {
                    result = (int)Error.ERROR_REPAIR_FOR_DOWNLOAD_FIRMWARE_ACCESS_DENIED;
                }
                catch (Exception)
                {
                    result = Failed;
                }
                downloader?.OnCompleted(result);
            });
            return (int)Error.NO_ERROR;
        }

        public void StopDownload()
        {
            Restart();
        }

        /// <summary>
        /// Compares the package's SHA-1 with the release the server gave for the device.
        /// </summary>
        public int CheckFirmwareHash()
        {
            var processor = _RepairProcessor;
            processor?.OnCheckStarted();
            bool match = false;
            try
            {
                using (var stream = File.OpenRead(FirmwarePackage))
                using (var sha1 = SHA1.Create())
                {
                    var hash = Convert.ToHexString(sha1.ComputeHash(stream));
                    match = _Release != null && string.Equals(hash, _Release.Sha1, StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception)
            {
            }
            processor?.OnCheckProgress(1, 1);
            processor?.OnCheckCompleted(match);
            return match ? (int)Error.NO_ERROR : Failed;
        }

        public int ExtractFirmware()
        {
            var processor = _RepairProcessor;
            processor?.OnExtractStarted();
            _ExtractFolder = Path.Combine(FirmwareFolder, Path.GetFileNameWithoutExtension(FirmwarePackage));
            try
            {
                using (var zip = ZipFile.OpenRead(FirmwarePackage))
                {
                    for (int i = 0; i < zip.Entries.Count; i++)
                    {
                        var target = Path.GetFullPath(Path.Combine(_ExtractFolder, zip.Entries[i].FullName));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        if (zip.Entries[i].Name.Length > 0)
                        {
                            zip.Entries[i].ExtractToFile(target, true);
                        }
                        processor?.OnExtractProgress(i + 1, zip.Entries.Count);
                    }
                }
            }
            catch (Exception)
            {
                _ExtractFolder = null;
            }
            processor?.OnExtractCompleted(_ExtractFolder != null);
            return _ExtractFolder != null ? (int)Error.NO_ERROR : Failed;
        }

        /// <summary>
        /// Writes the extracted files to the device one by one; the device must stay connected.
        /// </summary>
        public int StartRepair()
        {
            if (_ExtractFolder == null || !_Devices.IsDeviceConnected(DeviceID))
            {
                return Failed;
            }
            var processor = _RepairProcessor;
            var token = _Cancel.Token;
            Task.Run(() =>
            {
                processor?.OnRepairStarted();
                var files = Directory.GetFiles(_ExtractFolder, "*", SearchOption.AllDirectories);
                for (int i = 0; i < files.Length; i++)
                {
                    if (token.IsCancellationRequested || !_Devices.IsDeviceConnected(DeviceID))
                    {
                        processor?.OnRepairCompleted(Failed);
                        return;
                    }
                    processor?.OnRepairProgress(0, i + 1, files.Length, Path.GetFileName(files[i]));
                }
                var device = RepairDevice as DeviceContext;
                if (device != null)
                {
                    device.Mode = DeviceMode.Normal_Mode;
                }
                RepairDevice.FirmwareInfo.ProductVersion = FirmwareVersion;
                processor?.OnRepairCompleted((int)Error.NO_ERROR);
            });
            return (int)Error.NO_ERROR;
        }

        public void StopRepair()
        {
            Restart();
        }

        public void Dispose()
        {
            var events = _Devices as DeviceService;
            if (events != null)
            {
                events.ConnectionChanged -= OnConnectionChanged;
            }
            _Cancel.Cancel();
        }

        private void Restart()
        {
            var old = Interlocked.Exchange(ref _Cancel, new CancellationTokenSource());
            old.Cancel();
        }

        private void OnConnectionChanged(string id, bool connected)
        {
            var processor = _ConnectionProcessor;
            if (processor == null || id != DeviceID)
            {
                return;
            }
            if (connected)
            {
                processor.OnConnected();
            }
            else
            {
                processor.OnDisconnected();
            }
        }
    }
}
