// Stand-in for the maker's TS.Service.ApplicationContext (not published): the program's services.
// It owns one device service (the device stand-in) and logs through log4net.
using log4net;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Data.Media;
using TS.Service.ManagerEncaps;

namespace TS.Service
{
    public class ApplicationContext
    {
        private static readonly ILog _log = LogManager.GetLogger("TS.Service");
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

        public void WriteLog(string message, params object[] args)
        {
            _log.Info(args.Length == 0 ? message : string.Format(message, args));
        }
    }
}
