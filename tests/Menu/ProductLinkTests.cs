using System;
using System.Globalization;
using System.IO;
using System.Threading;
using iCareFone4SocialApp.Helpers;
using ProductServers;
using TSCommon;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// Buy, Support, FAQ … links come from the link server (by product id, type and language) and open in the
    /// browser; here the browser is an xdg-open on the PATH that writes down the address it was given.
    /// </summary>
    [Collection("Menu")]
    public class ProductLinkTests
    {
        [Fact]
        public void JumpLink_OpensTheLinkTheServerAnswers()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string browser = Path.Combine(folder, "xdg-open"), opened = Path.Combine(folder, "opened.txt");
            File.WriteAllText(browser, $"#!/bin/sh\necho \"$1\" > '{opened}'\n");
            File.SetUnixFileMode(browser, UnixFileMode.UserRead | UnixFileMode.UserExecute);
            string path = Environment.GetEnvironmentVariable("PATH");
            using (var server = new LinkServer())
            {
                try
                {
                    Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + path);
                    AppContext.SetData("TSCommon.LinkServer", server.Address);
                    CommonHelperRef.Instance().ChangedLanguage(new CultureInfo("de-DE"));
                    server.AddLink(CommonHelperRef.Instance().GetPID(), ProductLinkType.BuyNow, string.Empty, "de-DE", server.Address + "de/buy");

                    CBSHelper.JumpLink(ProductLinkType.BuyNow);

                    Assert.True(SpinWait.SpinUntil(() => File.Exists(opened) && File.ReadAllText(opened).EndsWith("\n"), 10000));
                    Assert.Equal(server.Address + "de/buy", File.ReadAllText(opened).Trim());
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    AppContext.SetData("TSCommon.LinkServer", null);
                }
            }
        }
    }
}
