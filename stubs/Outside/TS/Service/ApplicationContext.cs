// Stand-in for the maker's TS.Service.ApplicationContext (not published): the framework's shared
// services, taken from IoC. It owns one device service (the device stand-in).
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data.Media;
using TS.Service.ManagerEncaps;

namespace TS.Service
{
    public class ApplicationContext
    {
        private readonly DeviceService _deviceService = new DeviceService();

        public AppManager GetAppManager()
        {
            return IoC.GetOrNewSigton<AppManager>(true);
        }

        public IDeviceMediaManager GetDeviceMediaManager()
        {
            return IoC.GetOrNewSigton<DeviceMediaManager>(true);
        }

        public IDeviceService GetDeviceService()
        {
            return _deviceService;
        }

        /// <summary>
        /// No media decoder stands in here: answers null, and callers treat the length as unknown.
        /// </summary>
        public IMediaAnalysizer GetMediaAnalysizer()
        {
            return null;
        }

        public void WriteLog(string format, params object[] args)
        {
            LogHelper.WriteLog(format, args);
        }
    }
}
