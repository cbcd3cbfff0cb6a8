/*
 * Copies photos from a device to local paths through the shared photo manager, pairing the i-th
 * local path with the i-th remote path. The attached events raise the success or failure counters
 * for each item, report byte progress for the current file and mark the run finished.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ICareFone.Logic.Common;
using TS.Foundation.Data.Photo;
using TS.Foundation.Message.Photo;

namespace ICareFone.Logic.Manager
{
	public class PhotoExport : PhotoManagerBase
	{
		public PhotoExport()
		{
			_iPhotoManager.ActionPhotoExporting += PhotoExporting;
			_iPhotoManager.ActionPhotoExportFinish += ExportFinish;
			_iPhotoManager.ActionPhotoExportSucceed += ExportSucceed;
			_iPhotoManager.ActionPhotoExportFailed += ExportFailed;
		}

		public void ExportFinish(object obj)
		{
			IsFinish = true;
			_AppContext.WriteLog("PhotoExport.ExportFinish(SuccedCount={0}, FailedCount={1})", SuccedCount, FailedCount);
		}

		private void ExportFailed(PhotoExportFailedMessage obj)
		{
			IncreaseFailedCount();
		}

		private void ExportSucceed(PhotoExportSuccessMessage obj)
		{
			IncreaseSucceedCount();
		}

		private void PhotoExporting(PhotoExportingMessage obj)
		{
			// For example, 512 of 2048 bytes gives 0.25 for the current file.
			double value = (double)obj.CurrentSize / obj.CurrentTotalSize;
			OnProgressUpdated(value, obj);
		}

		public int ExportPhotos(string deviceID, IEnumerable<string> localPath, IEnumerable<string> remotePath)
		{
			if (string.IsNullOrWhiteSpace(deviceID) || localPath == null || remotePath == null)
			{
				return 100009;
			}
			int count = localPath.Count();
			int remotePathSize = remotePath.Count();
			// Returns 100017 when the two path lists differ in length, before any export starts.
			if (count != remotePathSize)
			{
				return 100017;
			}
			Thread.Sleep(100);
			// Counters are reset to the item count before the export begins.
			ResetResultCount(count);
			return _iPhotoManager.ExportPhotos(deviceID, localPath.ToArray(), remotePath.ToArray(), count);
		}

		public override void Stop()
		{
			_AppContext.WriteLog("ICareFone.Logic.Manager.PhotoExport Cancelled.");
			_iPhotoManager.CancelOperation(PhotoOperationType.ExportPhotos);
		}
	}
}
