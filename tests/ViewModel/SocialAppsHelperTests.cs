/*
 * Checks SocialAppsHelper and BackupFolderHelper against a small backup folder made of Info.plist
 * and Manifest.plist, and against the cache folder under DirectoryHelper.TempFolder. Both tests
 * redirect DirectoryHelper.AppProductName to a new temporary path, so the backup list and cache
 * the helpers write there can be deleted afterwards. The shared collection keeps these tests from
 * overlapping with ITunesTransferTests, which redirects the same setting.
 */
using System;
using System.IO;
using ICareFone.ViewModel.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data.Backup;
using Xunit;

namespace Tests.ViewModel
{
    [Collection("Shared folders and trial counts")]
    public class SocialAppsHelperTests
    {
        [Fact]
        public void GetBackupInfo_ReadsABackupFolderForTheList_AndRefusesAMissingOne()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string product = DirectoryHelper.AppProductName;
            // The program folder sits next to the backup folder rather than inside it, so the
            // backup folder holds only the plist files the helper reads.
            DirectoryHelper.AppProductName = folder + "-app";
            try
            {
                File.WriteAllText(Path.Combine(folder, "Info.plist"),
                    "<plist><dict><key>Device Name</key><string>Anna's iPhone</string><key>Product Type</key><string>iPhone14,2</string>" +
                    "<key>Unique Identifier</key><string>00008101</string></dict></plist>");
                File.WriteAllText(Path.Combine(folder, "Manifest.plist"), "<plist><dict><key>IsEncrypted</key><true/></dict></plist>");
                BackupFileInfo handed = null;

                // The callback is expected to receive the same object that the method returns.
                BackupFileInfo info = SocialAppsHelper.GetBackupInfo(folder, "iTunes", fi => handed = fi, false);

                Assert.Same(info, handed);
                Assert.Equal("Anna's iPhone", info.Name);
                Assert.Equal("iPhone14,2", info.Model);
                Assert.Equal("00008101", info.Uuid);
                Assert.True(info.IsEncrypted);
                Assert.True(info.IsIOSBackup);
                Assert.Equal("iTunes", info.Owner);
                Assert.True(info.Size > 0);

                BackupFolderHelper.AddToBackupList(folder, "iTunes");
                // Adding the same folder twice is expected to leave one entry in the backup list.
                BackupFolderHelper.AddToBackupList(folder, "iTunes");
                Assert.Equal("00008101", Assert.Single(ObjSerializer.GetJsonList<BackupFileInfo>(SocialAppsHelper.BackupListJSON)).Uuid);

                // Without Manifest.plist, the folder is no longer expected to count as a backup.
                File.Delete(Path.Combine(folder, "Manifest.plist"));
                Assert.False(SocialAppsHelper.ExistBackup(folder));
                // For a folder that does not exist, the method is expected to return null, here
                // with a null callback.
                Assert.Null(SocialAppsHelper.GetBackupInfo(Path.Combine(folder, "missing"), "Other", null, true));
            }
            finally
            {
                // Deleted before AppProductName is restored, because after the restore it would
                // name the program's real folder.
                Directory.Delete(DirectoryHelper.AppProductName, true);
                DirectoryHelper.AppProductName = product;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DeleteCacheFolders_EmptiesTheCacheAfterARun_AndRemovesItAtExit()
        {
            string product = DirectoryHelper.AppProductName;
            DirectoryHelper.AppProductName = Path.Combine(Path.GetTempPath(), "cache-" + Guid.NewGuid().ToString("N"));
            try
            {
                string temp = DirectoryHelper.TempFolder;
                Directory.CreateDirectory(Path.Combine(temp, "AnalysisTemp"));
                File.WriteAllText(Path.Combine(temp, "DeviceMedias_Audio"), "[]");

                // Passing false is expected to empty the cache but keep its folder, while the call
                // with no argument is expected to remove the folder itself.
                SocialAppsHelper.DeleteCacheFolders(false);
                Assert.True(Directory.Exists(temp));
                Assert.Empty(Directory.GetFileSystemEntries(temp));

                SocialAppsHelper.DeleteCacheFolders();
                Assert.False(Directory.Exists(temp));
            }
            finally
            {
                Directory.Delete(DirectoryHelper.AppProductName, true);
                DirectoryHelper.AppProductName = product;
            }
        }
    }
}
