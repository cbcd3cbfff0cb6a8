// Stand-in for the maker's Android screen capture over adb (not published): keeps what each phone (by serial
// number) shows and captures it into an image file of this computer; the image holds the screen's text, which
// the PaddleOCREngine stand-in reads back; text typed in (adb input) joins what the phone shows. Answers 20 for a
// phone that is not connected (no serial number).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TS.Foundation.Data.AndroidDevice
{
    public class AndroidScreen
    {
        private static readonly Dictionary<string, string> _screens = new Dictionary<string, string>();

        /// <summary>The phone shows the text (e.g. an app page).</summary>
        public void Show(string serial, string text)
        {
            lock (_screens) { _screens[serial] = text; }
        }

        public int InputText(string serial, string text)
        {
            if (string.IsNullOrEmpty(serial))
            {
                return 20;
            }
            lock (_screens) { _screens[serial] = (_screens.TryGetValue(serial, out string shown) ? shown : "") + text; }
            return 0;
        }

        public int Capture(string serial, string imageFile)
        {
            if (string.IsNullOrEmpty(serial))
            {
                return 20;
            }
            string text;
            lock (_screens) { _screens.TryGetValue(serial, out text); }
            Directory.CreateDirectory(Path.GetDirectoryName(imageFile));
            System.IO.File.WriteAllBytes(imageFile, Encoding.UTF8.GetBytes(text ?? ""));
            return 0;
        }
    }
}
