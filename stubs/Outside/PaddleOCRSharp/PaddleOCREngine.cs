// Stand-in for the PaddleOCRSharp text recognition library (not among the packages served here): reads the text of
// an image made by the AdbService stand-in's screen capture.
using System.IO;
using System.Text;

namespace PaddleOCRSharp
{
    public class PaddleOCREngine
    {
        public OCRResult DetectText(string imagefile)
        {
            return new OCRResult { Text = File.Exists(imagefile) ? Encoding.UTF8.GetString(File.ReadAllBytes(imagefile)) : "" };
        }
    }
}
