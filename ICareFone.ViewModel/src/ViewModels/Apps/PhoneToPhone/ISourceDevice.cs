using TS.Foundation.Data.Device;

namespace ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone
{
    /// <summary>
    /// Checks the phones picked as source and target of a whole-phone transfer.
    /// </summary>
    public interface ISourceDevice
    {
        void SetSource(IDeviceContextBase deviceContextBase);

        void SetTarget(IDeviceContextBase deviceContextBase);

        void Stop();
    }
}
