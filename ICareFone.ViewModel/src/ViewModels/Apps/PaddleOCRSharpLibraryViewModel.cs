using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;
using PaddleOCRSharp;
using System.IO;
using System.Text.RegularExpressions;
using TS.Service;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Reads the 64-digit backup key off the Android phone's screen: captures the screen into
    /// ViewData.AndroidWAEndToEndImagePath, then recognises its text into ViewData.AndroidWAEndToEnd64Key.
    /// </summary>
    public class PaddleOCRSharpLibraryViewModel<T> : AppBaseViewModel<T>
        where T : BackupTransferViewData, new()
    {
        private readonly AdbService _adb = new AdbService();

        /// <summary>
        /// Ends with Recognition_EndToEnd_64Key for the capture and Recognition_EndToEnd_64Key_Agane for
        /// the key (E100037 when the screen shows no 64-digit key).
        /// </summary>
        public void ScreencapToPCOCR(string serial)
        {
            RunInBackground(() =>
            {
                string image = ViewData.AndroidWAEndToEndImagePath = Path.Combine(WorkFolder(ViewData.AndroidDecryptfolder), "64key.png");
                int code = RunStep(EnumOperateType_Transfer.Recognition_EndToEnd_64Key, () => _adb.Screencap(serial, image));
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.Recognition_EndToEnd_64Key_Agane, () =>
                    {
                        Match key = Regex.Match(Regex.Replace(new PaddleOCREngine().DetectText(image).Text, @"\s", ""), "[0-9A-Fa-f]{64}");
                        ViewData.AndroidWAEndToEnd64Key = key.Success ? key.Value : string.Empty;
                        return key.Success ? 0 : (int)EnumErrorType.E100037;
                    });
                }
                return code;
            });
        }
    }
}
