using System.IO;
using ICareFone.Logic.BackupAndRestore;
using TS.Foundation.Data.Restore;
using Xunit;

namespace Tests.Logic
{
    public class BackupAnalysisTests
    {
        [Fact]
        public void AsynParseData_CountsACategoryWithoutDataAsFailed()
        {
            // An iTunes-style backup holds AddressBook.sqlitedb under the SHA-1 of its domain and path.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string contacts = Path.Combine(folder, "31", "31bb7ba8914766d4ba40d6dfb6113c8b614be442");
            Directory.CreateDirectory(Path.GetDirectoryName(contacts));
            File.WriteAllBytes(contacts, new byte[16]);
            var analysis = new BackupAnalysis();

            int result = analysis.AsynParseData(folder, new[] { RestoreOptionType.Contacts, RestoreOptionType.Messages });

            Assert.Equal(0, result);
            Assert.Equal(1, analysis.SuccedCount);
            Assert.Equal(1, analysis.FailedCount);
            Assert.Equal(contacts, Assert.Single(analysis.GetBackupDataMgr(RestoreOptionType.Contacts).Files));
            Assert.Null(analysis.GetBackupDataMgr(RestoreOptionType.Messages));
        }
    }
}
