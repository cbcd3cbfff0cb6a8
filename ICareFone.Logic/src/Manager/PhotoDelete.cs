/*
 * Deletes photos, albums and recently deleted items on a device through the shared photo manager,
 * and tallies the outcome from its events. The public DeletePhotos first removes photos through
 * the device app. Only when that returns 0 does it delete the fast-album photos, and after each
 * successful batch it prunes the cached Photos and rebuilds album counts and thumbnails.
 * isDeletingPhotos records the kind of deletion last started, so Stop cancels the matching
 * operation. When the finish event reports zero counts, the last per-item flag decides whether
 * _fastCount is added to successes or failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ICareFone.Logic.Common;
using ICareFone.Logic.Enums;
using TS.Common.Helper;
using TS.Foundation.Data.Photo;
using TS.Foundation.Message.Photo;

namespace ICareFone.Logic.Manager
{
	public class PhotoDelete : PhotoManagerBase
	{
		/// <summary>
		/// Guards the count updates in DeleteFinish.
		/// </summary>
		private object syncLock = new object();

		/// <summary>
		/// Outcome of the last per-item event. It is read only when the finish message reports zero
		/// counts.
		/// </summary>
		private bool isDeletePhotoSuccess;

		/// <summary>
		/// False only after DeleteAlbums. Stop uses it to choose which operation to cancel.
		/// </summary>
		private bool isDeletingPhotos = true;

		/// <summary>
		/// Size of the fast-album batch, set by DeleteFastPhotos. ResetResultCount sets it back to
		/// zero.
		/// </summary>
		protected int _fastCount = 0;

		/// <summary>
		/// These handlers stay attached for the object's whole lifetime.
		/// </summary>
		public PhotoDelete()
		{
			_iPhotoManager.ActionPhotoDeleting += PhotoDeleting;
			_iPhotoManager.ActionPhotoDeleteFailed += PhotoDeleteFailed;
			_iPhotoManager.ActionPhotoDeleteSucceed += PhotoDeleteSucceed;
			_iPhotoManager.ActionPhotoDeleteFinish += DeleteFinish;
		}

		protected override void ResetResultCount(int total)
		{
			_fastCount = 0;
			base.ResetResultCount(total);
		}

		private void PhotoDeleteSucceed(PhotoDeleteSucceedMessage obj)
		{
			isDeletePhotoSuccess = true;
		}

		private void PhotoDeleteFailed(PhotoDeleteFailedMessage obj)
		{
			isDeletePhotoSuccess = false;
		}

		private void DeleteFinish(object obj)
		{
			PhotoDeleteFinishMessage photoDeleteFinish = obj as PhotoDeleteFinishMessage;
			if (photoDeleteFinish != null)
			{
				lock (syncLock)
				{
					// For example, 5 fast ids with a 0/0 finish message and a last success event
					// add 5 to SuccedCount.
					if (photoDeleteFinish.DeletedFail == 0L && photoDeleteFinish.DeletedSuccess == 0L)
					{
						if (isDeletePhotoSuccess)
						{
							SuccedCount += _fastCount;
						}
						else
						{
							FailedCount += _fastCount;
						}
					}
					else
					{
						// The message counts are long and are cast to int here.
						FailedCount += (int)photoDeleteFinish.DeletedFail;
						SuccedCount += (int)photoDeleteFinish.DeletedSuccess;
					}
				}
			}
			_AppContext.WriteLog("PhotoDelete.DeleteFinish(SuccedCount={0}, FailedCount={1})", SuccedCount, FailedCount);
		}

		private void PhotoDeleting(PhotoDeletingMessage obj)
		{
			OnProgressUpdated(obj.Count, obj);
		}

		public int DeleteAlbums(string deviceID, string[] deleteUUID)
		{
			// Returns 100009 for a blank device or a null array. An empty array still goes
			// through.
			if (string.IsNullOrWhiteSpace(deviceID) || deleteUUID == null)
			{
				return 100009;
			}
			isDeletingPhotos = false;
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoDelete.DeleteAlbums({0}, {1})", deviceID, deleteUUID.Length);
			return _iPhotoManager.DeleteAlbums(deviceID, deleteUUID, deleteUUID.Length);
		}

		private int DeletePhotos(string deviceID, ICollection<string> ids, int albumtype, string albumuuid)
		{
			if (string.IsNullOrWhiteSpace(deviceID) || ids == null || string.IsNullOrWhiteSpace(albumuuid))
			{
				return 100009;
			}
			isDeletingPhotos = true;
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoDelete.DeletePhotos({0}, {1})", deviceID, ids.Count);
			Thread.Sleep(100);
			return _iPhotoManager.DeletePhotos(deviceID, ids.ToArray(), ids.Count, albumtype, albumuuid);
		}

		private int DeletePhotosByApp(string deviceID, ICollection<string> photosUuid)
		{
			if (string.IsNullOrWhiteSpace(deviceID) || photosUuid == null)
			{
				return 100009;
			}
			// When OnProcessStarted refuses, the method returns 100018 and nothing is deleted.
			if (!OnProcessStarted(EnumOperateType.DeleteAppPhotos))
			{
				return 100018;
			}
			isDeletingPhotos = true;
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoDelete.DeletePhotosByApp({0}, {1})", deviceID, photosUuid.Count);
			Thread.Sleep(100);
			return _iPhotoManager.DeletePhotosByApp(deviceID, photosUuid.ToArray(), photosUuid.Count);
		}

		public int DeletePhotosByModifyDb(string deviceID, ICollection<string> photosUuid, ICollection<string> videosUuid)
		{
			if (string.IsNullOrWhiteSpace(deviceID) || (photosUuid == null && videosUuid == null))
			{
				return 100009;
			}
			if (!OnProcessStarted(EnumOperateType.DeletePhotos))
			{
				return 100018;
			}
			Thread.Sleep(100);
			isDeletingPhotos = true;
			// Either list may be null and is then passed on as a null array.
			return _iPhotoManager.DeleteCameraRollPhotoToRecentlyDeleted(deviceID, photosUuid?.ToArray(), videosUuid?.ToArray());
		}

		public int DeletePhotoFromRecentlyDeleted(string deviceID, ICollection<string> photosUuid, ICollection<string> videosUuid)
		{
			if (string.IsNullOrWhiteSpace(deviceID) || (photosUuid == null && videosUuid == null))
			{
				return 100009;
			}
			if (!OnProcessStarted(EnumOperateType.DeletePhotosByModifyDb))
			{
				return 100018;
			}
			Thread.Sleep(100);
			isDeletingPhotos = true;
			return _iPhotoManager.DeletePhotoFromRecentlyDeleted(deviceID, photosUuid?.ToArray(), videosUuid?.ToArray());
		}

		public override void Stop()
		{
			if (isDeletingPhotos)
			{
				_iPhotoManager.CancelOperation(PhotoOperationType.DeletePhotos);
			}
			else
			{
				_iPhotoManager.CancelOperation(PhotoOperationType.DeleteAlbums);
			}
		}

		/// <summary>
		/// The default for fastAlbumUuid equals FASTPHOTOALUMBID.
		/// </summary>
		public int DeletePhotos(string deviceID, ICollection<string> photosUuid, ICollection<string> fastPhotoIDS, string fastAlbumUuid = "C8000000-0000-0000-0000-0000000000C8")
		{
			if (string.IsNullOrWhiteSpace(deviceID))
			{
				return 100009;
			}
			// appcount stays 0 when photosUuid is null or empty, so the fast deletion still runs.
			int appcount = 0;
			int totalCount = 0;
			if (photosUuid != null)
			{
				totalCount += photosUuid.Count;
			}
			if (fastPhotoIDS != null)
			{
				totalCount += fastPhotoIDS.Count;
			}
			// For example, 3 app photos and 2 fast photos give a total of 5.
			ResetResultCount(totalCount);
			if (photosUuid != null && photosUuid.Count > 0)
			{
				appcount = DeletePhotosByApp(deviceID, photosUuid);
			}
			// A nonzero code from the app deletion skips the fast deletion and is returned to the
			// caller.
			if (appcount == 0)
			{
				ReMovePhotoInfos(photosUuid);
				Thread.Sleep(100);
				if (fastPhotoIDS != null)
				{
					appcount = DeleteFastPhotos(deviceID, fastPhotoIDS, fastAlbumUuid);
					if (appcount == 0)
					{
						ReMovePhotoInfos(fastPhotoIDS);
					}
				}
			}
			// Set whatever the result was.
			IsFinish = true;
			return appcount;
		}

		private int DeleteFastPhotos(string deviceID, ICollection<string> ids, string fastAlbumUuid)
		{
			if (!OnProcessStarted(EnumOperateType.DeleteFastPhotos))
			{
				return 100018;
			}
			// Set before the call so that DeleteFinish can credit the whole batch.
			_fastCount = ids.Count;
			// Album type 2 is passed for the fast album.
			return DeletePhotos(deviceID, ids, 2, fastAlbumUuid);
		}

		private void ReMovePhotoInfos(ICollection<string> lstPhotoIDs)
		{
			if (lstPhotoIDs == null || lstPhotoIDs.Count == 0)
			{
				return;
			}
			foreach (string photoID in lstPhotoIDs)
			{
				DictionaryUtil.Remove(Photos, photoID);
			}
			// Every album's count and thumbnails are cleared, then GetAlumbsThumb recounts them
			// from the remaining Photos.
			foreach (PhotoAlbum value in Albums.Values)
			{
				value.PhotosCount = 0;
				value.ThumPaths.Clear();
			}
			GetAlumbsThumb();
		}

		/// <summary>
		/// Replaces the tally rather than adding to it.
		/// </summary>
		public void UpdateSuccedCount(int succedCount)
		{
			SuccedCount = succedCount;
		}
	}
}
