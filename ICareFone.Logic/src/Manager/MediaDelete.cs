/*
 * Removes playlists or items from a device through the shared device media manager and returns its
 * status code; a blank device id, or a null id list for item removal, returns 100009 without a
 * call.
 */
using System.Collections.Generic;
using TS.Foundation.Data.Media;

namespace ICareFone.Logic.Manager
{
    public class MediaDelete : MediaManagerBase
    {
        public int RemoveMediaPlaylist(string deviceId, MediaType type, long playlistId)
        {
            if (string.IsNullOrWhiteSpace(deviceId))
                return 100009;

            return _iDeviceMediaManager.RemoveMediaPlaylist(deviceId, GetTypeValue(type), playlistId);
        }

        public int RemoveMediaItem(string deviceId, MediaType type, List<long> ids)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || ids == null)
                return 100009;

            return _iDeviceMediaManager.RemoveMediaItem(deviceId, GetTypeValue(type), ids);
        }

    }
}
