/*
 * Loads playlists and their items from the local media library into Playlists by subscribing to
 * the local media manager's events around a single query call. QueryMediaPlaylist rebuilds the
 * dictionary from the playlist events. QueryMediaItem then fills one playlist's Medias from the
 * item events, and for an id not yet loaded it creates a bare entry holding only the Id. Handlers
 * are attached just for the call and removed right after it, so the results and counts read
 * afterward come only from events raised before the call returned.
 */
using System.Collections.Generic;
using TS.Foundation.Data.Media;
using TS.Foundation.Message.Media;
using TS.Common.Helper;
using TS.Foundation.Message;

namespace ICareFone.Logic.Manager
{
    public class LocalMediaGet : LocalMediaManagerBase
    {
        private int TotalPlayList = 0;
        private int _queryPlayListResult = 0;
        /// <summary>
        /// Keyed by playlist id; every stored playlist gets a non-null Medias list, which the item
        /// handler adds to directly.
        /// </summary>
        public Dictionary<long, LocalMediaPlaylist> Playlists { get; private set; } = new Dictionary<long, LocalMediaPlaylist>();

        /// <summary>
        /// Query all media item of playlist {playlistid} 
        /// </summary>
        /// <param name="playlistid"></param>
        public void QueryMediaItem(long playlistid)
        {
            _iLocalMediaManager.ActionQueryLocalItemStarted += QueryLocalItemStarted;
            _iLocalMediaManager.ActionQueryLocalItemNext += QueryLocalItemNext;
            _iLocalMediaManager.ActionQueryLocalItemFailure += QueryLocalItemFailed;
            _iLocalMediaManager.ActionQueryLocalItemCompleted += QueryLocalItemCompleted;

            var playlist = DictionaryUtil.GetValue(Playlists, playlistid);
            if (playlist == null)
            {
                playlist = new LocalMediaPlaylist();
                playlist.Id = playlistid;
                playlist.Medias = new List<LocalMediaItem>();
                Playlists.Add(playlistid, playlist);
            }
            // Clearing first means a repeat query replaces the list rather than appending to it,
            // and the Next handler finds an entry to fill.
            playlist.Medias.Clear();

            _iLocalMediaManager.QueryMediaItem(playlistid);          

            _iLocalMediaManager.ActionQueryLocalItemStarted -= QueryLocalItemStarted;
            _iLocalMediaManager.ActionQueryLocalItemNext -= QueryLocalItemNext;
            _iLocalMediaManager.ActionQueryLocalItemFailure -= QueryLocalItemFailed;
            _iLocalMediaManager.ActionQueryLocalItemCompleted -= QueryLocalItemCompleted;

            // Logs only the queried playlist as "(Name:Count) ", for example "(Music:12) "; an
            // exception while formatting is swallowed so logging cannot fail the query.
            string logData = string.Empty;
            foreach (KeyValuePair<long, LocalMediaPlaylist> x in Playlists)
            {
                try
                {
                    if (x.Key != playlistid) continue;
                    logData += string.Format("({0}:{1}) ", x.Value.Name, x.Value.Medias.Count.ToString());
                }
                catch { }
            }
            if (!string.IsNullOrWhiteSpace(logData))
            {
                LogHelper.WriteLog("Called LocalMediaGet.QueryMediaItem {0}", logData);
            }
        }

        /// <summary>
        /// Query all media item of pseudo playlists
        /// </summary>
        /// <returns></returns>
        public int QueryMediaPlaylist(int mediaType)
        {
            _iLocalMediaManager.ActionQueryLocalPlaylistStarted += QueryLocalPlaylistStarted;
            _iLocalMediaManager.ActionQueryLocalPlaylistNext += QueryLocalPlaylistNext;
            _iLocalMediaManager.ActionQueryLocalPlaylistFailure += QueryLocalPlaylistFailed;
            _iLocalMediaManager.ActionQueryLocalPlaylistCompleted += QueryLocalPlaylistCompleted;

            // The result stays 0 unless the failure handler stores an error code during the call;
            // if several failures arrive, the last code wins.
            _queryPlayListResult = 0;
            // Clearing also drops every previously loaded Medias list, so QueryMediaItem must be
            // called again for any playlist needed afterward.
            Playlists.Clear();
            TotalPlayList = 0;
            _iLocalMediaManager.QueryMediaPlaylist(mediaType);
          
            _iLocalMediaManager.ActionQueryLocalPlaylistStarted -= QueryLocalPlaylistStarted;
            _iLocalMediaManager.ActionQueryLocalPlaylistNext -= QueryLocalPlaylistNext;
            _iLocalMediaManager.ActionQueryLocalPlaylistFailure -= QueryLocalPlaylistFailed;
            _iLocalMediaManager.ActionQueryLocalPlaylistCompleted -= QueryLocalPlaylistCompleted;

            return _queryPlayListResult;
        }

        private void QueryLocalItemCompleted(QueryLocalItemCompletedMessage obj)
        {
        }

        private void QueryLocalItemFailed(QueryLocalItemFailureMessage obj)
        {
        }

        private void QueryLocalItemNext(QueryLocalItemNextMessage obj)
        {
            long playlistid = obj.PlaylistId;
            // Items for playlists not in the dictionary are dropped; an item is added only if its
            // Id is not already listed and its FilePath exists on local disk.
            LocalMediaPlaylist playlist = DictionaryUtil.GetValue(Playlists, playlistid);
            if (playlist != null)
            {
                List<LocalMediaItem> mediaItems = playlist.Medias;

                if (!mediaItems.Exists(x => x.Id == obj.Item.Id)
                    && System.IO.File.Exists(obj.Item.FilePath))
                    mediaItems.Add(obj.Item);
            }
        }

        private void QueryLocalItemStarted(QueryLocalItemStartedMessage obj)
        {
        }

        private void QueryLocalPlaylistCompleted(QueryLocalPlaylistCompletedMessage obj)
        {
        }

        private void QueryLocalPlaylistFailed(QueryLocalPlaylistFailureMessage obj)
        {
            _queryPlayListResult = ((ErrorMessage)obj).ErrorCode;
        }

        private void QueryLocalPlaylistNext(QueryLocalPlaylistNextMessage obj)
        {
            // Only the listed playlist types are stored; any other type value falls through the
            // switch and is ignored.
            switch (obj.Item.PlaylistType)
            {
                case MediaPlaylistType.ALL:
                case MediaPlaylistType.DEFAULT:
                case MediaPlaylistType.FAVORITES:
                case MediaPlaylistType.NORMAL:
                case MediaPlaylistType.ONTHETOP:
                case MediaPlaylistType.RECENT:
                case MediaPlaylistType.STOREALBUM:
                case MediaPlaylistType.UNKNOW:
                    long key = obj.Item.Id;
                    // The first playlist with a given Id wins and later duplicates are ignored;
                    // the incoming item gets a fresh empty Medias list before it is stored.
                    if (!Playlists.ContainsKey(key))
                    {
                        obj.Item.Medias = new List<LocalMediaItem>();
                        Playlists.Add(key, obj.Item);
                    }
                    break;
            }
        }

        private void QueryLocalPlaylistStarted(QueryLocalPlaylistStartedMessage obj)
        {
            // Records the playlist count announced at the start of the query.
            TotalPlayList = obj.TotalCount;
        }
    }
}
