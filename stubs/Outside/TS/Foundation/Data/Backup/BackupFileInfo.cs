// Stand-in for the maker's TS.Foundation.Data.Backup.BackupFileInfo (not published): one entry of the backup list.
namespace TS.Foundation.Data.Backup
{
    public class BackupFileInfo
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public string Uuid { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// Who made the backup: a program name or iTunes.
        /// </summary>
        public string Owner { get; set; }

        public string BackupSource { get; set; }

        /// <summary>
        /// When the backup was made, as yyyy-MM-dd HH:mm:ss (the list sorts it as text).
        /// </summary>
        public string Date { get; set; }

        public long Size { get; set; }

        public bool IsIOSBackup { get; set; }

        public bool IsEncrypted { get; set; }

        public string SocialAppName { get; set; }

        public string SocialAppVersion { get; set; }
    }
}
