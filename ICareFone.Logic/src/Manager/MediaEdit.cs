/*
 * Moves items into a device playlist and renames device playlists through the shared device media
 * manager, passing its status code back; a blank device id, a null id list or a blank title
 * returns 100009 before any call is made.
 */
using System.Collections.Generic;
using TS.Foundation.Data.Media;

namespace ICareFone.Logic.Manager
{
    public class MediaEdit : MediaManagerBase
    {
        public int UpdateMediaItemToPlaylist(string deviceId, MediaType type, List<long> mediaIds, long playlistId)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || mediaIds == null)
                return 100009;

            return _iDeviceMediaManager.UpdateMediaItemToPlaylist(deviceId, GetTypeValue(type), mediaIds, playlistId);
        }

        public int RenameMediaPlaylist(string deviceId, MediaType type, long playlistId, string title)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || string.IsNullOrWhiteSpace(title))
                return 100009;

            return _iDeviceMediaManager.RenameMediaPlaylist(deviceId, GetTypeValue(type), playlistId, title);
        }
    }
}
