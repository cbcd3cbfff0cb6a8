// Stand-in for the maker's TS.Service.ISystemRepair (not published): one repair session for one
// device: firmware query, download, check, extraction and flash, each reporting to its callback.
using System.Windows;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Service.UpdateManager;

namespace TS.Service
{
    public interface ISystemRepair
    {
        Window Owner { get; set; }
        string DeviceID { get; }
        IDeviceContext RepairDevice { get; }
        string FirmwareURL { get; }
        string FirmwareVersion { get; }
        string FirmwareFolder { get; set; }
        string FirmwarePackage { get; set; }
        bool IsAdvanced { get; set; }
        bool IsDownload { get; set; }
        bool IsWaitingForConnect { get; set; }

        void SetCheckFirmwareCallback(IFirmwareChecker checker);
        void SetConnectionChangedCallback(IConnentionChangedProcessor processor);
        void SetDownloadFirmwareCallback(IFirmwareDownloader downloader);
        void SetRepairCallback(IRepairSystemProcessor processor);

        int CheckFirmwareInfo();
        int StartDownload();
        void StopDownload();
        int CheckFirmwareHash();
        int ExtractFirmware();
        int StartRepair();
        void StopRepair();
    }
}
