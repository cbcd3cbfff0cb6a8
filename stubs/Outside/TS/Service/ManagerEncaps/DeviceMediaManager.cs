// Stand-in for the maker's TS.Service.ManagerEncaps.DeviceMediaManager (not published): keeps each device's media
// items and playlists in memory. Added files are read from this PC and stored under /iTunes_Control/Music/ (in the
// device's files too); a query for a family of kinds finds each kind in it. Queries
// raise Started, one Next per item (again per playlist holding it) and hand out copies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Foundation.Message;
using TS.Foundation.Message.Media;

namespace TS.Service.ManagerEncaps
{
    public class DeviceMediaManager : IDeviceMediaManager
    {
        private class Library
        {
            public List<DeviceMediaItem> Items = new List<DeviceMediaItem>();
            public Dictionary<DeviceMediaPlaylist, int> Playlists = new Dictionary<DeviceMediaPlaylist, int>();
            public long NextId = 1;
        }

        private readonly Dictionary<string, Library> _devices = new Dictionary<string, Library>();

        public event Action<AddDeviceItemSuccessMessage> ActionAddDeviceItemSuccess;
        public event Action<AddDeviceItemFailureMessage> ActionAddDeviceItemFailure;
        public event Action<AddDeviceMediaItemProgressMessage> ActionAddDeviceMediaItemProgress;
        public event Action<QueryDeviceItemStartedMessage> ActionQueryDeviceItemStarted;
        public event Action<QueryDeviceItemNextMessage> ActionQueryDeviceItemNext;
        public event Action<QueryDeviceItemFailureMessage> ActionQueryDeviceItemFailure;
        public event Action<QueryDevicePlaylistStartedMessage> ActionQueryDevicePlaylistStarted;
        public event Action<QueryDevicePlaylistNextMessage> ActionQueryDevicePlaylistNext;
        public event Action<QueryDevicePlaylistFailureMessage> ActionQueryDevicePlaylistFailure;

        /// <summary>
        /// A query for a kind finds that kind and, for a family of kinds (MediaType bits), each kind in it.
        /// </summary>
        private static bool Matches(int itemType, int queryType)
        {
            return itemType == queryType || (itemType & queryType) != 0;
        }

        private static DeviceMediaItem Copy(DeviceMediaItem item)
        {
            return new DeviceMediaItem { Id = item.Id, FilePath = item.FilePath, FileSize = item.FileSize, MediaType = item.MediaType };
        }

        private DeviceMediaPlaylist Playlist(string deviceId, int type, long playlistId)
        {
            return DeviceStore.Of(_devices, deviceId).Playlists.FirstOrDefault(o => o.Key.Id == playlistId && o.Value == type).Key;
        }

        /// <summary>Returns 0 when every file was added, else 100000; each file raises Progress and Success, or Failure.</summary>
        public int AddMediaItem(string deviceId, int type, long playlistId, string[] files)
        {
            Library library = DeviceStore.Of(_devices, deviceId);
            int failed = 0;
            for (int i = 0; i < files.Length; i++)
            {
                if (!File.Exists(files[i]))
                {
                    failed++;
                    ActionAddDeviceItemFailure?.Invoke(new AddDeviceItemFailureMessage { ErrorCode = 100010 });
                    continue;
                }
                long size = new FileInfo(files[i]).Length;
                var item = new DeviceMediaItem { Id = library.NextId++, FilePath = "/iTunes_Control/Music/" + Path.GetFileName(files[i]), FileSize = size, MediaType = (MediaType)type };
                library.Items.Add(item);
                new FileManager().PutFileData(deviceId, item.FilePath, File.ReadAllBytes(files[i]), size);
                Playlist(deviceId, type, playlistId)?.Medias.Add(item);
                ActionAddDeviceMediaItemProgress?.Invoke(new AddDeviceMediaItemProgressMessage { progressInfo = new ProgressInfo { Number = i + 1, Percent = 100, TotalSize = size, UploadSize = size } });
                ActionAddDeviceItemSuccess?.Invoke(new AddDeviceItemSuccessMessage { MediaFile = files[i], MediaID = item.Id });
            }
            return failed == 0 ? 0 : 100000;
        }

        public int QueryMediaItem(string deviceId, int type)
        {
            Library library = DeviceStore.Of(_devices, deviceId);
            List<DeviceMediaItem> items = library.Items.Where(o => Matches((int)o.MediaType, type)).ToList();
            ActionQueryDeviceItemStarted?.Invoke(new QueryDeviceItemStartedMessage { QueryType = (MediaType)type, TotalCount = items.Count });
            foreach (DeviceMediaItem item in items)
            {
                ActionQueryDeviceItemNext?.Invoke(new QueryDeviceItemNextMessage { Item = Copy(item) });
                foreach (DeviceMediaPlaylist playlist in library.Playlists.Keys.Where(o => o.Medias.Contains(item)))
                {
                    ActionQueryDeviceItemNext?.Invoke(new QueryDeviceItemNextMessage { Item = Copy(item), PlaylistId = playlist.Id });
                }
            }
            return 0;
        }

        public int QueryMediaPlaylist(string deviceId, int type)
        {
            List<DeviceMediaPlaylist> playlists = DeviceStore.Of(_devices, deviceId).Playlists.Where(o => Matches(o.Value, type)).Select(o => o.Key).ToList();
            ActionQueryDevicePlaylistStarted?.Invoke(new QueryDevicePlaylistStartedMessage { TotalCount = playlists.Count });
            playlists.ForEach(o => ActionQueryDevicePlaylistNext?.Invoke(new QueryDevicePlaylistNextMessage { Item = new DeviceMediaPlaylist { Id = o.Id, Name = o.Name } }));
            return 0;
        }

        public int AddMediaPlaylist(string deviceId, int type, string title, ref long playlistId)
        {
            Library library = DeviceStore.Of(_devices, deviceId);
            playlistId = library.NextId++;
            library.Playlists.Add(new DeviceMediaPlaylist { Id = playlistId, Name = title, Medias = new List<DeviceMediaItem>() }, type);
            return 0;
        }

        public int AddMultipleMediaPlaylist(string deviceId, int type, List<string> titles, ref List<long> playlistIds)
        {
            foreach (string title in titles)
            {
                long id = 0;
                AddMediaPlaylist(deviceId, type, title, ref id);
                playlistIds.Add(id);
            }
            return 0;
        }

        public int RenameMediaPlaylist(string deviceId, int type, long playlistId, string title)
        {
            DeviceMediaPlaylist playlist = Playlist(deviceId, type, playlistId);
            if (playlist == null)
            {
                return 100000;
            }
            playlist.Name = title;
            return 0;
        }

        public int RemoveMediaPlaylist(string deviceId, int type, long playlistId)
        {
            DeviceMediaPlaylist playlist = Playlist(deviceId, type, playlistId);
            return playlist != null && DeviceStore.Of(_devices, deviceId).Playlists.Remove(playlist) ? 0 : 100000;
        }

        /// <summary>Adds the items with the ids given to the playlist; unknown ids give 100000.</summary>
        public int AddMediaItemToPlaylist(string deviceId, int type, long playlistId, List<long> mediaIds, string title)
        {
            DeviceMediaPlaylist playlist = Playlist(deviceId, type, playlistId);
            List<DeviceMediaItem> items = DeviceStore.Of(_devices, deviceId).Items.Where(o => mediaIds.Contains(o.Id)).ToList();
            if (playlist == null || items.Count != mediaIds.Distinct().Count())
            {
                return 100000;
            }
            playlist.Medias.AddRange(items.Except(playlist.Medias));
            return 0;
        }

        public int AddMediaItemToMultiplePlaylist(string deviceId, int type, List<long> playlistIds, List<List<long>> mediaIds)
        {
            int result = 0;
            for (int i = 0; i < playlistIds.Count && i < mediaIds.Count; i++)
            {
                result |= AddMediaItemToPlaylist(deviceId, type, playlistIds[i], mediaIds[i], null);
            }
            return result;
        }

        /// <summary>The playlist then holds exactly the items with the ids given.</summary>
        public int UpdateMediaItemToPlaylist(string deviceId, int type, List<long> mediaIds, long playlistId)
        {
            DeviceMediaPlaylist playlist = Playlist(deviceId, type, playlistId);
            if (playlist == null)
            {
                return 100000;
            }
            playlist.Medias.Clear();
            return AddMediaItemToPlaylist(deviceId, type, playlistId, mediaIds, null);
        }

        public int RemoveMediaItem(string deviceId, int type, List<long> ids)
        {
            Library library = DeviceStore.Of(_devices, deviceId);
            int removed = library.Items.RemoveAll(o => (int)o.MediaType == type && ids.Contains(o.Id));
            foreach (DeviceMediaPlaylist playlist in library.Playlists.Keys)
            {
                playlist.Medias.RemoveAll(o => ids.Contains(o.Id));
            }
            return removed == ids.Distinct().Count() ? 0 : 100000;
        }

        /// <summary>Reads what this PC knows of a local media file: its size.</summary>
        public bool GetMediaInfo(int type, string localPath, out DeviceMediaItem item)
        {
            item = File.Exists(localPath) ? new DeviceMediaItem { FilePath = localPath, FileSize = new FileInfo(localPath).Length, MediaType = (MediaType)type } : null;
            return item != null;
        }

        bool IDeviceMediaManager.GetMediaInfo(int type, string localPath, ref DeviceMediaItem item)
        {
            DeviceMediaItem found;
            if (!GetMediaInfo(type, localPath, out found))
            {
                return false;
            }
            item.FilePath = found.FilePath;
            item.FileSize = found.FileSize;
            item.MediaType = found.MediaType;
            return true;
        }

        /// <summary>The stand-in device keeps no thumbnails: always 100000.</summary>
        public int GetMediaThumbnail(string deviceId, int type, string mediaFile, out byte[] data, out int rotation)
        {
            data = null;
            rotation = 0;
            return 100000;
        }

        /// <summary>Each call finishes before it returns, so there is nothing to cancel.</summary>
        public void CancelOperation()
        {
        }
    }
}
