/*
 * Base for the app classes, giving each instance an AppManager from IoC.GetOrNewSigton as
 * _iAppManager.
 */
using TS.Service.ManagerEncaps;
using TS.Foundation.Message.Files;
using TS.Common.Helper;

using TS.Foundation.Data.App;

namespace ICareFone.Logic.Manager
{
    public class AppManagerBase : ManagerBase
    {
        protected AppManager _iAppManager = IoC.GetOrNewSigton<AppManager>(true);

    }

}
