// Stand-in for the maker's TS.Service.ApplicationContext (not published): the framework's shared
// services, taken from IoC, and the system-repair host's services as the plug-in reaches them.
using TS.Common.Helper;
using TS.Service.ManagerEncaps;

namespace TS.Service
{
    public class ApplicationContext
    {
        private readonly IDeviceService _DeviceService;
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
            _DeviceService = deviceService;
            _FirmwareServer = firmwareServer;
            _RegisterManager = new RegisterManager(_EventAggregator);
        }

        public string AppName { get; private set; }

        public AppManager GetAppManager()
        {
            return IoC.GetOrNewSigton<AppManager>(true);
        }

        public IDeviceService GetDeviceService()
        {
            return _DeviceService;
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
                _SystemRepair = new SystemRepairSession(_DeviceService, _FirmwareServer);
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

        public void WriteLog(string format, params object[] args)
        {
            LogHelper.WriteLog(format, args);
        }
    }
}
