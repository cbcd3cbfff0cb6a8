/*
 * Base class for photo operations. It holds the photo manager handle, Photos keyed by id and
 * Albums keyed by album UUID, which subclasses fill and prune. It classifies the device app's
 * state, checks its installed version, and recomputes each album's photo count and first thumbnail
 * from Photos. Stop is an empty hook that subclasses override to cancel their own operation.
 */
using System;
using System.Collections.Generic;
using ICareFone.Logic.Common;
using TS.Common.Helper;
using TS.Foundation.Data.Photo;
using TS.Service.ManagerEncaps;

namespace ICareFone.Logic.Manager
{
	public class PhotoManagerBase : ManagerBase
	{
		public const string FASTPHOTOALUMBID = "C8000000-0000-0000-0000-0000000000C8";

		protected PhotoManager _iPhotoManager = IoC.GetOrNewSigton<PhotoManager>(true);

		public Dictionary<string, PhotoInfo> Photos { get; } = new Dictionary<string, PhotoInfo>();


		public Dictionary<string, PhotoAlbum> Albums { get; } = new Dictionary<string, PhotoAlbum>();


		public PhotoManagerBase()
		{
			// Fetches the manager again if the field initializer produced null.
			if (_iPhotoManager == null)
			{
				_iPhotoManager = IoC.GetOrNewSigton<PhotoManager>(true);
			}
		}

		public iCareFoneAppMode GetAppState(string deviceID)
		{
			int appState = _iPhotoManager.IsAppOpened(deviceID);

			// 0 means not installed, 5 or 65795 means mounted, and any other value means not
			// mounted.
			if (appState == 0)
			{
				return iCareFoneAppMode.iCareFoneAppNotInstall;
			}
			if (5 == appState || 65795 == appState)
			{
				return iCareFoneAppMode.iCareFoneAppMounted;
			}
			return iCareFoneAppMode.iCareFoneAppNotMounted;
		}

		public bool IsAppInstalled(string deviceID)
		{
			// Requires at least version 3.0 of the given bundle identifier.
			return AppVersionCompare(deviceID, new Version(3, 0), "com.Peldabex.iCareFone");
		}

		/// <summary>
		/// Adds to the existing counts, so callers must zero them first. For example, 3 photos in
		/// album A add 3 to its count and keep only the first thumbnail path. Albums missing from
		/// Albums are skipped, and the method always returns 0.
		/// </summary>
		protected int GetAlumbsThumb()
		{
			foreach (PhotoInfo value in Photos.Values)
			{
				if (value == null || value.Albums == null || value.Albums.Count <= 0)
				{
					continue;
				}
				foreach (PhotoAlbum album in value.Albums)
				{
					try
					{
						PhotoAlbum photoAlbum = Albums.GetValue(album.AlbumUUID);
						if (photoAlbum != null)
						{
							photoAlbum.PhotosCount++;
							if (photoAlbum.ThumPaths.Count < 1)
							{
								photoAlbum.ThumPaths.Add(value.ThumbPath);
							}
						}
					}
					catch (Exception ex)
					{
						// An error on one album is logged and the loop goes on.
						LogHelper.WriteExceptionLog("GetAlumbsThumb:", ex);
					}
				}
			}
			return 0;
		}

		public virtual void Stop()
		{
		}

		public void StopPhotos(string deviceID)
		{
			_iPhotoManager.StopPhotos(deviceID);
		}
	}
}
