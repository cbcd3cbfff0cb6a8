/*
 * Reads a device's media items and playlists through the shared device media manager's events and
 * keeps them in TypedMedias and Playlists. Each query clears its collection, attaches handlers
 * only for the call, and returns 0 or the error code from a failure event, while Next events
 * report progress through OnProgressUpdated. Running QueryMediaPlaylist before QueryMediaItem lets
 * items link to the loaded playlist objects instead of placeholders. GetMediaInfo and
 * GetMediaThumbnail are single calls without events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Common.Helper;
using TS.Foundation.Message.Media;
using TS.Foundation.Message;

namespace ICareFone.Logic.Manager
{
    public class MediaGet : MediaManagerBase
    {
        public int TotalItem { get; private set; } = 0;
        public int TotalPlayList { get; private set; } = 0;

        /// <summary>
        /// Items are grouped by the MediaType carried on each item, which can differ from the type
        /// requested in the query.
        /// </summary>
        public Dictionary<MediaType, List<DeviceMediaItem>> TypedMedias { get; } = new Dictionary<MediaType, List<DeviceMediaItem>>();
        public Dictionary<long, DeviceMediaPlaylist> Playlists { get; } = new Dictionary<long, DeviceMediaPlaylist>();

        private int _queryMediaResult = 0;
        private int queryCount = 0;
        private int _queryPlaylistResult = 0;

        private void QueryDeviceItemFailure(TS.Foundation.Message.Media.QueryDeviceItemFailureMessage obj)
        {
            // _mediaType is set by GetTypeValue when the query starts, so failures for other media
            // types are ignored.
            if (obj.QueryType != _mediaType)
                return;

            _queryMediaResult = ((ErrorMessage)obj).ErrorCode;
        }

        private void QueryDeviceItemNext(TS.Foundation.Message.Media.QueryDeviceItemNextMessage obj)
        {
            if (obj.Item != null)
            {
                long mediaID = obj.Item.Id;
                // Items with Id 0 whose path contains "CloudAssets" are skipped and do not count
                // toward progress.
                if (mediaID == 0 && obj.Item.FilePath.Contains("CloudAssets"))
                {
                    return;
                }


                MediaType type = obj.Item.MediaType;
                List<DeviceMediaItem> medias = null;
                if (this.TypedMedias.ContainsKey(type))
                    medias = this.TypedMedias[type];
                else
                {
                    medias = new List<DeviceMediaItem>();
                    this.TypedMedias.Add(type, medias);
                }

                // An item seen again, for example once per playlist it belongs to, keeps its first
                // object, and each repeat only adds another playlist link to it.
                DeviceMediaItem media = medias.FirstOrDefault(x => x.Id == mediaID);
                if (media == null)
                {
                    media = obj.Item;
                    medias.Add(media);
                }

                if (media.Playlists == null) media.Playlists = new List<DeviceMediaPlaylist>();

                long playlistId = obj.PlaylistId;
                // Playlist id 0 adds no link. An unknown id gets a placeholder holding only its
                // Id, which is linked to the item but not added to Playlists.
                if (playlistId != 0)
                {
                    DeviceMediaPlaylist playlist;
                    this.Playlists.TryGetValue(playlistId, out playlist);
                    if (playlist == null)
                    {
                        playlist = new DeviceMediaPlaylist();
                        playlist.Id = playlistId;
                    }
                    media.Playlists.Add(playlist);
                }

                double progress = 0;
                // Without a nonzero total from the Started event, progress stays 0 and queryCount
                // does not advance; otherwise 25 messages of 100 give 0.25.
                if (TotalItem != 0)
                {
                    queryCount += 1;
                    progress = (double)queryCount / TotalItem;
                }

                OnProgressUpdated(progress, this);

            }
        }

        private void QueryDeviceItemStarted(TS.Foundation.Message.Media.QueryDeviceItemStartedMessage obj)
        {
            // Only a start event for the requested type sets the total.
            if (obj.QueryType == _mediaType)
                TotalItem = obj.TotalCount;
        }

        private void QueryDevicePlaylistFailure(TS.Foundation.Message.Media.QueryDevicePlaylistFailureMessage obj)
        {
            _queryPlaylistResult = ((ErrorMessage)obj).ErrorCode;
        }

        private void QueryDevicePlaylistNext(TS.Foundation.Message.Media.QueryDevicePlaylistNextMessage obj)
        {
            DeviceMediaPlaylist item = obj.Item;
            if (item != null)
            {
                if (item.Medias == null) item.Medias = new List<DeviceMediaItem>();
                // Dictionary.Add throws if a playlist Id arrives twice in one query.
                this.Playlists.Add(item.Id, item);
            }

            double progress = 0;
            // Progress is the stored playlist count over the announced total, for example 3 of 12
            // gives 0.25; a null item still reports progress.
            if (TotalPlayList != 0)
            {
                progress = (double)Playlists.Count / TotalPlayList;
            }

            OnProgressUpdated(progress, this);
        }

        private void QueryDevicePlaylistStarted(TS.Foundation.Message.Media.QueryDevicePlaylistStartedMessage obj)
        {
            TotalPlayList = obj.TotalCount;
        }


        public int QueryMediaItem(string deviceId, MediaType type)
        {
            _iDeviceMediaManager.ActionQueryDeviceItemStarted += QueryDeviceItemStarted;
            _iDeviceMediaManager.ActionQueryDeviceItemNext += QueryDeviceItemNext;
            _iDeviceMediaManager.ActionQueryDeviceItemFailure += QueryDeviceItemFailure;
            _queryMediaResult = 0;
            queryCount = 0;
            TotalItem = 0;
            this.TypedMedias.Clear();
            _iDeviceMediaManager.QueryMediaItem(deviceId, GetTypeValue(type));
            _iDeviceMediaManager.ActionQueryDeviceItemStarted -= QueryDeviceItemStarted;
            _iDeviceMediaManager.ActionQueryDeviceItemNext -= QueryDeviceItemNext;
            _iDeviceMediaManager.ActionQueryDeviceItemFailure -= QueryDeviceItemFailure;

            // Logs one "(type:count) " entry per type; formatting errors are swallowed so logging
            // cannot change the result.
            string logData = string.Empty;
            foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> x in this.TypedMedias)
            {
                try
                {
                    logData += string.Format("({0}:{1}) ", x.Key.ToString(), x.Value.Count.ToString());
                }
                catch { }
            }

            if (!string.IsNullOrWhiteSpace(logData))
            {
                LogHelper.WriteLog("Called MediaGet.QueryMediaItem {0}", logData);
            }

            return _queryMediaResult;
        }

        public int QueryMediaPlaylist(string deviceId, MediaType type)
        {
            _iDeviceMediaManager.ActionQueryDevicePlaylistStarted += QueryDevicePlaylistStarted;
            _iDeviceMediaManager.ActionQueryDevicePlaylistNext += QueryDevicePlaylistNext;
            _iDeviceMediaManager.ActionQueryDevicePlaylistFailure += QueryDevicePlaylistFailure;
            _queryPlaylistResult = 0;
            TotalPlayList = 0;
            Playlists.Clear();
            _iDeviceMediaManager.QueryMediaPlaylist(deviceId, GetTypeValue(type));
            _iDeviceMediaManager.ActionQueryDevicePlaylistStarted -= QueryDevicePlaylistStarted;
            _iDeviceMediaManager.ActionQueryDevicePlaylistNext -= QueryDevicePlaylistNext;
            _iDeviceMediaManager.ActionQueryDevicePlaylistFailure -= QueryDevicePlaylistFailure;

            return _queryPlaylistResult;
        }

        public DeviceMediaItem GetMediaInfo(string localPath, MediaType type)
        {
            if (string.IsNullOrWhiteSpace(localPath))
                return null;

            DeviceMediaItem deviceMedia = new DeviceMediaItem();
            // The manager replaces the preallocated object through the out parameter; a false
            // return gives null, as does a blank path.
            if (_iDeviceMediaManager.GetMediaInfo(GetTypeValue(type), localPath, out deviceMedia))
                return deviceMedia;

            return null;
        }

        public MediaDetailInfo GetMediaThumbnail(string deviceId, MediaType type, string mediaFile)
        {
            byte[] thumbnailData = null;
            int rotate = 0;
            int iret = _iDeviceMediaManager.GetMediaThumbnail(deviceId, GetTypeValue(type), mediaFile, out thumbnailData, out rotate);
            MediaDetailInfo item = new MediaDetailInfo();
            // A non-null result is always returned; on a nonzero code Data and Rotation keep their
            // defaults, so a failure shows only as empty Data.
            if (iret == 0)
            {
                item.Data = thumbnailData;
                item.Rotation = rotate;
            }
            return item;
        }
    }
}
