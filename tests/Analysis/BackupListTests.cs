using System;
using System.IO;
using ICareFone.ViewModel.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data.Backup;
using Xunit;

namespace Tests.Analysis
{
    public class BackupListTests
    {
        /// <summary>
        /// The list rules as BackupListView applies them to its list file: import a local backup
        /// folder (dated as sortable text), rename it, delete it (entry matched ignoring case, folder gone).
        /// </summary>
        [Fact]
        public void ImportRenameDelete_OnAListFile()
        {
            string root = Directory.CreateTempSubdirectory("p013-list-").FullName;
            string backup = Path.Combine(root, "Backup", "00008101");
            string list = Path.Combine(root, "BackupList.json");
            Directory.CreateDirectory(backup);
            File.WriteAllText(Path.Combine(backup, "Manifest.db"), "x");
            File.WriteAllText(Path.Combine(backup, "Info.plist"), "<plist><dict><key>Device Name</key><string>Anna's iPhone</string><key>Last Backup Date</key><date>2024-05-01T10:00:00Z</date></dict></plist>");
            try
            {
                BackupFileInfo imported = SocialAppsHelper.GetBackupInfo(backup, "Other", null, true);
                ObjSerializer.AddorReplaceItem(imported, list, x => x.Path.Equals(imported.Path, StringComparison.CurrentCultureIgnoreCase));

                var entries = ObjSerializer.GetJsonList<BackupFileInfo>(list);
                Assert.Equal(("Anna's iPhone", "2024-05"), (entries[0].Name, entries[0].Date.Substring(0, 7)));
                entries[0].Name = "Before the trip";
                ObjSerializer.WriteObjectToJsonFile(entries, list);
                BackupFileInfo read = Assert.Single(ObjSerializer.GetJsonList<BackupFileInfo>(list));
                Assert.Equal("Before the trip", read.Name);

                ObjSerializer.RemoveItem<BackupFileInfo>(list, x => x.Path.Equals(read.Path.ToUpperInvariant(), StringComparison.CurrentCultureIgnoreCase));
                DiskHelper.DeleteDirectory(read.Path);
                Assert.Empty(ObjSerializer.GetJsonList<BackupFileInfo>(list));
                Assert.False(Directory.Exists(backup));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
