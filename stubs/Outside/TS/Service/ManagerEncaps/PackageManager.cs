// Stand-in for the maker's TS.Service.ManagerEncaps.PackageManager (not published): downloads a package from the
// address given into the temp folder and keeps the set of packages "installed" (nothing is run); the iTunes
// environment counts as present once a package whose file name starts with "iTunes" is installed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using TS.Foundation.Message.Package;

namespace TS.Service.ManagerEncaps
{
    public class PackageManager
    {
        private readonly List<string> _installed = new List<string>();

        public event Action<DownloadFailureMessage> ActionDownloadFailure;
        public event Action<DownloadProgressMessage> ActionDownloadProgress;
        public event Action<InstallFailureMessage> ActionInstallFailure;
        public event Action<InstallProgressMessage> ActionInstallProgress;

        public int CheckiTunesEnvironment()
        {
            return _installed.Any(o => o.StartsWith("iTunes", StringComparison.OrdinalIgnoreCase)) ? 0 : 100000;
        }

        /// <summary>Downloads before it returns; raises Progress when done, Failure (code 100011) when the download fails.</summary>
        public bool DownloadStart(string downloadFile)
        {
            try
            {
                string target = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(downloadFile).LocalPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(downloadFile, target);
                }
                long size = new FileInfo(target).Length;
                ActionDownloadProgress?.Invoke(new DownloadProgressMessage { DownloadSize = size, TotalSize = size });
                return true;
            }
            catch (Exception)
            {
                ActionDownloadFailure?.Invoke(new DownloadFailureMessage { Code = 100011 });
                return false;
            }
        }

        /// <summary>A download ends within DownloadStart, so there is nothing to pause, resume, stop or free.</summary>
        public void DownloadPause()
        {
        }

        public void DownloadResume()
        {
        }

        public void DownloadStop()
        {
        }

        public void DownloadDestroy()
        {
        }

        /// <summary>Records the package as installed; a missing package file raises Failure with code 2.</summary>
        public bool Install(string packageFile, string extractFile)
        {
            if (!File.Exists(packageFile))
            {
                ActionInstallFailure?.Invoke(new InstallFailureMessage { Code = 2, PackageFile = packageFile });
                return false;
            }
            _installed.Add(Path.GetFileName(packageFile));
            ActionInstallProgress?.Invoke(new InstallProgressMessage { CurrentProgress = 1, TotalProgress = 1 });
            return true;
        }

        public bool Uninstall()
        {
            _installed.Clear();
            return true;
        }
    }
}
