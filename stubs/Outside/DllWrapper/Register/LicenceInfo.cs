// Stand-in for DllWrapper.Register.LicenceInfo of the native licence library RegisterAndLog (not
// published): the stored licence's id and device limit (0 = unlimited).
namespace DllWrapper.Register
{
    public class LicenceInfo
    {
        public string Key { get; set; }

        public int DeviceLimit { get; set; }
    }
}
