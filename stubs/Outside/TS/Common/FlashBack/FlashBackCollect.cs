// Stand-in for the maker's TS.Common.FlashBack.FlashBackCollect (not published): notices a run that ended
// without CloseProgram. StartProgram leaves a mark file under the user's local application data and
// CloseProgram removes it; a mark found at start is logged and reported.
using System;
using System.IO;

namespace TS.Common.FlashBack
{
    public class FlashBackCollect
    {
        private readonly string _product;
        private readonly IFlashBackLog _log;
        private readonly IGAManager _ga;
        private readonly string _markPath;

        public FlashBackCollect(string product, IFlashBackLog log, string configName, IGAManager ga, Action<Exception> crashReport, Action<Exception> exceptionLog)
        {
            _product = product;
            _log = log;
            _ga = ga;
            _markPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), product, "running.mark");
        }

        public void StartProgram()
        {
            if (File.Exists(_markPath))
            {
                _log.Fatal(_product + " last run ended without closing");
                _ga.AsynSendGAReport("FlashBack", _product, File.ReadAllText(_markPath));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_markPath));
            File.WriteAllText(_markPath, DateTime.UtcNow.ToString("o"));
            _log.Info(_product + " started");
        }

        public void CloseProgram()
        {
            File.Delete(_markPath);
        }
    }
}
