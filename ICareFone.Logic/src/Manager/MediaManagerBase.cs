/*
 * Supplies derived managers with the IoC device media manager; GetTypeValue converts a MediaType
 * to int and records it in _mediaType, and Stop cancels the manager's current operation.
 */
using TS.Common.Helper;
using TS.Foundation.Data.Media;
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
    public class MediaManagerBase : ManagerBase
    {
        protected DeviceMediaManager _iDeviceMediaManager = IoC.GetOrNewSigton<DeviceMediaManager>(true);
        protected MediaType _mediaType;
        protected int GetTypeValue(MediaType mediaType)
        {
            _mediaType = mediaType;
            return (int)mediaType;
        }

        public void Stop()
        {
            _iDeviceMediaManager.CancelOperation();
        }
    }
}
