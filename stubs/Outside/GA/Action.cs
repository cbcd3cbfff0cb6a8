// Stand-in for the maker's analytics action names GA.Action (not published): each name is its
// own value.
namespace GA
{
    public static class Action
    {
        public const string AirPlay_InCareFone = "AirPlay_InCareFone";
        public const string BrowseFolder = "BrowseFolder";
        public const string CopyFirmwareURL = "CopyFirmwareURL";
        public const string DFUGuideShow = "DFUGuideShow";
        public const string DownloadFirmware = "DownloadFirmware";
        public const string DRContact2019 = "DRContact2019";
        public const string FirmwareDonwloadDone = "FirmwareDonwloadDone";
        public const string iTunes_start = "iTunes_start";
        public const string OpenModeSuccess = "OpenModeSuccess";
        public const string SelectPackage = "SelectPackage";
        public const string ServiceFail = "ServiceFail";
        public const string ServiceSuccess = "ServiceSuccess";
        public const string SR_Complete = "SR_Complete";
        public const string SR_Download = "SR_Download";
        public const string SR_Failure = "SR_Failure";
        public const string SR_People = "SR_People";
        public const string SYSREPAIR_DOWNLOAD_COMPLETE_CLICK_BUTTON = "SYSREPAIR_DOWNLOAD_COMPLETE_CLICK_BUTTON";
        public const string SYSREPAIR_DOWNLOAD_FIRMWARE = "SYSREPAIR_DOWNLOAD_FIRMWARE";
        public const string SYSREPAIR_FAILED_DETECTION = "SYSREPAIR_FAILED_DETECTION";
        public const string SYSREPAIR_PURCHASE = "SYSREPAIR_PURCHASE";
        public const string SYSREPAIR_REPAIRMODEEXITED = "SYSREPAIR_REPAIRMODEEXITED";
        public const string SYSREPAIR_START_TO_STANDARD_WINDOW = "SYSREPAIR_START_TO_STANDARD_WINDOW";
        public const string UIShow = "UIShow";
        public const string yourepair = "yourepair";
    }
}
