// Stand-in for the maker's TS.Service.ApplicationContext (not published): the framework's shared services, taken from IoC.
using TS.Common.Helper;
using TS.Service.ManagerEncaps;

namespace TS.Service
{
    public class ApplicationContext
    {
        public AppManager GetAppManager()
        {
            return IoC.GetOrNewSigton<AppManager>(true);
        }

        public void WriteLog(string format, params object[] args)
        {
            LogHelper.WriteLog(format, args);
        }
    }
}
