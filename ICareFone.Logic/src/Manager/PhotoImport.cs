/*
 * Sends photos to a device through the shared photo manager and tallies per-photo results. The
 * constructor subscribes to the manager's import events. ImportByApp or FastImport resets the
 * counts and starts an import. Success and failure events then bump the counts, and the finish
 * event marks the run done and reconciles the totals with the finish message. Stop cancels any
 * import in progress.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ICareFone.Logic.Common;
using TS.Common.Helper;
using TS.Foundation.Data.Photo;
using TS.Foundation.Message.Photo;

namespace ICareFone.Logic.Manager
{
	public class PhotoImport : PhotoManagerBase
	{
		public PhotoImport()
		{
			_iPhotoManager.ActionPhotoImporting += PhotoImporting;
			_iPhotoManager.ActionPhotoImportFinish += ImportFinish;
			_iPhotoManager.ActionPhotoImportSucceed += ImportSucceed;
			_iPhotoManager.ActionPhotoImportFailed += ImportFailed;
		}

		private void ImportFinish(object obj)
		{
			IsFinish = true;
			PhotoImportFinishMessage photoImportFinish = obj as PhotoImportFinishMessage;
			if (photoImportFinish == null)
			{
				// A missing or mistyped message is handled as one with zero counts.
				photoImportFinish = new PhotoImportFinishMessage();
			}
			// A finish message without counts takes the counts gathered from the per-photo events;
			// otherwise its counts replace them.
			if (photoImportFinish.ImportedFail == 0L && photoImportFinish.ImportedSuccess == 0L)
			{
				photoImportFinish.ImportedFail = FailedCount;
				photoImportFinish.ImportedSuccess = SuccedCount;
			}
			else
			{
				FailedCount = (int)photoImportFinish.ImportedFail;
				SuccedCount = (int)photoImportFinish.ImportedSuccess;
			}
			_AppContext.WriteLog("PhotoImport.ImportFinish(SuccedCount={0}, FailedCount={1})", SuccedCount, FailedCount);
		}

		private void ImportFailed(PhotoImportFailedMessage obj)
		{
			LogHelper.WriteLog("Import photo failed: FileName={0}", obj.FileName);
			IncreaseFailedCount();
		}

		private void ImportSucceed(PhotoImportSucceedMessage obj)
		{
			IncreaseSucceedCount();
		}

		private void PhotoImporting(PhotoImportingMessage obj)
		{
			// Progress is the ratio for the current file, for example 512 of 2048 bytes gives
			// 0.25. A zero CurrentTotalSize gives NaN or infinity rather than an exception.
			double value = (double)obj.CurrentSize / obj.CurrentTotalSize;
			OnProgressUpdated(value, obj);
		}

		public int ImportByApp(string deviceId, IEnumerable<string> photos)
		{
			if (string.IsNullOrWhiteSpace(deviceId) || photos == null)
			{
				return 100009;
			}
			// The sequence is enumerated twice, once here and again by ToArray, so it should yield
			// the same items both times.
			int count = photos.Count();
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoImport.ImportPhotosByApp({0}, {1})", deviceId, count);
			Thread.Sleep(100);
			// Counts are reset to the new total before the import call, so events raised during it
			// are tallied for this run.
			ResetResultCount(count);
			return _iPhotoManager.ImportPhotosByApp(deviceId, photos.ToArray(), count);
		}

		/// <summary>
		/// Imports into the fast album by default; a blank album id is rejected.
		/// </summary>
		public int FastImport(string deviceId, IEnumerable<string> photos, string albumid = "C8000000-0000-0000-0000-0000000000C8")
		{
			if (string.IsNullOrWhiteSpace(deviceId) || string.IsNullOrWhiteSpace(albumid) || photos == null)
			{
				return 100009;
			}
			int count = photos.Count();
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoImport.FastImport({0}, {1},{2})", deviceId, count, albumid);
			Thread.Sleep(100);
			ResetResultCount(count);
			// Unlike ImportByApp, this import targets a specific album by its id.
			return _iPhotoManager.ImportPhotos(deviceId, photos.ToArray(), count, albumid);
		}

		public override void Stop()
		{
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoImport.ImportPhotos Cancelled.");
			// The same cancel applies to imports started by either ImportByApp or FastImport.
			_iPhotoManager.CancelOperation(PhotoOperationType.ImportPhotos);
		}
	}
}
