// Stand-in for the maker's TSCommon.UpdaterManager (not published): the updater's notice that an update
// is being installed and the program is to close (raised by RaiseInstallWillRelaunch; nothing installs here).
using System;

namespace TSCommon
{
    public class UpdaterManager
    {
        private static readonly UpdaterManager _instance = new UpdaterManager();

        public static UpdaterManager Instance()
        {
            return _instance;
        }

        public event EventHandler UpdaterInstallWillRelanchHandler;

        public void RaiseInstallWillRelaunch()
        {
            UpdaterInstallWillRelanchHandler?.Invoke(this, EventArgs.Empty);
        }
    }
}
