/*
 * Pairs a device context with its connection state and raises PropertyChanged when either is set.
 * The private parameterless constructor makes callers supply a device, and State starts as
 * NotConnected.
 */
using ICareFone.ViewModel;
using TS.Foundation.Data.Device;

namespace iCareFone4SocialApp.ViewDataModels
{
    public class DeviceStateInfo : NotifyModelBase
    {
        private DeviceStateInfo()
        {

        }

        IDeviceContextBase _device;
        public IDeviceContextBase Device
        {
            get { return _device; }
            set { _device = value; OnPropertyChanged(p => p.Device); }
        }

        DeviceState _state = DeviceState.NotConnected;
        public DeviceState State
        {
            get { return _state; }
            set { _state = value; OnPropertyChanged(p => p.State); }
        }

        public DeviceStateInfo(IDeviceContextBase _device)
        {
            // Writes the field directly, so no change notification is raised.
            this._device = _device;
        }
    }
}
