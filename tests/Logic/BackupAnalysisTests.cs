/*
 * Checks backup scanning on a throwaway iTunes-style folder that holds only a 16-byte contacts
 * database. BackupAnalysis sorts what it finds into one data manager per category and counts each
 * requested category as succeeded or failed. BackupDataAnalysis.Start reports each file it finds
 * through its callback and returns the scan's result code, including for a folder that does not
 * exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ICareFone.Logic.BackupAndRestore;
using TS.Foundation.Data.Restore;
using TS.Foundation.Enums;
using Xunit;

namespace Tests.Logic
{
    public class BackupAnalysisTests
    {
        /// <summary>
        /// An iTunes-style backup holding only AddressBook.sqlitedb, stored under the SHA-1 of its domain and path.
        /// </summary>
        private static string NewBackup(out string contacts)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The file's first two characters also name its subfolder, as the backup layout stores
            // it.
            contacts = Path.Combine(folder, "31", "31bb7ba8914766d4ba40d6dfb6113c8b614be442");
            Directory.CreateDirectory(Path.GetDirectoryName(contacts));
            // Sixteen zero bytes; Start must report the size as 16.
            File.WriteAllBytes(contacts, new byte[16]);
            return folder;
        }

        [Fact]
        public void AsynParseData_CountsACategoryWithoutDataAsFailed()
        {
            string folder = NewBackup(out string contacts);
            var analysis = new BackupAnalysis();

            // Messages is requested but has no file, so it counts as failed while the scan still
            // returns 0.
            int result = analysis.AsynParseData(folder, new[] { RestoreOptionType.Contacts, RestoreOptionType.Messages });

            Assert.Equal(0, result);
            Assert.Equal(1, analysis.SuccedCount);
            Assert.Equal(1, analysis.FailedCount);
            Assert.Equal(contacts, Assert.Single(analysis.GetBackupDataMgr(RestoreOptionType.Contacts).Files));
            // A category without data gets no manager at all, rather than an empty one.
            Assert.Null(analysis.GetBackupDataMgr(RestoreOptionType.Messages));
        }

        [Fact]
        public void Start_BlocksUntilTheScanEndsAndPassesOnOnlyTheData()
        {
            string folder = NewBackup(out string contacts);
            var reported = new List<(EnumCallbackType, string, int)>();

            // SMS is requested but absent, so the callback must fire only once, for the contacts
            // file.
            int result = new BackupDataAnalysis().Start(folder, new List<EnumScanType> { EnumScanType.Contacts, EnumScanType.SMS }, (type, info, size) => reported.Add((type, info, size)));

            Assert.Equal(0, result);
            Assert.Equal((EnumCallbackType.ChatContacts, contacts, 16), Assert.Single(reported));

            // A folder that does not exist ends the scan too, with the scanner's error.
            var missing = Task.Run(() => new BackupDataAnalysis().Start(Path.Combine(folder, "missing"), EnumScanType.Contacts, null));
            Assert.True(missing.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(1, missing.Result);
        }
    }
}
