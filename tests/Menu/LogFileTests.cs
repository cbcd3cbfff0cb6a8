using System.IO;
using iCareFone4SocialApp.Helpers;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// Export logs and the feedback's log attachment first copy the log folder's files into its
    /// logFile folder (then 7z zips that copy).
    /// </summary>
    public class LogFileTests
    {
        [Fact]
        public void CopyLogFile_CopiesTheLogsIntoLogFile_AndKeepsAnEarlierCopy()
        {
            string logs = Directory.CreateTempSubdirectory().FullName;
            try
            {
                File.WriteAllText(Path.Combine(logs, "app.log"), "today");
                File.WriteAllText(Path.Combine(logs, "ga.log"), "ga");
                string copy = Path.Combine(logs, "logFile");
                Directory.CreateDirectory(copy);
                File.WriteAllText(Path.Combine(copy, "ga.log"), "earlier");

                LogFileHelper.CopyLogFile(logs, copy);

                Assert.Equal("today", File.ReadAllText(Path.Combine(copy, "app.log")));
                Assert.Equal("earlier", File.ReadAllText(Path.Combine(copy, "ga.log")));
                Assert.Equal(2, Directory.GetFiles(copy).Length);
            }
            finally
            {
                Directory.Delete(logs, true);
            }
        }
    }
}
