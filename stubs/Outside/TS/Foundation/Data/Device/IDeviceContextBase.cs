// Stand-in for the maker's TS.Foundation.Data.Device.IDeviceContextBase (not published): a connected
// phone as the views see it.
namespace TS.Foundation.Data.Device
{
    public interface IDeviceContextBase
    {
        string DeviceID { get; }

        bool IsIOSDevice { get; }

        string NameWithType { get; }

        /// <summary>
        /// The model identifier of an iPhone; null for other phones.
        /// </summary>
        string DeviceType
        {
            get { return (this as IDeviceContext)?.Property?.ProductType; }
        }
    }
}
