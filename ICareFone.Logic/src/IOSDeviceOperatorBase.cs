/*
 * Base for iOS device operators that exposes a device manager obtained from IoC.
 */
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
using TS.Foundation;

namespace ICareFone.Logic
{
    public class IOSDeviceOperatorBase : ProcessBase
    {
		protected IEventDeviceManager IManager { get; } = IoC.GetOrNewSigton<DeviceManager>(true);
    }
}
