/*
 * Prepares the Apple device environment. Every Init call starts a background driver reinstall and
 * runs the iTunes dependency check. Device-name setup is registered only on the first call, and
 * its download callback refreshes the device JSON info.
 */
using TS.Common.Helper;
using ICareFone.ViewModel.Helpers;

namespace iCareFone4SocialApp.Helpers
{
    internal class AppleEnvHelper
    {
        static bool isInited;
        internal static void Init()
        {
            // The reinstall runs in the background on the default scheduler, and Init does not
            // wait for it.
            System.Threading.Tasks.Task.Factory.StartNew(() => {
                iTunesFixHelper.ReInstallDriver(true);
            }, System.Threading.CancellationToken.None, 
            System.Threading.Tasks.TaskCreationOptions.DenyChildAttach, 
            System.Threading.Tasks.TaskScheduler.Default);

            LogHelper.WriteLog("AppleEnvHelper Init");
            iTunesNoDependHelper.CheckiTunesNoDepend();

            // This flag keeps iOSDeviceNameHelper.Init and its callback registration to one time
            // per process.
            if (!isInited)
            {
                isInited = true;

                LogHelper.WriteLog("Call TS.Common.iOSUtil.iOSDeviceNameHelper.Init");
                iOSDeviceNameHelper.Init(OnDownloaded);
            }
        }

        /// <summary>
        /// The device info is refreshed the same way whichever file name arrives.
        /// </summary>
        protected static void OnDownloaded(string filename)
        {
            LogHelper.WriteLog($"Call {nameof(DeviceHelper)}.{nameof(DeviceHelper.UpdateDeviceJsonInfo)}");
            DeviceHelper.UpdateDeviceJsonInfo();
        }
    }
}
