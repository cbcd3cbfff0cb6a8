using System;
using System.Diagnostics;
using System.IO;
using ICareFone.Logic.Manager;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Foundation.Data;
using TS.Foundation.Data.iTunes;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// Installs the Apple device driver (iTunes components): tells the views which iTunes is there,
    /// then downloads the package (UpdateIOSSupportTool, with progress) and installs it
    /// (InstallIOSSupportTool). The result is the code of the last step.
    /// </summary>
    public class PackageITunesViewModel<T> : ProcessViewModelBase<T>
        where T : ViewDataBase, new()
    {
        private readonly PackageProcess _package = new PackageProcess();

        /// <summary>
        /// Address of the driver package: the setting ICareFone.ViewModel.DriverPackage of the runtime
        /// configuration. Empty: the download fails.
        /// </summary>
        public static string PackageAddress
        {
            get { return AppContext.GetData("ICareFone.ViewModel.DriverPackage") as string ?? string.Empty; }
        }

        public PackageITunesViewModel()
        {
            _package.ActionProgressUpdated = (percent, arg) => VMActionProgressUpdated?.Invoke(percent * 100, new RunInfo(0, arg, 0, 0));
        }

        /// <summary>
        /// force: download and install even when the iTunes components are already there.
        /// </summary>
        public void DownloadAndInstall(bool force)
        {
            RunInBackground(() =>
            {
                bool present = _package.CheckiTunesEnvironment() == 0;
                VMActonCommunicate?.Invoke(new VMArg<iTunesStatus, bool>(present ? iTunesStatus.Apple : iTunesStatus.None));
                if (present && !force)
                {
                    return 0;
                }
                int code = RunStep(EnumOperateType_Transfer.UpdateIOSSupportTool, () => _package.DownloadStart(PackageAddress));
                if (code != 0)
                {
                    return code;
                }
                string packageFile = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(PackageAddress).LocalPath));
                return RunStep(EnumOperateType_Transfer.InstallIOSSupportTool, () => _package.Install(packageFile, Path.GetTempPath()));
            });
        }

        public void StopDownload()
        {
            Stop();
            _package.DownloadStop();
        }

        /// <summary>
        /// Opens iTunes in the Microsoft Store.
        /// </summary>
        public void OpenMicrosoftStore()
        {
            Process.Start(new ProcessStartInfo("ms-windows-store://pdp/?ProductId=9PB2MZ1ZMB1S") { UseShellExecute = true });
        }
    }
}
