/*
 * Builds a fake iOS backup with a Photos.sqlite database and one real 7-byte image file, then
 * checks what `GetPhotoSqliteInfo` returns per asset UUID. Two rows share one UUID, and only the
 * first is kept. A row with no file name is dropped. Size and local path are filled only when the
 * file exists under the backup. Extra attributes are joined in from the second table. The pools
 * are cleared before the temp folder is deleted.
 */
using System;
using System.Data.SQLite;
using System.IO;
using ICareFone.ViewModel.Helpers;
using Xunit;

namespace Tests.ViewModel
{
    public class IOSSqliteDBPraserTests
    {
        [Fact]
        public void GetPhotoSqliteInfo_ReadsEachAssetOnceWithItsSizeAndFile()
        {
            string backup = Path.Combine(Path.GetTempPath(), "photos-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(backup, "PhotoData"));
            Directory.CreateDirectory(Path.Combine(backup, "DCIM", "100APPLE"));
            // This file is 7 bytes long, so `FileSize` is expected to be 7.
            File.WriteAllBytes(Path.Combine(backup, "DCIM", "100APPLE", "IMG_1.HEIC"), new byte[7]);
            try
            {
                // The connection is disposed before parsing, so the parser opens the file on its
                // own.
                using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(backup, "PhotoData", "Photos.sqlite")))
                {
                    connection.Open();
                    new SQLiteCommand(
                        "CREATE TABLE ZASSET (Z_PK INTEGER PRIMARY KEY, ZUUID TEXT, ZFILENAME TEXT, ZDIRECTORY TEXT, ZCLOUDLOCALSTATE INTEGER NOT NULL, ZWIDTH INTEGER, ZKIND INTEGER NOT NULL, ZHEIGHT INTEGER, ZLATITUDE REAL, ZLONGITUDE REAL, ZADDITIONALATTRIBUTES INTEGER);" +
                        "CREATE TABLE ZADDITIONALASSETATTRIBUTES (Z_PK INTEGER PRIMARY KEY, ZORIGINALFILENAME TEXT, ZEXIFTIMESTAMPSTRING TEXT);" +
                        "INSERT INTO ZADDITIONALASSETATTRIBUTES VALUES (1, 'holiday.heic', '2024:05:01 10:00:00');" +
                        "INSERT INTO ZASSET VALUES (1, 'U1', 'IMG_1.HEIC', 'DCIM/100APPLE', 1, 4032, 0, 3024, 48.85, 2.35, 1);" +
                        "INSERT INTO ZASSET VALUES (2, 'U1', 'IMG_1b.HEIC', 'DCIM/100APPLE', 1, 10, 0, 10, NULL, NULL, NULL);" +
                        "INSERT INTO ZASSET VALUES (3, 'U2', 'IMG_2.MOV', 'DCIM/100APPLE', 0, NULL, 1, NULL, NULL, NULL, NULL);" +
                        "INSERT INTO ZASSET VALUES (4, 'U3', NULL, 'DCIM/100APPLE', 0, 1, 0, 1, NULL, NULL, NULL);", connection).ExecuteNonQuery();
                }

                var infos = IOSSqliteDBPraser.GetPhotoSqliteInfo(backup);

                // U3 is missing because its file name is NULL, and U1 appears once although rows 1
                // and 2 share it.
                Assert.Equal(new[] { "U1", "U2" }, infos.Keys);
                var first = infos["U1"];
                // Row 1 wins over row 2 for U1, so its name and 4032×3024 size are used.
                Assert.Equal("IMG_1.HEIC", first.FileName);
                Assert.Equal(4032, first.Width);
                Assert.Equal(3024, first.Height);
                Assert.Equal(48.85, first.Latitude);
                // The original name comes from the attributes row that `ZADDITIONALATTRIBUTES` = 1
                // points to.
                Assert.Equal("holiday.heic", first.OriginalFileName);
                Assert.Equal(7, first.FileSize);
                // The path joins the backup root, `ZDIRECTORY` as stored (with forward slashes)
                // and `ZFILENAME`.
                Assert.Equal(Path.Combine(backup, "DCIM/100APPLE", "IMG_1.HEIC"), first.LocalPath);
                Assert.Null(infos["U2"].Width);
                // No IMG_2.MOV exists on disk, so U2 has no size.
                Assert.Null(infos["U2"].FileSize);
            }
            finally
            {
                // Pooled SQLite connections can keep the database file open, which would make the
                // delete fail.
                SQLiteConnection.ClearAllPools();
                Directory.Delete(backup, true);
            }
        }
    }
}
