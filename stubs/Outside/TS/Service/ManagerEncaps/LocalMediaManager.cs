// Stand-in for the maker's TS.Service.ManagerEncaps.LocalMediaManager (not published): keeps this PC's media library in
// memory. Items point at files on this PC; each media type has one ALL playlist (every item of the type) besides the
// NORMAL playlists made with AddMediaPlaylist. Queries raise Started, Next (copies) and Completed, or Failure.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Foundation.Message;
using TS.Foundation.Message.Media;

namespace TS.Service.ManagerEncaps
{
    public class LocalMediaManager
    {
        private readonly Dictionary<LocalMediaItem, int> _items = new Dictionary<LocalMediaItem, int>();
        private readonly Dictionary<LocalMediaPlaylist, int> _playlists = new Dictionary<LocalMediaPlaylist, int>();
        private int _nextId = 1;

        public event Action<AddLocalItemSuccessMessage> ActionAddLocalItemSuccess;
        public event Action<AddLocalItemFailureMessage> ActionAddLocalItemFailure;
        public event Action<QueryLocalItemStartedMessage> ActionQueryLocalItemStarted;
        public event Action<QueryLocalItemNextMessage> ActionQueryLocalItemNext;
        public event Action<QueryLocalItemFailureMessage> ActionQueryLocalItemFailure;
        public event Action<QueryLocalItemCompletedMessage> ActionQueryLocalItemCompleted;
        public event Action<QueryLocalPlaylistStartedMessage> ActionQueryLocalPlaylistStarted;
        public event Action<QueryLocalPlaylistNextMessage> ActionQueryLocalPlaylistNext;
        public event Action<QueryLocalPlaylistFailureMessage> ActionQueryLocalPlaylistFailure;
        public event Action<QueryLocalPlaylistCompletedMessage> ActionQueryLocalPlaylistCompleted;

        private LocalMediaPlaylist NewPlaylist(int mediaType, string title, MediaPlaylistType type)
        {
            var playlist = new LocalMediaPlaylist { Id = _nextId++, Name = title, PlaylistType = type, Medias = new List<LocalMediaItem>() };
            _playlists.Add(playlist, mediaType);
            return playlist;
        }

        private List<LocalMediaItem> ItemsOf(LocalMediaPlaylist playlist)
        {
            return playlist.PlaylistType == MediaPlaylistType.ALL ? _items.Where(o => o.Value == _playlists[playlist]).Select(o => o.Key).ToList() : playlist.Medias;
        }

        private static LocalMediaItem Copy(LocalMediaItem item)
        {
            return new LocalMediaItem { Id = item.Id, Pid = item.Pid, FilePath = item.FilePath, Title = item.Title, Album = item.Album, Artist = item.Artist,
                FileType = item.FileType, FileSize = item.FileSize, TimeLen = item.TimeLen, MediaType = item.MediaType };
        }

        /// <summary>
        /// Adds the files that exist as given (size read from the file), with new ids, under the media type given and also
        /// to the playlist given unless it is 0; 100000 when one is missing.
        /// </summary>
        public int AddMediaItem(int mediaType, long playlistId, LocalMediaItem[] items)
        {
            LocalMediaPlaylist playlist = _playlists.Keys.FirstOrDefault(o => o.Id == playlistId);
            int failed = 0;
            foreach (LocalMediaItem item in items)
            {
                if (item == null || !File.Exists(item.FilePath))
                {
                    failed++;
                    ActionAddLocalItemFailure?.Invoke(new AddLocalItemFailureMessage { ErrorCode = 100010 });
                    continue;
                }
                LocalMediaItem added = Copy(item);
                added.Id = _nextId++;
                added.Pid = added.Id;
                added.FileSize = new FileInfo(item.FilePath).Length;
                _items.Add(added, mediaType);
                playlist?.Medias.Add(added);
                ActionAddLocalItemSuccess?.Invoke(new AddLocalItemSuccessMessage());
            }
            return failed == 0 ? 0 : 100000;
        }

        public long AddMediaPlaylist(int mediaType, string title)
        {
            return NewPlaylist(mediaType, title, MediaPlaylistType.NORMAL).Id;
        }

        public int AddMediaItemToPlaylist(long playlistId, int mediaId, long mediaPid)
        {
            LocalMediaPlaylist playlist = _playlists.Keys.FirstOrDefault(o => o.Id == playlistId && o.PlaylistType != MediaPlaylistType.ALL);
            LocalMediaItem item = _items.Keys.FirstOrDefault(o => o.Id == mediaId && o.Pid == mediaPid);
            if (playlist == null || item == null)
            {
                return 100000;
            }
            if (!playlist.Medias.Contains(item))
            {
                playlist.Medias.Add(item);
            }
            return 0;
        }

        public void QueryMediaPlaylist(int mediaType)
        {
            if (!_playlists.Any(o => o.Value == mediaType && o.Key.PlaylistType == MediaPlaylistType.ALL))
            {
                NewPlaylist(mediaType, "Library", MediaPlaylistType.ALL);
            }
            List<LocalMediaPlaylist> playlists = _playlists.Where(o => o.Value == mediaType).Select(o => o.Key).ToList();
            ActionQueryLocalPlaylistStarted?.Invoke(new QueryLocalPlaylistStartedMessage { TotalCount = playlists.Count });
            playlists.ForEach(o => ActionQueryLocalPlaylistNext?.Invoke(new QueryLocalPlaylistNextMessage { Item = new LocalMediaPlaylist { Id = o.Id, Name = o.Name, PlaylistType = o.PlaylistType } }));
            ActionQueryLocalPlaylistCompleted?.Invoke(new QueryLocalPlaylistCompletedMessage());
        }

        public void QueryMediaItem(long playlistId)
        {
            LocalMediaPlaylist playlist = _playlists.Keys.FirstOrDefault(o => o.Id == playlistId);
            if (playlist == null)
            {
                ActionQueryLocalItemFailure?.Invoke(new QueryLocalItemFailureMessage { ErrorCode = 100000 });
                return;
            }
            ActionQueryLocalItemStarted?.Invoke(new QueryLocalItemStartedMessage());
            foreach (LocalMediaItem item in ItemsOf(playlist))
            {
                ActionQueryLocalItemNext?.Invoke(new QueryLocalItemNextMessage { PlaylistId = playlistId, Item = Copy(item) });
            }
            ActionQueryLocalItemCompleted?.Invoke(new QueryLocalItemCompletedMessage());
        }

        /// <summary>Takes the item out of every NORMAL playlist; it stays in the library.</summary>
        public int RemoveMediaItem(int mediaId, long mediaPid)
        {
            int removed = _playlists.Keys.Sum(o => o.Medias.RemoveAll(k => k.Id == mediaId && k.Pid == mediaPid));
            return removed > 0 ? 0 : 100000;
        }

        public int RemoveMediaItemFromLibrary(int mediaType, long mediaId)
        {
            LocalMediaItem item = _items.FirstOrDefault(o => o.Key.Id == mediaId && o.Value == mediaType).Key;
            if (item == null)
            {
                return 100000;
            }
            _items.Remove(item);
            _playlists.Keys.ToList().ForEach(o => o.Medias.Remove(item));
            return 0;
        }

        public int RemoveMediaPlaylist(int mediaType, long playlistId)
        {
            LocalMediaPlaylist playlist = _playlists.FirstOrDefault(o => o.Key.Id == playlistId && o.Value == mediaType && o.Key.PlaylistType != MediaPlaylistType.ALL).Key;
            return playlist != null && _playlists.Remove(playlist) ? 0 : 100000;
        }
    }
}
