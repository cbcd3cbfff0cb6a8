/*
 * Builds photo and album entries for a backup view from JSON manifests in two formats, one read by
 * PhotoParse and one by TSPhotoParse. Each ParseJsonInfo deserializes a top-level manifest and
 * creates album entries first. It then opens each listed photo file, keeps records whose media
 * file exists on disk, converts them to PhotoInfo and wraps them as BackupPhotoInfo in the items
 * list. While converting, a photo is attached to each album whose UUID it references, which raises
 * that album's counts. Albums whose count is still below one at the end are removed. Albums must
 * be in the list before photos are read, because linking only finds albums already there.
 */
using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using ICareFone.ViewModel.VMJsonData;
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data;
using TS.Foundation.Data.Photo;
using TS.Foundation.Helper;
using TS.Service;
using System.IO;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels.Backup;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Photo数据对象JSON解析
    /// </summary>
    public class PhotoParse:DataParseBase
    {
        /// <summary>
        /// Root of the backup on disk. Relative photo paths from the JSON and the sqlite lookup are
        /// both resolved against it.
        /// </summary>
        private string backupFolderPath = string.Empty;
        public PhotoParse(string folderPath)
        {
            this.backupFolderPath = folderPath;
        }

        /// <summary>
        /// Items and albums are appended to, not cleared. The final pruning pass, however, removes
        /// every empty album in the list, including ones that were there before the call.
        /// </summary>
        public override void ParseJsonInfo(string info,List<ISelectableItem> items, List<ISelectableItem> albums)
        {
            if (string.IsNullOrEmpty(info))
                return;

            PhotoCallBackJsonInfo photoJsonInfo = null;
            try
            {
                // If this throws, the error and the raw JSON are logged and photoJsonInfo stays
                // null, so the next check returns with nothing added. A manifest without
                // photo_file_path also returns before any album is created.
                photoJsonInfo = SerializableHelper.JsonDerialize<PhotoCallBackJsonInfo>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("PhotoParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("PhotoParse.ParseJsonInfo, json info = " + info);
            }
            if (photoJsonInfo == null || photoJsonInfo.photo_file_path == null)
                return;
            // A missing GroupManifestList is treated as empty, and null groups are skipped. Each
            // album starts with no photos and is pruned at the end unless a photo links to it.
            foreach (Groupmanifestlist g in photoJsonInfo.GroupManifestList ?? Enumerable.Empty<Groupmanifestlist>())
            {
                if (g != null)
                {
                    var album = this.ConvertJsonItem(g);
                    if (album != null)
                    {
                        BackupAlbumInfo photoAlbum = new BackupAlbumInfo(album);
                        albums.Add(photoAlbum);
                    }

                }
            }
            // Cloud state per photo, keyed by photo UUID and read from the backup folder. It is
            // consulted for each record below.
            Dictionary<string, PhotoSqliteInfo> photoSqliteInfo = IOSSqliteDBPraser.GetPhotoSqliteInfo(backupFolderPath);
            foreach (var file in photoJsonInfo.photo_file_path)
            {
                // Only existing files are read. A path containing the DCIM manifest name is
                // skipped, so that file is never parsed as a photo_data list.
                if (!string.IsNullOrEmpty(file) && File.Exists(file) && !file.Contains("TSDataPackage_Photo_DCIM.json"))
                {
                    // Each file holds a photo_data array in the Photo_DataV2 shape. A file that
                    // deserializes to null, or that has no photo_data, is passed over.
                    var photoJsonItem = SerializableHelper.JsonFileDerialize<PhotoFileJsonInfo>(file);
                    if (photoJsonItem == null || photoJsonItem.photo_data == null)
                        continue;
                    foreach (var it in photoJsonItem.photo_data)
                    {
                        // The sqlite row is used only when the record has a ZUUID present as a
                        // key. Otherwise sqliteCloudInfo stays null and the JSON cloud_local_state
                        // is kept.
                        var sqliteCloudInfo = it != null && it.ZUUID != null && photoSqliteInfo.ContainsKey(it.ZUUID) ? photoSqliteInfo[it.ZUUID] : null;
                        if (it != null)
                        {
                            // A missing relative path becomes an empty string, so the combined
                            // path is the backup folder itself, and File.Exists returns false for
                            // a directory. other_file_path is tested as given, without the folder
                            // prefix.
                            var oriPath = Path.Combine(backupFolderPath, it.origin_file_path ?? string.Empty);
                            var thumbPath = Path.Combine(backupFolderPath, it.thumb_file_path ?? string.Empty);
                            if (File.Exists(oriPath) || File.Exists(thumbPath)|| File.Exists(it.other_file_path))
                            {
                                if(sqliteCloudInfo!=null)
                                {
                                    // The database value replaces the JSON one before conversion,
                                    // so it decides PhotoSite in ConvertJsonItem.
                                    it.cloud_local_state = Convert.ToInt32(sqliteCloudInfo.CloudState);
                                }
                                // Conversion also links the photo into the albums built above. A
                                // null result (neither original nor thumbnail found) adds nothing.
                                var item = this.ConvertJsonItem(it, albums);
                                if (item != null)
                                {
                                    var backupInfo = new BackupPhotoInfo(item);
                                    items.Add(backupInfo);
                                }
                               
                            }
                          
                        }
                    }
                }
            }
            // Removing at index i shifts the next album into slot i, so i is stepped back to test
            // it. For example, with counts [0, 0, 2] the first two are removed in turn and the
            // third is kept.
            if (albums != null)
            {
                for (int i = 0; i < albums.Count; i++)
                {
                    var backupAlbumItem = albums[i] as BackupAlbumInfo;
                    if (backupAlbumItem.Count < 1)
                    {
                        albums.Remove(albums[i]);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the flat photo record onto PhotoInfo. UniformType starts as jpg and changes only
        /// for names ending in .heic or .gif (compared in lower case). PhotoSite is fixed to iOS,
        /// and the date string goes through TimeHelper.FormatStrToDateTime.
        /// </summary>
        private TS.Foundation.Data.Photo.PhotoInfo ConvertJsonItem(Photo_Data jsonItem)
        {
            if (jsonItem == null)
                return null;
            var photoItem = new TS.Foundation.Data.Photo.PhotoInfo();
            photoItem.Adjustments =(ulong)jsonItem.has_adjustments;

            photoItem.AdjustPath = jsonItem.mutation_backup_path;
            photoItem.DateTimeCreated = TimeHelper.FormatStrToDateTime(jsonItem.date);
            photoItem.Duration = jsonItem.duration;
            photoItem.ImageSize = jsonItem.filesize;
            photoItem.LocalPath = jsonItem.origin_file_path;
            photoItem.Path = jsonItem.other_file_path;
            photoItem.PhotoID = jsonItem.id;
            photoItem.PhotoSite = PhotoSite.iOS;
            photoItem.ThumbPath = jsonItem.thumb_file_path;
            photoItem.Title = jsonItem.name;
            photoItem.UniformType = UniformType.jpg;
            photoItem.PhotoName = jsonItem.original_file_name;
            if (!string.IsNullOrEmpty(jsonItem.name))
            {
                var name=jsonItem.name.ToLower();
                if (name != null && name.EndsWith(".heic"))
                {
                    photoItem.UniformType = UniformType.heic;
                }
                else if (name!= null && name.EndsWith(".gif"))
                {
                    photoItem.UniformType = UniformType.gif;
                }
            }
            photoItem.Uuid = jsonItem.ZUUID;
            return photoItem;
        }
        private TS.Foundation.Data.Photo.PhotoInfo ConvertJsonItem(Photo_DataV2 jsonItem, List<ISelectableItem> albums)
        {
            if (jsonItem == null)
                return null;
            // The origin path is switched to backslash separators and placed under the backup
            // folder. The record is dropped when neither that file nor thumb_file_path, tested as
            // written, exists.
            var orgPath=Path.Combine(backupFolderPath, jsonItem.origin_file_path?.Replace('/', '\\') ?? string.Empty);
            if (!File.Exists(orgPath)&&!File.Exists(jsonItem.thumb_file_path))
                return null;
            var photoItem = new TS.Foundation.Data.Photo.PhotoInfo();
            photoItem.Title = jsonItem.name;
            // LocalPath prefers the original under the backup folder, then other_file_path, then
            // the thumbnail. Path keeps the origin path exactly as it came in the JSON.
            if (File.Exists(orgPath))
            {
                photoItem.LocalPath = orgPath;
            }
            else if (File.Exists(jsonItem.other_file_path))
            {
                photoItem.LocalPath = jsonItem.other_file_path;
            }
            else
            {
                photoItem.LocalPath = jsonItem.thumb_file_path;
            }
            photoItem.Uuid = jsonItem.ZUUID;
            photoItem.ThumbPath = jsonItem.thumb_file_path;
            photoItem.Path = jsonItem.origin_file_path;
            photoItem.Duration = jsonItem.duration;
            photoItem.DataSize =(ulong)jsonItem.filesize;
            photoItem.ImageSize = (ulong)jsonItem.filesize;
            photoItem.Adjustments = (ulong)jsonItem.has_adjustments;
            photoItem.PhotoID =(ulong)jsonItem.id;
            // PhotoName falls back to the display name when no original file name was recorded.
            if (jsonItem.original_file_name != null)
            {
                photoItem.PhotoName = jsonItem.original_file_name;
            }
            else
            {
                photoItem.PhotoName = jsonItem.name;
            }
            

            // The media type comes from the name's extension, compared in lower case, so
            // "IMG.HEIC" gives heic. Any other extension leaves UniformType as the new PhotoInfo
            // holds it.
            if (!string.IsNullOrEmpty(jsonItem.name))
            {
                var name = jsonItem.name.ToLower();
                if (name != null && name.EndsWith(".heic"))
                {
                    photoItem.UniformType = UniformType.heic;
                }
                else if (name != null && name.EndsWith(".gif"))
                {
                    photoItem.UniformType = UniformType.gif;
                }
                else if (name != null && name.EndsWith(".png"))
                {
                    photoItem.UniformType = UniformType.png;
                }
                else if (name != null && name.EndsWith(".jpg"))
                {
                    photoItem.UniformType = UniformType.jpg;
                }
                else if (name != null && name.EndsWith(".mov"))
                {
                    photoItem.UniformType = UniformType.mov;
                }
            }
            // State 1 marks the photo as held on the device; any other value, 0 included, labels
            // it iCloud.
            photoItem.PhotoSite = jsonItem.cloud_local_state==1? TS.Foundation.Data.Photo.PhotoSite.iOS : TS.Foundation.Data.Photo.PhotoSite.iCloud;
            // Each non-empty UUID in Group is matched to the first album with that UUID. The photo
            // is added to that album, both its counts rise by one, and its thumbnail becomes this
            // photo's, so the last linked photo supplies the album thumbnail. AlbumUuids records
            // each matched album's type. A UUID listed twice adds the photo to the album twice but
            // keeps one dictionary entry, and UUIDs with no album are ignored.
            if (jsonItem.Group != null)
            {
                photoItem.AlbumUuids = new Dictionary<string, PhotoAlbumType>();
                foreach (var groupItem in jsonItem.Group)
                {
                    if (!string.IsNullOrEmpty(groupItem))
                    {
                        var item = albums.FirstOrDefault(x => (x as BackupAlbumInfo)?.Album.AlbumUUID == groupItem);
                        if (item != null)
                        {
                            var photoAlbum=item as BackupAlbumInfo;
                            photoAlbum.Album.Photos.Add(photoItem);
                            photoAlbum.Album.PhotosCount++;
                            photoAlbum.Count++;
                            photoAlbum.ThumbnailPath = photoItem.ThumbPath;
                            photoItem.AlbumUuids[photoAlbum.Album.AlbumUUID] = photoAlbum.Album.AlbumType;
                        }
                    }
                }
            }
            photoItem.DateTimeCreated = TimeHelper.FormatStrToDateTime(jsonItem.date);
            return photoItem;
        }


        /// <summary>
        /// Creates an album with an empty Photos list and a PhotosCount of zero, so photo linking
        /// can append to it and count up from nothing. The numeric Type is cast straight to
        /// PhotoAlbumType.
        /// </summary>
        private TS.Foundation.Data.Photo.PhotoAlbum ConvertJsonItem(Groupmanifestlist jsonItem)
        {
            if (jsonItem == null)
                return null;
            var albumItem = new TS.Foundation.Data.Photo.PhotoAlbum();
            albumItem.AlbumType = (TS.Foundation.Data.Photo.PhotoAlbumType)jsonItem.Type;
            albumItem.AlbumID =(ulong)jsonItem.ID;
            albumItem.AlbumName = jsonItem.Title;
            albumItem.AlbumUUID = jsonItem.ZUUID;
            albumItem.Photos = new List<TS.Foundation.Data.Photo.PhotoInfo>();
            albumItem.PhotosCount = 0;
            return albumItem;
        }

        #region Json info
        /// <summary>
        /// Top-level manifest: the album groups, plus the paths of the files that hold the photo
        /// records.
        /// </summary>
        public class PhotoCallBackJsonInfo
        {
            public Groupmanifestlist[] GroupManifestList { get; set; }
            public string[] photo_file_path { get; set; }
            public int photos_num { get; set; }
        }

        public class Groupmanifestlist
        {
            public int ID { get; set; }
            public string Title { get; set; }
            public int Type { get; set; }
            public string ZUUID { get; set; }
        }


        public class PhotoFileJsonInfo
        {
            public Photo_DataV2[] photo_data { get; set; }
        }



        public class Photo_Data
        {
            public string ZUUID { get; set; }
            public string date { get; set; }
            public float duration { get; set; }
            public int favorite { get; set; }
            public ulong filesize { get; set; }
            public int has_adjustments { get; set; }
            public ulong id { get; set; }
            public int is_deleted { get; set; }
            public int is_video { get; set; }
            public int kindsubtype { get; set; }
            public string name { get; set; }
            public string origin_file_id { get; set; }
            public string origin_file_path { get; set; }
            public string original_file_name { get; set; }
            public string other_file_path { get; set; }
            public string path { get; set; }
            public string thumb_file_id { get; set; }
            public string thumb_file_path { get; set; }
            public int type { get; set; }
            public string tag { get; set; }
            public string mutation_backup_path { get; set; }
            public string mutation_device_path { get; set; }
        }


        /// <summary>
        /// One photo record as stored in the photo files. Group lists the UUIDs of its albums, and
        /// cloud_local_state may be overwritten from the sqlite data before conversion.
        /// </summary>
        public class Photo_DataV2
        {
            public string[] Group { get; set; }
            public string ZUUID { get; set; }
            public string adjusted_pic_type { get; set; }
            public int cloud_local_state { get; set; }
            public string date { get; set; }
            public float duration { get; set; }
            public long filesize { get; set; }
            public int has_adjustments { get; set; }
            public int id { get; set; }
            public string name { get; set; }
            public string origin_file_id { get; set; }
            public string origin_file_path { get; set; }
            public string original_file_name { get; set; }
            public string other_file_path { get; set; }
            public string path { get; set; }
            public string tag { get; set; }
            public string thumb_file_id { get; set; }
            public string thumb_file_path { get; set; }
            public string mutation_backup_path { get; set; }
            public string mutation_device_path { get; set; }
            public int favorite { get; set; }
            public int is_deleted { get; set; }
            public int kind { get; set; }
            public int kindsubtype { get; set; }
            public int type { get; set; }
        }
        #endregion
    }

    /// <summary>
    /// Reads the second manifest format. Here album metadata and photo-to-album pairs are given as
    /// strings, and each listed file holds a bare array of TSPhotoInfoV2 records.
    /// </summary>
    public class TSPhotoParse : DataParseBase
    {
        public override void ParseJsonInfo(string info, List<ISelectableItem> items,List<ISelectableItem> albums)
        {
            if (string.IsNullOrEmpty(info))
                return;

            TSPhotoPhotoCallBackJsonInfo photoJsonInfo = null;
            try
            {
                // A failure is logged with the raw JSON and leaves photoJsonInfo null, returning
                // before anything is added; a manifest without photo_file_path returns the same
                // way.
                photoJsonInfo = SerializableHelper.JsonDerialize<TSPhotoPhotoCallBackJsonInfo>(info);
            }
            catch (Exception ex)
            {
                LoggerHelper.Error("TSPhotoParse.ParseJsonInfo, Exeception info:", ex);
                LoggerHelper.Info("TSPhotoParse.ParseJsonInfo, json info = " + info);
            }
            if (photoJsonInfo == null || photoJsonInfo.photo_file_path == null)
                return;
            if(photoJsonInfo.AlbumInfo!=null)
            {
                foreach(var it in photoJsonInfo.AlbumInfo)
                {
                    PhotoAlbum AlbumTitle = new PhotoAlbum();
                    // ID and Type arrive as strings. A value that does not parse as an unsigned
                    // number is ignored and leaves that property at its default.
                    try { AlbumTitle.AlbumID = UInt64.Parse(it.ID); } catch { }
                    AlbumTitle.AlbumName = it.Title;
                    try {
                        AlbumTitle.AlbumType =(PhotoAlbumType)UInt64.Parse(it.Type); } catch { }
                    AlbumTitle.AlbumUUID = it.UUID;
               
                   
                    AlbumTitle.Photos = new List<TS.Foundation.Data.Photo.PhotoInfo>();
                    // An album whose UUID is already in the list, from an earlier call or an
                    // earlier entry here, is not added a second time.
                    var album=albums.FirstOrDefault(x => (x as BackupAlbumInfo)?.Album.AlbumUUID == AlbumTitle.AlbumUUID);
                    if (album == null)
                    {
                        BackupAlbumInfo photoAlbum = new BackupAlbumInfo(AlbumTitle);
                        albums.Add(photoAlbum);
                    }
                   
                }
            }
            foreach (var file in photoJsonInfo.photo_file_path)
            {
                if (!string.IsNullOrEmpty(file) && File.Exists(file))
                {
                    // Each listed file is a JSON array of TSPhotoInfoV2; a file that yields null
                    // is skipped.
                    var photoItem = SerializableHelper.JsonFileDerialize<TSPhotoInfoV2[]>(file);
                    if (photoItem == null)
                        continue;
                    foreach (var items2 in photoItem)
                    {
                        BackupPhotoInfo backupInfo = null;
                        // A record is kept only when it is non-null and its file_name names an
                        // existing file.
                        if (items2 != null && File.Exists(items2.file_name))
                        {
                            // Conversion links the photo into the albums named in its
                            // album_uuid_list. The AlbumAsset pairs below can link it to an album
                            // again.
                            var item = this.ConvertJsonItem(items2, albums);
                            if (item != null)
                            {
                                backupInfo = new BackupPhotoInfo(item);
                                items.Add(backupInfo);
                                if (photoJsonInfo.AlbumAsset != null)
                                {
                                    // Pairs are matched by comparing the string PhotoID with the
                                    // decimal text of the converted id, so id 42 matches "42" but
                                    // not "042".
                                    var albumAsset = photoJsonInfo.AlbumAsset.Where(x => x?.PhotoID == backupInfo.Photo.PhotoID.ToString());
                                    if (albumAsset != null)
                                    {
                                        foreach (var albumAssetItem in albumAsset)
                                        {
                                            var albumItem = albums.FirstOrDefault(x => (x as BackupAlbumInfo)?.Album.AlbumUUID == albumAssetItem.AlbumUUID);
                                            if (albumItem != null)
                                            {
                                                // The photo is counted too, so this membership also
                                                // keeps the album from being removed below.
                                                if ((albumItem as BackupAlbumInfo).Album.Photos == null)
                                                    (albumItem as BackupAlbumInfo).Album.Photos = new List<PhotoInfo>();
                                                (albumItem as BackupAlbumInfo).Album.Photos.Add(item);
                                                (albumItem as BackupAlbumInfo).Album.PhotosCount++;
                                                (albumItem as BackupAlbumInfo).Count++;
                                            }
                                        }
                                    }
                                }
                            }
                           
                        }
                       
                    }
                }
            }
            // Same backward step as in PhotoParse: after a removal, i is decreased so the album
            // that moved into slot i is tested too.
            if (albums != null)
            {
                for (int i = 0; i < albums.Count; i++)
                {
                    var backupAlbumItem = albums[i] as BackupAlbumInfo;
                    if (backupAlbumItem.Count<1)
                    {
                        albums.Remove(albums[i]);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the all-string record layout. Each numeric field is parsed on its own, and one that
        /// fails to parse leaves just that property at its default while the rest are still filled.
        /// LocalPath and Path both take Filename, and Datetime is read as a timestamp string.
        /// </summary>
        private TS.Foundation.Data.Photo.PhotoInfo ConvertJsonItem(TSPhotoInfo jsonItem)
        {
            if (jsonItem == null)
                return null;
            var photoItem = new  TS.Foundation.Data.Photo.PhotoInfo();
            photoItem.DateTimeCreated = TimeHelper.StrTimeStampToDatetime(jsonItem.Datetime);
            try
            {
                photoItem.Duration = double.Parse(jsonItem.Duration);
            }
            catch { }
            try
            {
                photoItem.ImageSize = UInt64.Parse(jsonItem.Size);
            }
            catch { }
            photoItem.LocalPath = jsonItem.Filename;
            photoItem.Path = jsonItem.Filename;
            try
            {
                photoItem.PhotoID =UInt64.Parse(jsonItem.ID);
            }
            catch { }
            try
            {
                photoItem.PhotoSite =(PhotoSite)UInt64.Parse(jsonItem.PhotoType);
            }
            catch { }
             photoItem.ThumbPath = jsonItem.ThumbFilename;
            photoItem.Title = jsonItem.Title;
            try
            {
                photoItem.UniformType = (UniformType)UInt64.Parse(jsonItem.UniformType);
            }
            catch { }
            try
            {
                photoItem.AlbumType = (PhotoAlbumType)UInt64.Parse(jsonItem.AlbumTypes);
            }
            catch { }
            return photoItem;
        }

        /// <summary>
        /// Maps one record from the photo files. file_name serves as both LocalPath and Path, and
        /// size fills both DataSize and ImageSize. datetime is kept raw in DateCreated and also
        /// converted for DateTimeCreated, and PhotoSite is always iOS here.
        /// </summary>
        private TS.Foundation.Data.Photo.PhotoInfo ConvertJsonItem(TSPhotoInfoV2 jsonItem,List<ISelectableItem> albums)
        {
            if (jsonItem == null)
                return null;
            var photoItem = new TS.Foundation.Data.Photo.PhotoInfo();
            photoItem.Title = jsonItem.title;
            photoItem.LocalPath = jsonItem.file_name;
            photoItem.Path = jsonItem.file_name;
            photoItem.DataSize = (ulong)jsonItem.size;
            photoItem.ImageSize =(ulong)jsonItem.size;
            photoItem.DateCreated = jsonItem.datetime;
            photoItem.DateTimeCreated = TimeHelper.DoubleTimeStampToDateTime(jsonItem.datetime);
            photoItem.PhotoID = (ulong)jsonItem.id;
            // Same extension rule as in PhotoParse, applied to title; other extensions leave
            // UniformType untouched.
            if (!string.IsNullOrEmpty(jsonItem.title))
            {
                var name = jsonItem.title.ToLower();
                if (name != null && name.EndsWith(".heic"))
                {
                    photoItem.UniformType = UniformType.heic;
                }
                else if (name != null && name.EndsWith(".gif"))
                {
                    photoItem.UniformType = UniformType.gif;
                }
                else if (name != null && name.EndsWith(".png"))
                {
                    photoItem.UniformType = UniformType.png;
                }
                else if (name != null && name.EndsWith(".jpg"))
                {
                    photoItem.UniformType = UniformType.jpg;
                }
                else if (name != null && name.EndsWith(".mov"))
                {
                    photoItem.UniformType = UniformType.mov;
                }
            }
            photoItem.PhotoSite = PhotoSite.iOS;
            // Linking follows the rules used in PhotoParse, except that the album thumbnail
            // changes only when this photo has a ThumbPath.
            if (jsonItem.album_uuid_list != null)
            {
                photoItem.AlbumUuids = new Dictionary<string, PhotoAlbumType>();
                foreach (var albumItem in jsonItem.album_uuid_list)
                {
                    if (!string.IsNullOrEmpty(albumItem))
                    {
                        var item = albums.FirstOrDefault(x => (x as BackupAlbumInfo)?.Album.AlbumUUID == albumItem);
                        if (item != null)
                        {
                            var album = item as BackupAlbumInfo;
                            album.Album.Photos.Add(photoItem);
                            album.Album.PhotosCount++;
                            album.Count++;
                            if (photoItem.ThumbPath != null)
                            {
                                album.ThumbnailPath = photoItem.ThumbPath;
                            }
                            photoItem.AlbumUuids[album.Album.AlbumUUID] = album.Album.AlbumType;
                        }
                    }
                }
            }
            return photoItem;
        }
        #region Json info
        /// <summary>
        /// Top-level manifest for this format. AlbumAsset pairs an album UUID with a photo id, both
        /// as strings.
        /// </summary>
        public class TSPhotoPhotoCallBackJsonInfo
        {
            public Albumasset[] AlbumAsset { get; set; }
            public Albuminfo[] AlbumInfo { get; set; }
            public string[] photo_file_path { get; set; }
            public int photos_num { get; set; }
        }

        public class Albumasset
        {
            public string AlbumUUID { get; set; }
            public string PhotoID { get; set; }
        }

        public class Albuminfo
        {
            public string ID { get; set; }
            public string Title { get; set; }
            public string Type { get; set; }
            public string UUID { get; set; }
        }
        /// <summary>
        /// Record layout with every value as a string, handled by the ConvertJsonItem overload that
        /// parses each field separately.
        /// </summary>
        public class TSPhotoInfo
        {
            public string AlbumTypes { get; set; }

            public string Datetime { get; set; }

            public string Duration { get; set; }

            public string Filename { get; set; }

            public string ID { get; set; }

            public string PhotoType { get; set; }

            public string Size { get; set; }

            public string Title { get; set; }

            public string UniformType { get; set; }
            public string ThumbFilename { get; set; }
        }

        /// <summary>
        /// Record layout read from each photo file. datetime is a numeric timestamp, and
        /// album_uuid_list names the albums the photo is linked to.
        /// </summary>
        public class TSPhotoInfoV2
        {
            public int album_types { get; set; }

            public string[] album_uuid_list { get; set; }

            public long datetime { get; set; }

            public string file_name { get; set; }

            public long id { get; set; }

            public int photo_type { get; set; }

            public int size { get; set; }

            public string title { get; set; }

            public int unifom_type { get; set; }
        }
        #endregion
    }
}
