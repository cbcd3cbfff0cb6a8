using System;
using System.IO;
using ICareFone.ViewModel.Helpers;
using TS.Foundation.Data.Backup;
using Xunit;

namespace Tests.Analysis
{
    public class BackupListTests
    {
        /// <summary>
        /// Importing a local backup folder into the list: its entry is read from Info.plist and dated
        /// as sortable text (the list sorts the dates as strings).
        /// </summary>
        [Fact]
        public void ImportedFolder_IsNamedAndDatedFromItsInfoPlist()
        {
            string root = Directory.CreateTempSubdirectory("list-").FullName;
            string backup = Path.Combine(root, "Backup", "00008101");
            Directory.CreateDirectory(backup);
            File.WriteAllText(Path.Combine(backup, "Manifest.db"), "x");
            File.WriteAllText(Path.Combine(backup, "Info.plist"), "<plist><dict><key>Device Name</key><string>Anna's iPhone</string><key>Last Backup Date</key><date>2024-05-01T10:00:00Z</date></dict></plist>");
            try
            {
                BackupFileInfo imported = SocialAppsHelper.GetBackupInfo(backup, "Other", null, true);

                Assert.Equal(("Anna's iPhone", "2024-05"), (imported.Name, imported.Date.Substring(0, 7)));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
