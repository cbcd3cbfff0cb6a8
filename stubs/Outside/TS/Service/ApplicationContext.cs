// Stand-in for the maker's TS.Service.ApplicationContext (not published): the program's services.
// It owns one device service (the device stand-in) and logs through log4net; for the system-repair
// plug-in it also holds the firmware server, the register manager and the repair session.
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
        private readonly IDeviceService _deviceService;
        private readonly FirmwareServer _FirmwareServer;
        private readonly TS.Framework.Core.EventAggregator _EventAggregator = new TS.Framework.Core.EventAggregator();
        private readonly RegisterManager _RegisterManager;
        private ISystemRepair _SystemRepair;

        public ApplicationContext()
            : this(null, new DeviceService(), new FirmwareServer())
        {
        }

        public ApplicationContext(string appName, IDeviceService deviceService, FirmwareServer firmwareServer)
        {
            AppName = appName;
            _deviceService = deviceService;
            _FirmwareServer = firmwareServer;
            _RegisterManager = new RegisterManager(_EventAggregator);
        }

        public string AppName { get; private set; }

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

        public TS.Framework.Core.EventAggregator GetEventAggregator()
        {
            return _EventAggregator;
        }

        public RegisterManager GetRegisterManager()
        {
            return _RegisterManager;
        }

        /// <summary>
        /// The current repair session, opened for the active device on first use.
        /// </summary>
        public ISystemRepair GetSystemRepair()
        {
            if (_SystemRepair == null)
            {
                _SystemRepair = new SystemRepairSession(_deviceService, _FirmwareServer);
            }
            return _SystemRepair;
        }

        public void DisposeSystemRepair()
        {
            var session = _SystemRepair as SystemRepairSession;
            _SystemRepair = null;
            if (session != null)
            {
                session.Dispose();
            }
        }

        public void WriteLog(string message, params object[] args)
        {
            _log.Info(args.Length == 0 ? message : string.Format(message, args));
        }
    }
}
