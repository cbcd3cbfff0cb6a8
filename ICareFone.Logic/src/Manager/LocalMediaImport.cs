/*
 * Adds files to the local media library and creates playlists there through the local media
 * manager. The bulk add resets the inherited result counters to the file count, then counts each
 * success or failure event raised during the call and updates progress on each success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Foundation.Message.Media;

namespace ICareFone.Logic.Manager
{
    public class LocalMediaImport : LocalMediaManagerBase
    {
        
        public int AddMediaItemsToiTunes(MediaPlaylistType mediaType, ICollection<LocalMediaItem> mediaFiles)
        {
            // A null collection returns 100009 without touching the counters or the manager.
            if (mediaFiles == null)
                return 100009;

            _iLocalMediaManager.ActionAddLocalItemSuccess += this.AddLocalItemSuccess;
            _iLocalMediaManager.ActionAddLocalItemFailure += this.AddLocalItemFailed;
            base.ResetResultCount(mediaFiles.Count);
            long playlistId = 0;
            // The playlist type is cast to its int value and the collection is copied to an array;
            // the manager's return code is passed back unchanged.
            int iret = _iLocalMediaManager.AddMediaItem((int)mediaType, playlistId, mediaFiles.ToArray());

            _iLocalMediaManager.ActionAddLocalItemSuccess -= this.AddLocalItemSuccess;
            _iLocalMediaManager.ActionAddLocalItemFailure -= this.AddLocalItemFailed;
            return iret;
        }

        public int AddMediaItemToiTunes(MediaPlaylistType mediaType, LocalMediaItem mediaFile)
        {
            // Wraps one item in a list; a null item still gives a one-element list, so the null
            // check in the bulk method does not reject it.
            return this.AddMediaItemsToiTunes(mediaType, new List<LocalMediaItem> { mediaFile });
        }
        
        public int AddMediaItemToPlaylist(long playlistId, int mediaId,long mediaPid)
        {
            return _iLocalMediaManager.AddMediaItemToPlaylist(playlistId, mediaId, mediaPid);
        }

        public long AddMediaPlaylist(MediaType mediaType, string title)
        { 
            return _iLocalMediaManager.AddMediaPlaylist((int)mediaType, title);
        }

        private void AddLocalItemFailed(AddLocalItemFailureMessage obj)
        {
            IncreaseFailedCount();
        }

        private void AddLocalItemSuccess(AddLocalItemSuccessMessage obj)
        {
            IncreaseSucceedCount();
            UpdateProgress(null);
        }
    }
}
