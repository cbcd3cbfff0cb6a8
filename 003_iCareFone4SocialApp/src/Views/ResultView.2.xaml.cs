using System.Windows;
using System.Windows.Controls;

namespace iCareFone4SocialApp.Views
{
    /// <summary>
    /// Result screen cases. None is last, with value 9.
    /// </summary>
    public enum ResultViewType
    {
        NoData,
        Downloading,
        DownloadFailed,
        Installing,
        InstallFailed,
        TransferFailed,
        UploadLINEDatabaseFailed,
        IOSBackupRestoreFailed,
        RestoreFailed,
        None
    }
}
