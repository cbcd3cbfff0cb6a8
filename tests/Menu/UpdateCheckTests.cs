/*
 * Publishes three versions on an update server reached through a process-wide AppContext setting.
 * It then checks what the menu check and the check at start tell the user, read from the messages
 * collected in UpdaterHelper.Told. An older version and the running version must each give one
 * "latest" message from the menu check and nothing from the check at start. A newer version must
 * give the check at start a message naming that version and its download link.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ProductServers;
using TSCommon;
using UpdateCom.Helpers;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// Check for updates (menu) and the check at start ask the update server for the product's newest version
    /// and compare it with the running program's.
    /// </summary>
    [Collection("Menu")]
    public class UpdateCheckTests
    {
        [Fact]
        public void MenuCheckTellsEitherWay_CheckAtStartOnlyOfANewerVersion()
        {
            int pid = CommonHelperRef.Instance().GetPID();
            Version running = Assembly.GetEntryAssembly().GetName().Version, newer = new Version(running.Major + 1, 0);
            var language = new CultureInfo("en-US");
            // Told keeps growing across tests, so only the entries added after this count are
            // examined.
            int before = UpdaterHelper.Told.Count;
            using (var server = new UpdateServer())
            {
                try
                {
                    AppContext.SetData("UpdateCom.UpdateServer", server.Address);
                    server.Publish(pid, "0.1", server.Address + "old.exe");
                    UpdaterHelper.CheckUpdateWithMenu(language, pid, null);
                    UpdaterHelper.CheckUpdateWithAutoCheck(language, pid, null);
                    server.Publish(pid, running.ToString(), server.Address + "same.exe");
                    UpdaterHelper.CheckUpdateWithMenu(language, pid, null);
                    UpdaterHelper.CheckUpdateWithAutoCheck(language, pid, null);
                    server.Publish(pid, newer.ToString(), server.Address + "new.exe");
                    UpdaterHelper.CheckUpdateWithAutoCheck(language, pid, null);
                }
                finally
                {
                    // Cleared in finally so a failing check doesn't leave later tests pointed at
                    // this server after it is disposed.
                    AppContext.SetData("UpdateCom.UpdateServer", null);
                }
            }

            // Five checks run: menu and start on 0.1, menu and start on the running version, then
            // start on the newer one. That gives three messages, in this order: menu on 0.1, menu
            // on the same version, start on the newer version.
            var told = UpdaterHelper.Told.Skip(before).ToList();
            Assert.Equal(3, told.Count);
            Assert.All(told.Take(2), t => Assert.Contains("latest", t));
            Assert.Contains(newer.ToString(), told[2]);
            Assert.Contains("new.exe", told[2]);
        }
    }
}
