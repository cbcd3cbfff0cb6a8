/*
 * Wraps a PackageManager obtained from IoC to download, install and uninstall packages, turning
 * its bool outcomes into integer result codes. Each long call attaches the failure and progress
 * handlers only for its own duration and presets the shared iResultValue to 100011. A failure
 * handler can overwrite that value with the reported code, and a true outcome then replaces it
 * with 0. Progress events become a fraction from 0 to 1 that is passed to OnProgressUpdated.
 * Pause, resume, stop and destroy go straight through to the manager.
 */
using System;
using ICareFone.Logic.Common;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Message.Package;
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
	public class PackageProcess : ManagerBase
	{
		private PackageManager _iPackageManager = IoC.GetOrNewSigton<PackageManager>(true);

		/// <summary>
		/// Result of the current call. It starts at 100011, failure handlers may overwrite it, and
		/// success sets it to 0.
		/// </summary>
		private int iResultValue;
	
        public int CheckiTunesEnvironment()
        {
            return _iPackageManager.CheckiTunesEnvironment();
        }

        public int DownloadStart(string downloadFile)
        {
            _iPackageManager.ActionDownloadFailure += this.DownloadFailure;
            _iPackageManager.ActionDownloadProgress += this.DownloadProgress;
            // If the manager returns false without raising a failure event, the caller gets
            // 100011.
            iResultValue = 100011;
            bool downFlag = _iPackageManager.DownloadStart(downloadFile);
            // Detaching before returning keeps handlers from stacking on the shared manager, so a
            // later call does not get each event twice.
            _iPackageManager.ActionDownloadFailure -= this.DownloadFailure;
            _iPackageManager.ActionDownloadProgress -= this.DownloadProgress;
            // Success takes priority over any failure code reported during the call.
            if (downFlag == true)
            {
                iResultValue = 0;
            }
            return iResultValue;
        }

        public void DownloadPause()
        {
            _iPackageManager.DownloadPause();
        }

        public void DownloadResume()
        {
            _iPackageManager.DownloadResume();
        }

        public void DownloadDestroy()
        {
            _iPackageManager.DownloadDestroy();
        }

        public void DownloadStop()
        {
            _iPackageManager.DownloadStop();
        }

        public int Install(string packageFile,string extractFile)
        {
            return UnOrInstall(()=> { return _iPackageManager.Install(packageFile, extractFile); });
        }

        /// <summary>
        /// Install and Uninstall both use this wrapper. It keeps the same subscribe, preset, detach
        /// and success order as DownloadStart, but with the install events.
        /// </summary>
        private int UnOrInstall(Func<bool> func)
        {
            _iPackageManager.ActionInstallFailure += this.InstallFailure;
            _iPackageManager.ActionInstallProgress += this.InstallProgress;
            iResultValue = 100011;
            bool downFlag = func();
            _iPackageManager.ActionInstallFailure -= this.InstallFailure;
            _iPackageManager.ActionInstallProgress -= this.InstallProgress;
            if (downFlag == true)
            {
                iResultValue = 0;
            }
            return iResultValue;
        }


        public int Uninstall()
        {
            return UnOrInstall(() => { return _iPackageManager.Uninstall(); });
        }

        private void DownloadProgress(DownloadProgressMessage obj)
        {
            // For example, 25 of 100 bytes gives 0.25.
            double value = (double)obj.DownloadSize / obj.TotalSize;
            OnProgressUpdated(value, new RunInfo(0, obj, 0, 0));
        }
        private void DownloadFailure(DownloadFailureMessage obj)
        {
            iResultValue = (int)obj.Code;
        }

        private void InstallProgress(InstallProgressMessage obj)
        {
            double value = (double)obj.CurrentProgress / obj.TotalProgress;
            OnProgressUpdated(value, new RunInfo(0, obj, (int)obj.CurrentProgress,(int)obj.TotalProgress));
        }

        private void InstallFailure(InstallFailureMessage message)
        {
			// A failure with code 1603 on any of the three named package files is ignored: it is
			// not logged and the result is left unchanged.
			if (1603 == (uint)message.Code)
			{
				if (message.PackageFile.Contains("AppleSoftwareUpdate.msi") || message.PackageFile.Contains("iTunes32.msi") || message.PackageFile.Contains("iTunes64.msi"))
				{
					return;
				}
			}
			LogHelper.WriteErrorLog("Install packageFailed.", message.Code);
			// A zero code is logged but leaves iResultValue as it is.
			if (message.Code != 0u)
			{
				iResultValue = (int)message.Code;
			}
		}
	}
}
