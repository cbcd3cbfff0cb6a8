// Stand-in for the maker's TSCommon.UpdaterManager (not published): the updater's notice that an update
// is being installed and the program is to close (never raised: nothing installs here).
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
    }
}
