// Stand-in for the maker's UpdateCom.Helpers.UpdaterHelper (not published): the update checker. It asks the update
// server (ProductServers.UpdateServer) at the setting UpdateCom.UpdateServer of the runtime configuration (none set,
// or not reached: nothing told) for the product's newest version and compares it with the running program's. The menu
// check tells the user either way (with the download address when newer), the automatic one only when newer; a
// notice is kept in Told and shown in a message box over the owner window (the program's main window; typed object so
// that the check also runs where WPF does not). It downloads and installs nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using LibcurlCLR;
using Newtonsoft.Json.Linq;
using TS.Base;

namespace UpdateCom.Helpers
{
    public static class UpdaterHelper
    {
        /// <summary>What the checks told the user, oldest first.</summary>
        public static List<string> Told { get; } = new List<string>();

        public static void CheckUpdateWithAutoCheck(CultureInfo language, int pid, object owner)
        {
            Check(pid, owner, false);
        }

        public static void CheckUpdateWithMenu(CultureInfo language, int pid, object owner)
        {
            Check(pid, owner, true);
        }

        public static void SetFontFamily(FontFamily fontFamily)
        {
        }

        private static void Check(int pid, object owner, bool tellLatest)
        {
            string address = AppContext.GetData("UpdateCom.UpdateServer") as string;
            if (string.IsNullOrWhiteSpace(address))
            {
                return;
            }
            HttpResponseInfo response = LibcurlHelper.Get($"{address.TrimEnd('/')}/v1/update?pid={pid}", null, 15000, 15000);
            JObject answer = response == null ? null : JObject.Parse(response.Content);
            if (answer == null || (int)answer["code"] != 0)
            {
                return;
            }
            Version newest = Version.Parse((string)answer["data"]["version"]);
            Version running = Assembly.GetEntryAssembly().GetName().Version;
            string notice = newest > running ? $"Version {newest} is available. Download it from {answer["data"]["download"]}"
                : tellLatest ? $"You have the latest version ({running})." : null;
            if (notice == null)
            {
                return;
            }
            lock (Told)
            {
                Told.Add(notice);
            }
            if (owner != null)
            {
                Show(owner, notice);
            }
        }

        private static void Show(object owner, string notice)
        {
            var window = (Window)owner;
            MessageBox.Show(window, notice, window.Title);
        }
    }
}
