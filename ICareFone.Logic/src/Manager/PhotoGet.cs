/*
 * Loads the device's albums and photos into the inherited Albums and Photos dictionaries and
 * answers queries over them. RefreshAll sets product info and refreshes the device. It then clears
 * both caches, loads albums and then photos, which the traversal handlers store, and finally
 * rebuilds album counts and thumbnails. Any nonzero step code is logged and returned at once.
 */
using System.Collections.Generic;
using System.Threading;
using TS.Common.Helper;
using TS.Foundation.Data.Photo;
using TS.Foundation.Message.Photo;

namespace ICareFone.Logic.Manager
{
	public class PhotoGet : PhotoManagerBase
	{
		public PhotoGet()
		{
			_iPhotoManager.ActionPhotoTraversing += PhotoTraversing;
			_iPhotoManager.ActionAlbumTraversing += AlbumTraversing;
		}

		private void AlbumTraversing(AlbumTraversingMessage obj)
		{
			Albums.AddUtil(obj.Info.AlbumUUID, obj.Info);
		}

		private void PhotoTraversing(PhotoTraversingMessage obj)
		{
			if (obj != null && obj.Info != null)
			{
				PhotoInfo photoInfo = obj.Info;
				string key = photoInfo.Uuid;
				// When bit 2 is set in AlbumType, the photo is keyed by PhotoID instead of Uuid.
				// For example, type 3 gives 3 & 2 = 2, so PhotoID is used.
				if (2 == ((int)photoInfo.AlbumType & 2))
				{
					key = photoInfo.PhotoID.ToString();
				}
				Photos.AddUtil(key, obj.Info);
			}
		}

		public List<PhotoInfo> GetPhotoInfos(PhotoAlbum album)
		{
			return GetPhotoInfos(album.AlbumUUID);
		}

		/// <summary>
		/// A photo is added once even if it lists the album more than once, because of the break.
		/// </summary>
		public List<PhotoInfo> GetPhotoInfos(string uuid)
		{
			if (string.IsNullOrWhiteSpace(uuid))
			{
				return new List<PhotoInfo>();
			}
			List<PhotoInfo> list = new List<PhotoInfo>();
			foreach (PhotoInfo value in Photos.Values)
			{
				if (value == null || value.Albums == null || value.Albums.Count <= 0)
				{
					continue;
				}
				foreach (PhotoAlbum album in value.Albums)
				{
					if (album.AlbumUUID == uuid)
					{
						list.Add(value);
						break;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Results are joined album by album, so a photo in two albums of this type appears twice.
		/// </summary>
		public List<PhotoInfo> GetPhotoInfos(PhotoAlbumType albumType)
		{
			List<PhotoInfo> list = new List<PhotoInfo>();
			foreach (PhotoAlbum value in Albums.Values)
			{
				if (value.AlbumType == albumType)
				{
					List<PhotoInfo> photoInfos = GetPhotoInfos(value);
					if (photoInfos != null && photoInfos.Count > 0)
					{
						list.AddRange(photoInfos);
					}
				}
			}
			return list;
		}

		public int RefreshAll(string deviceID)
		{
			if (string.IsNullOrWhiteSpace(deviceID))
			{
				return 100009;
			}
			_iPhotoManager.SetProductVersionAndType(deviceID);
			Thread.Sleep(100);
			int num = _iPhotoManager.Refresh(deviceID);
			if (num != 0)
			{
				LogHelper.WriteErrorLog("PhotoManager.Refresh Error.deviceID={0}", deviceID);
				return num;
			}
			// The caches are cleared only after Refresh succeeds, so a failed refresh keeps the
			// old data.
			Photos.Clear();
			Albums.Clear();
			num = _iPhotoManager.GetAllAlbumInfo();
			if (num != 0)
			{
				LogHelper.WriteErrorLog("PhotoManager.GetAllAlbumInfo Error.deviceID={0}", deviceID);
				return num;
			}
			num = _iPhotoManager.GetAllPhotoInfo();
			if (num != 0)
			{
				LogHelper.WriteErrorLog("PhotoManager.GetAllPhotoInfo Error.deviceID={0}", deviceID);
				return num;
			}
			// This runs last because it needs both Albums and Photos to be filled.
			num = GetAlumbsThumb();
			if (num != 0)
			{
				LogHelper.WriteErrorLog("PhotoManager.GetAlbums Error.deviceID={0}", deviceID);
				return num;
			}
			return num;
		}


		public override void Stop()
		{
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoGet Cancelled.");
			_iPhotoManager.CancelOperation(PhotoOperationType.GetAll);
		}
	}
}
