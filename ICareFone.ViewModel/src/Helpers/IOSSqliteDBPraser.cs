/*
 * Reads the photo library database from an extracted iOS backup folder and returns one record per
 * asset, keyed by UUID. It opens PhotoData/Photos.sqlite, joins each asset row to its
 * additional-attributes row, builds the file's path under the backup folder, and records the
 * file's size when that file exists. Any failure, such as a missing database, an unexpected schema
 * or a bad cast, is swallowed, and the records gathered up to that point are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data.SQLite;
using ICareFone.ViewModel.ViewModels.Backup;

namespace ICareFone.ViewModel.Helpers
{
    public class IOSSqliteDBPraser
    {
        public static Dictionary<string, PhotoSqliteInfo> GetPhotoSqliteInfo(string backupFolder)
        {
            string sqliteFileName = "Photos.sqlite";
            // For a backupFolder of C:\bk this resolves to C:\bk\PhotoData\Photos.sqlite.
            string sqliteFilePath = Path.Combine(backupFolder, "PhotoData", sqliteFileName);
            Dictionary<string, PhotoSqliteInfo> photoSqliteInfos = new Dictionary<string, PhotoSqliteInfo>();

            try
            {
                // Version = 3 selects the SQLite 3 file format in the System.Data.SQLite
                // connection string.
                var connectionStringBuilder = new SQLiteConnectionStringBuilder { DataSource = sqliteFilePath, Version = 3 };
                using (var connection = new SQLiteConnection(connectionStringBuilder.ToString()))
                {
                    connection.Open();

                    // 查询 ZASSET 表，结合 ZADDITIONALASSETATTRIBUTES 表
                    using (var command = new SQLiteCommand(@"
                SELECT
                    asset.ZUUID,
                    asset.ZFILENAME,
                    asset.ZDIRECTORY,
                    asset.ZCLOUDLOCALSTATE,
                    asset.ZWIDTH,
                    asset.ZKIND,
                    asset.ZHEIGHT,
                    asset.ZLATITUDE,
                    asset.ZLONGITUDE,
                    attr.ZORIGINALFILENAME,
                    attr.ZEXIFTIMESTAMPSTRING
                FROM ZASSET asset
                LEFT JOIN ZADDITIONALASSETATTRIBUTES attr
                  ON asset.ZADDITIONALATTRIBUTES = attr.Z_PK
                WHERE asset.ZFILENAME IS NOT NULL AND asset.ZDIRECTORY IS NOT NULL
            ", connection))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                string uuid = reader["ZUUID"]?.ToString();
                                string directory = reader["ZDIRECTORY"]?.ToString();
                                string fileName = reader["ZFILENAME"]?.ToString();
                                string exifTime = reader["ZEXIFTIMESTAMPSTRING"]?.ToString();
                                // These direct casts need non-NULL integer values; a NULL would
                                // throw, and the read would stop at the catch below with only the
                                // rows already added.
                                long cloudState = (long)reader["ZCLOUDLOCALSTATE"];
                                long kind = (long)reader["ZKIND"];
                                // SQLite hands integers back as Int64; a NULL gives null.
                                int? width = reader["ZWIDTH"] is long w ? (int)w : (int?)null;
                                int? height = reader["ZHEIGHT"] is long h ? (int)h : (int?)null;
                                // as double? yields null for a NULL column, so missing coordinates
                                // stay null rather than becoming 0.
                                double? latitude = reader["ZLATITUDE"] as double?;
                                double? longitude = reader["ZLONGITUDE"] as double?;
                                string originalfilename = reader["ZORIGINALFILENAME"]?.ToString();

                                // The WHERE clause guarantees that directory and fileName are
                                // non-null; for example, DCIM/100APPLE and IMG_0001.HEIC combine
                                // to backupFolder\DCIM\100APPLE\IMG_0001.HEIC.
                                string localPath = Path.Combine(backupFolder, directory, fileName);

                                // FileSize stays null when the asset is listed in the database but
                                // its file is absent from the backup.
                                long? fileSize = null;
                                if (File.Exists(localPath))
                                {
                                    fileSize = new FileInfo(localPath).Length;
                                }
                                // The first row seen for a UUID wins; later rows with the same
                                // UUID are ignored.
                                if (!photoSqliteInfos.ContainsKey(uuid))
                                {
                                    photoSqliteInfos.Add(uuid,
                                   new PhotoSqliteInfo
                                   {
                                       UUID = uuid,
                                       LocalPath = localPath,
                                       FileName = fileName,
                                       Directory = directory,
                                       ExifTime = exifTime,
                                       CloudState = cloudState,
                                       Kind = kind,
                                       Width = width,
                                       Height = height,
                                       Latitude = latitude,
                                       Longitude = longitude,
                                       OriginalFileName = originalfilename,
                                       FileSize = fileSize
                                   });
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            // The result is empty if the database could not be opened, and partial if reading
            // failed midway.
            return photoSqliteInfos;
        }
    }
}
