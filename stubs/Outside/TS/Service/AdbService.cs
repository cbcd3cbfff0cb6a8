// Stand-in for the maker's ADB layer (not published): types text on a connected Android phone (adb shell input
// text); keeps what each phone shows and captures its screen into an image
// file of this computer (the image holds the screen's text, which the PaddleOCREngine stand-in reads back).
// Answers 20 when no connected phone has the serial number and 100002 when the phone has not allowed USB debugging.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TS.Common.Helper;
using TS.Foundation.Data.AndroidDevice;

namespace TS.Service
{
    public class AdbService
    {
        private static readonly Dictionary<string, string> _screens = new Dictionary<string, string>();

        private static int Check(string serialNumber)
        {
            IAndroidContext phone = IoC.Get<ApplicationContext>().GetDeviceService().Devices.OfType<IAndroidContext>().FirstOrDefault(o => o.SerialNumber == serialNumber);
            if (phone == null)
            {
                return 20;
            }
            return phone.ConnectMode != AndroidDeviceConnectMode.RuningMode ? 100002 : 0;
        }

        public int InputText(string serialNumber, string text)
        {
            return Check(serialNumber);
        }

        /// <summary>The phone shows the text (e.g. an app page).</summary>
        public void Show(string serialNumber, string text)
        {
            lock (_screens) { _screens[serialNumber] = text; }
        }

        public int Screencap(string serialNumber, string imageFile)
        {
            int check = Check(serialNumber);
            if (check != 0)
            {
                return check;
            }
            string text;
            lock (_screens) { _screens.TryGetValue(serialNumber, out text); }
            Directory.CreateDirectory(Path.GetDirectoryName(imageFile));
            File.WriteAllBytes(imageFile, Encoding.UTF8.GetBytes(text ?? ""));
            return 0;
        }
    }
}
