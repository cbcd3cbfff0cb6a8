// Stand-in for the maker's ADB layer (not published): types text on a connected Android phone (adb shell input
// text) and keeps what was typed on each phone. Answers 20 when no connected phone has the serial number and
// 100002 when the phone has not allowed USB debugging.
using System.Collections.Generic;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation.Data.AndroidDevice;

namespace TS.Service
{
    public class AdbService
    {
        private static readonly Dictionary<string, List<string>> _typed = new Dictionary<string, List<string>>();

        public int InputText(string serialNumber, string text)
        {
            IAndroidContext phone = IoC.Get<ApplicationContext>().GetDeviceService().Devices.OfType<IAndroidContext>().FirstOrDefault(o => o.SerialNumber == serialNumber);
            if (phone == null)
            {
                return 20;
            }
            if (phone.ConnectMode != AndroidDeviceConnectMode.RuningMode)
            {
                return 100002;
            }
            lock (_typed)
            {
                TypedText(serialNumber).Add(text);
            }
            return 0;
        }

        /// <summary>The texts typed on the phone, in order.</summary>
        public List<string> TypedText(string serialNumber)
        {
            lock (_typed)
            {
                if (!_typed.TryGetValue(serialNumber, out List<string> texts))
                {
                    _typed[serialNumber] = texts = new List<string>();
                }
                return texts;
            }
        }
    }
}
