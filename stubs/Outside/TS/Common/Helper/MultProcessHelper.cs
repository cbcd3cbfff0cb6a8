// Stand-in for the maker's TS.Common.Helper.MultProcessHelper (not published): finds, kills and brings
// forward processes (System.Diagnostics.Process; the window call is Windows only).
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace TS.Common.Helper
{
    public static class MultProcessHelper
    {
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public static bool ExistProcess(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }

        public static void KillProcess(string name)
        {
            foreach (Process process in Process.GetProcessesByName(name))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteExceptionLog("KillProcess " + name, ex);
                }
            }
        }

        /// <summary>
        /// Another running process of this program (same name and file), or null.
        /// </summary>
        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName)
                .FirstOrDefault(p => p.Id != current.Id && p.MainModule?.FileName == current.MainModule?.FileName);
        }

        /// <summary>
        /// Restores the instance's main window and brings it to the front.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            if (instance == null)
            {
                return;
            }
            ShowWindowAsync(instance.MainWindowHandle, 9);
            SetForegroundWindow(instance.MainWindowHandle);
        }
    }
}
