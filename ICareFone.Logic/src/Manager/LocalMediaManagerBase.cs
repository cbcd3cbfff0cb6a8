/*
 * Base for the local media classes. Each instance takes its LocalMediaManager from
 * IoC.GetOrNewSigton.
 */
using TS.Service.ManagerEncaps;
using TS.Common.Helper;

namespace ICareFone.Logic.Manager
{
    public class LocalMediaManagerBase :ManagerBase
    {
        protected LocalMediaManager _iLocalMediaManager = IoC.GetOrNewSigton<LocalMediaManager>(true);
    }
}
