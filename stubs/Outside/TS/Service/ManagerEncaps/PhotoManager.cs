// Stand-in for the maker's TS.Service.ManagerEncaps.PhotoManager (not published): keeps each device's albums and photos
// (with their bytes) in memory. ImportPhotos puts files into the album given as companion-app photos (AlbumType bit 2,
// deleted by PhotoID); ImportPhotosByApp puts them into the camera roll (deleted by Uuid). GetAll* traverse the device of
// the last Refresh and hand out copies. The companion app counts as mounted (5) once the device has any app installed
// through the AppManager stand-in, else as missing (0).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation.Data.App;
using TS.Foundation.Data.Photo;
using TS.Foundation.Message.Photo;

namespace TS.Service.ManagerEncaps
{
    public class PhotoManager
    {
        private const string CameraRollUuid = "CameraRoll";

        private class Library
        {
            public List<PhotoAlbum> Albums = new List<PhotoAlbum>();
            public Dictionary<PhotoInfo, byte[]> Photos = new Dictionary<PhotoInfo, byte[]>();
            public List<PhotoInfo> RecentlyDeleted = new List<PhotoInfo>();
            public ulong NextId = 1;
        }

        private readonly Dictionary<string, Library> _devices = new Dictionary<string, Library>();
        private string _current;
        private volatile bool _cancel;

        public event Action<AlbumTraversingMessage> ActionAlbumTraversing;
        public event Action<PhotoTraversingMessage> ActionPhotoTraversing;
        public event Action<PhotoDeletingMessage> ActionPhotoDeleting;
        public event Action<PhotoDeleteFailedMessage> ActionPhotoDeleteFailed;
        public event Action<PhotoDeleteSucceedMessage> ActionPhotoDeleteSucceed;
        public event Action<object> ActionPhotoDeleteFinish;
        public event Action<PhotoExportingMessage> ActionPhotoExporting;
        public event Action<PhotoExportFailedMessage> ActionPhotoExportFailed;
        public event Action<PhotoExportSuccessMessage> ActionPhotoExportSucceed;
        public event Action<object> ActionPhotoExportFinish;
        public event Action<PhotoImportingMessage> ActionPhotoImporting;
        public event Action<PhotoImportFailedMessage> ActionPhotoImportFailed;
        public event Action<PhotoImportSucceedMessage> ActionPhotoImportSucceed;
        public event Action<object> ActionPhotoImportFinish;

        public int IsAppOpened(string deviceId)
        {
            List<AppInfoWrapper> apps = new List<AppInfoWrapper>();
            IoC.GetOrNewSigton<AppManager>(true).GetApplications(deviceId, ref apps, false);
            return apps.Count > 0 ? 5 : 0;
        }

        public void SetProductVersionAndType(string deviceId)
        {
        }

        public int Refresh(string deviceId)
        {
            _current = deviceId;
            _cancel = false;
            return 0;
        }

        public int GetAllAlbumInfo()
        {
            foreach (PhotoAlbum album in DeviceStore.Of(_devices, _current).Albums.Where(o => !_cancel))
            {
                ActionAlbumTraversing?.Invoke(new AlbumTraversingMessage { Info = new PhotoAlbum { AlbumUUID = album.AlbumUUID, AlbumType = album.AlbumType, ThumPaths = new List<string>() } });
            }
            return 0;
        }

        public int GetAllPhotoInfo()
        {
            foreach (PhotoInfo photo in DeviceStore.Of(_devices, _current).Photos.Keys.Where(o => !_cancel))
            {
                ActionPhotoTraversing?.Invoke(new PhotoTraversingMessage { Info = new PhotoInfo { Uuid = photo.Uuid, PhotoID = photo.PhotoID, AlbumType = photo.AlbumType, Albums = photo.Albums.ToList(), Path = photo.Path, ThumbPath = photo.Path } });
            }
            return 0;
        }

        private int Import(string deviceId, string[] files, string albumUuid, PhotoAlbumType type)
        {
            _cancel = false;
            Library library = DeviceStore.Of(_devices, deviceId);
            PhotoAlbum album = library.Albums.FirstOrDefault(o => o.AlbumUUID == albumUuid);
            if (album == null)
            {
                library.Albums.Add(album = new PhotoAlbum { AlbumUUID = albumUuid, AlbumType = type, ThumPaths = new List<string>() });
            }
            var finish = new PhotoImportFinishMessage();
            foreach (string file in files.Where(o => !_cancel))
            {
                if (!File.Exists(file))
                {
                    finish.ImportedFail++;
                    ActionPhotoImportFailed?.Invoke(new PhotoImportFailedMessage { FileName = file });
                    continue;
                }
                byte[] data = File.ReadAllBytes(file);
                ulong id = library.NextId++;
                var photo = new PhotoInfo { Uuid = Guid.NewGuid().ToString().ToUpperInvariant(), PhotoID = id, AlbumType = type, Albums = new List<PhotoAlbum> { album }, Path = "/DCIM/100APPLE/" + id + Path.GetExtension(file) };
                library.Photos.Add(photo, data);
                finish.ImportedSuccess++;
                ActionPhotoImporting?.Invoke(new PhotoImportingMessage { CurrentSize = data.Length, CurrentTotalSize = data.Length });
                ActionPhotoImportSucceed?.Invoke(new PhotoImportSucceedMessage());
            }
            ActionPhotoImportFinish?.Invoke(finish);
            return finish.ImportedFail == 0 ? 0 : 100000;
        }

        public int ImportPhotos(string deviceId, string[] files, int count, string albumUuid)
        {
            return Import(deviceId, files, albumUuid, PhotoAlbumType.AppAlbum);
        }

        public int ImportPhotosByApp(string deviceId, string[] files, int count)
        {
            return Import(deviceId, files, CameraRollUuid, PhotoAlbumType.CameraRoll);
        }

        /// <summary>Writes the photo stored at each device path to the local path at the same index.</summary>
        public int ExportPhotos(string deviceId, string[] localPaths, string[] remotePaths, int count)
        {
            _cancel = false;
            Library library = DeviceStore.Of(_devices, deviceId);
            int failed = 0;
            for (int i = 0; i < remotePaths.Length && !_cancel; i++)
            {
                KeyValuePair<PhotoInfo, byte[]> photo = library.Photos.FirstOrDefault(o => o.Key.Path == remotePaths[i]);
                if (photo.Key == null)
                {
                    failed++;
                    ActionPhotoExportFailed?.Invoke(new PhotoExportFailedMessage());
                    continue;
                }
                File.WriteAllBytes(localPaths[i], photo.Value);
                ActionPhotoExporting?.Invoke(new PhotoExportingMessage { CurrentSize = photo.Value.Length, CurrentTotalSize = photo.Value.Length });
                ActionPhotoExportSucceed?.Invoke(new PhotoExportSuccessMessage());
            }
            ActionPhotoExportFinish?.Invoke(null);
            return failed == 0 ? 0 : 100000;
        }

        /// <summary>Removes each photo whose key matches an id, raising Deleting, Succeed or Failed, then Finish with the counts.</summary>
        private int Delete(string deviceId, IEnumerable<string> ids, Func<PhotoInfo, string> key, List<PhotoInfo> from, List<PhotoInfo> to)
        {
            _cancel = false;
            Library library = DeviceStore.Of(_devices, deviceId);
            var finish = new PhotoDeleteFinishMessage();
            foreach (string id in ids.Where(o => !_cancel))
            {
                PhotoInfo photo = (from ?? library.Photos.Keys.ToList()).FirstOrDefault(o => key(o) == id);
                if (photo == null)
                {
                    finish.DeletedFail++;
                    ActionPhotoDeleteFailed?.Invoke(new PhotoDeleteFailedMessage());
                    continue;
                }
                if (from == null)
                {
                    library.Photos.Remove(photo);
                }
                from?.Remove(photo);
                to?.Add(photo);
                finish.DeletedSuccess++;
                ActionPhotoDeleteSucceed?.Invoke(new PhotoDeleteSucceedMessage());
                ActionPhotoDeleting?.Invoke(new PhotoDeletingMessage { Count = (int)finish.DeletedSuccess });
            }
            ActionPhotoDeleteFinish?.Invoke(finish);
            return finish.DeletedFail == 0 ? 0 : 100000;
        }

        public int DeletePhotos(string deviceId, string[] ids, int count, int albumType, string albumUuid)
        {
            return Delete(deviceId, ids, o => o.Albums.Exists(k => k.AlbumUUID == albumUuid) ? ((albumType & 2) == 2 ? o.PhotoID.ToString() : o.Uuid) : null, null, null);
        }

        public int DeletePhotosByApp(string deviceId, string[] uuids, int count)
        {
            return Delete(deviceId, uuids, o => o.Uuid, null, null);
        }

        /// <summary>Moves camera-roll photos and videos to the device's recently-deleted list.</summary>
        public int DeleteCameraRollPhotoToRecentlyDeleted(string deviceId, string[] photoUuids, string[] videoUuids)
        {
            return Delete(deviceId, (photoUuids ?? new string[0]).Concat(videoUuids ?? new string[0]), o => o.Uuid, null, DeviceStore.Of(_devices, deviceId).RecentlyDeleted);
        }

        public int DeletePhotoFromRecentlyDeleted(string deviceId, string[] photoUuids, string[] videoUuids)
        {
            return Delete(deviceId, (photoUuids ?? new string[0]).Concat(videoUuids ?? new string[0]), o => o.Uuid, DeviceStore.Of(_devices, deviceId).RecentlyDeleted, null);
        }

        /// <summary>Deletes the albums; their photos stay in the library.</summary>
        public int DeleteAlbums(string deviceId, string[] albumUuids, int count)
        {
            Library library = DeviceStore.Of(_devices, deviceId);
            int deleted = library.Albums.RemoveAll(o => albumUuids.Contains(o.AlbumUUID));
            library.Photos.Keys.ToList().ForEach(o => o.Albums.RemoveAll(k => albumUuids.Contains(k.AlbumUUID)));
            ActionPhotoDeleteFinish?.Invoke(new PhotoDeleteFinishMessage { DeletedSuccess = deleted, DeletedFail = albumUuids.Length - deleted });
            return deleted == albumUuids.Length ? 0 : 100000;
        }

        public void CancelOperation(PhotoOperationType type)
        {
            _cancel = true;
        }

        public void StopPhotos(string deviceId)
        {
            _cancel = true;
        }
    }
}
