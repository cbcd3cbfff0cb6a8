/*
 * Uploads files to a device through the shared device media manager, counting each success and
 * failure event and reporting byte-based progress across all files. Each success event carries the
 * device's new media id, which is written into the caller's item whose FilePath matches the
 * event's file. A static lock makes imports from any instance of this class run one at a time, so
 * only one import's handlers are attached during each manager call. The playlist operations are
 * plain pass-through calls after argument checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Foundation.Data.Media;
using TS.Foundation.Message.Media;
using TS.Foundation.Message;

namespace ICareFone.Logic.Manager
{
    public class MediaImport : MediaManagerBase
    {
        /// <summary>
        /// Static, so it is shared by every MediaImport instance rather than held per object.
        /// </summary>
        static readonly object syncLock = new object();

        private void AddDeviceItemProgress(AddDeviceMediaItemProgressMessage obj)
        {
            ProgressInfo info = obj.progressInfo;
            // DoneSize adds the current file's uploaded bytes to the bytes of files already
            // finished; the percent passed is that of the current file alone.
            OnProgressUpdated(obj.progressInfo.Percent, new TS.Foundation.Data.RunDoubleInfo()
            {
                DoneSize = _currentSize + info.UploadSize,
                TotalSize = TotalSize,
                TotalCount = this.TotalCount,
                SucceedOrDoneCount = info.Number
            });
            // The finished file's size is added only after its last report, so the next file
            // starts from it: after a 10 MB file completes, 4 MB into the next gives DoneSize 14
            // MB.
            if (info.Percent == 100)
            {
                _currentSize += info.TotalSize;
            }
        }

        private void AddDeviceItemFailure(AddDeviceItemFailureMessage obj)
        {
            IncreaseFailedCount();
        }

        public int AddMediaItem(string deviceId, MediaType type, ICollection<DeviceMediaItem> mediaFiles,long totalSize)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || mediaFiles == null)
                return 100009;

            // Created per call so it can close over mediaFiles and be removed using the same
            // delegate instance. Paths are compared with case-sensitive ordinal Equals, and only
            // the first matching item gets the id.
            Action<AddDeviceItemSuccessMessage> action = delegate(AddDeviceItemSuccessMessage obj)
            {
                IncreaseSucceedCount();
                foreach (DeviceMediaItem item in mediaFiles)
                {
                    if (item.FilePath.Equals(obj.MediaFile))
                    {
                        item.Id = obj.MediaID;
                        return;
                    }
                }
            };
            int iret = -1;

            // TotalSize is the caller's byte total and feeds the progress reports; it is not
            // computed from the files.
            TotalSize = totalSize;

            lock (syncLock)
            {
                // Counters are reset inside the lock, so another import on this class cannot reset
                // them during this call.
                base.ResetResultCount(mediaFiles.Count);
                _iDeviceMediaManager.ActionAddDeviceItemSuccess += action;
                _iDeviceMediaManager.ActionAddDeviceItemFailure += this.AddDeviceItemFailure;
                _iDeviceMediaManager.ActionAddDeviceMediaItemProgress += this.AddDeviceItemProgress;

                // File paths are copied in the collection's enumeration order.
                string[] fileNames = new string[mediaFiles.Count];
                for (int i = 0; i < mediaFiles.Count; i++)
                {
                    fileNames[i] = mediaFiles.ElementAt(i).FilePath;
                }

                iret = _iDeviceMediaManager.AddMediaItem(deviceId, GetTypeValue(type), 0, fileNames);

                // Handlers are detached before the lock is released, so the next import starts
                // with only its own handlers attached.
                _iDeviceMediaManager.ActionAddDeviceItemSuccess -= action;
                _iDeviceMediaManager.ActionAddDeviceItemFailure -= this.AddDeviceItemFailure;
                _iDeviceMediaManager.ActionAddDeviceMediaItemProgress -= this.AddDeviceItemProgress;
            }
            return iret;
        }

        public int AddMediaItem(string deviceId, Dictionary<MediaType, List<DeviceMediaItem>> mediaFiles,long totalSize)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || mediaFiles == null)
                return 100009;

            // Searches every type's list for the reported path; isFind carries the match out of
            // the inner loop so only the first match gets the id.
            Action<AddDeviceItemSuccessMessage> action = delegate(AddDeviceItemSuccessMessage obj)
            {
                IncreaseSucceedCount();
                bool isFind = false;

                foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> item in mediaFiles)
                {
                    foreach (DeviceMediaItem media in item.Value)
                    {
                        if (media.FilePath.Equals(obj.MediaFile))
                        {
                            media.Id = obj.MediaID;
                            isFind = true;
                            break;
                        }
                    }

                    if (isFind)
                    {
                        return;
                    }
                }
            };
            int iret = -1;

            TotalSize = totalSize;

            lock (syncLock)
            {
                int totalCount = 0;
                // The counters are reset to the total across all types, since all per-type calls
                // share one set of handlers.
                foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> item in mediaFiles)
                {
                    totalCount += item.Value.Count;
                }
                
                base.ResetResultCount(totalCount);
                _iDeviceMediaManager.ActionAddDeviceItemSuccess += action;
                _iDeviceMediaManager.ActionAddDeviceItemFailure += this.AddDeviceItemFailure;
                _iDeviceMediaManager.ActionAddDeviceMediaItemProgress += this.AddDeviceItemProgress;


                foreach (KeyValuePair<MediaType, List<DeviceMediaItem>> item in mediaFiles)
                {
                    string[] fileNames = new string[item.Value.Count];
                    for (int i = 0; i < item.Value.Count; i++)
                    {
                        fileNames[i] = item.Value.ElementAt(i).FilePath;
                    }
                    // One manager call per type; iret keeps only the last call's code, and an
                    // empty dictionary makes no call and returns -1.
                    iret = _iDeviceMediaManager.AddMediaItem(deviceId, GetTypeValue(item.Key), 0, fileNames);
                }

                _iDeviceMediaManager.ActionAddDeviceItemSuccess -= action;
                _iDeviceMediaManager.ActionAddDeviceItemFailure -= this.AddDeviceItemFailure;
                _iDeviceMediaManager.ActionAddDeviceMediaItemProgress -= this.AddDeviceItemProgress;
            }

            return iret;
        }

        /// <summary>
        /// Add media file to an existing playlist
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="type"></param>
        /// <param name="playlistId"></param>
        /// <param name="mediaIds"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public int AddMediaItemToPlaylist(string deviceId, MediaType type, long playlistId, List<long> mediaIds, string title)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || mediaIds == null)
                return 100009;

            return _iDeviceMediaManager.AddMediaItemToPlaylist(deviceId, GetTypeValue(type), playlistId, mediaIds, title);
        }

        /// <summary>
        /// Add media file to multiple existing playlist
        /// </summary>
        /// <param name="deviceId">target device id</param>
        /// <param name="mediaType">Photo, Audio, Video</param>
        /// <param name="lstPlaylistId">playlist id list</param>
        /// <param name="lstMediaIds">playlist contains media id list</param>
        /// <returns></returns>
        /// <remarks>only add new media to existing playlists in device, not grant to sync playlist info using PC's playlist</remarks>
        public int AddMediaItemToMultiplePlaylist(string deviceId, MediaType mediaType, List<long> lstPlaylistId, List<List<long>> lstMediaIds)
        {
            // Both lists must be non-null and non-empty. The type is cast directly instead of
            // through GetTypeValue, so _mediaType is left unchanged.
            if (string.IsNullOrEmpty(deviceId) || lstMediaIds == null || lstMediaIds.Count < 1 || lstPlaylistId == null || lstPlaylistId.Count < 1)
                return 100009;

            return _iDeviceMediaManager.AddMediaItemToMultiplePlaylist(deviceId, (int)mediaType, lstPlaylistId, lstMediaIds);
        }

        public int AddMediaPlaylist(string deviceId, MediaType type, string title, ref long _newPlayListID)
        {
            if (string.IsNullOrWhiteSpace(deviceId) || string.IsNullOrWhiteSpace(title))
                return 100009;

            // The new playlist's id is returned through the ref parameter.
            return _iDeviceMediaManager.AddMediaPlaylist(deviceId, GetTypeValue(type), title, ref  _newPlayListID);
        }

        public int AddMultiMediaPlaylist(string deviceId, MediaType type, List<string> lstTitle, ref List<long> lstID)
        {
            // Only the device id is checked; the title list goes to the manager as given, and the
            // new ids come back through lstID.
            if (string.IsNullOrWhiteSpace(deviceId))
                return 100009;

            return _iDeviceMediaManager.AddMultipleMediaPlaylist(deviceId, GetTypeValue(type), lstTitle, ref lstID);
        }
    }
}
