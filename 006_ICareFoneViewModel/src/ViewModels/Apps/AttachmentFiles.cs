using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Copies a chat app's attachment folder (Android "Media", iPhone "Message/Media") into another,
    /// less the kinds the user left out.
    /// </summary>
    internal static class AttachmentFiles
    {
        public static int Copy(string sourceMedia, string targetMedia, List<AttachmentDataType> leftOut, Func<int, int, bool> progress)
        {
            Dictionary<AttachmentDataType, string> folders = TransferAndToAndViewMode<BackupTransferViewData>.MediaFolders;
            List<string> files = (Directory.Exists(sourceMedia) ? Directory.GetFiles(sourceMedia, "*", SearchOption.AllDirectories) : new string[0])
                .Select(o => Path.GetRelativePath(sourceMedia, o))
                .Where(o => !Path.GetDirectoryName(o).Split(Path.DirectorySeparatorChar).Any(d => leftOut.Any(t => folders.ContainsKey(t) && d.EndsWith(folders[t]))))
                .ToList();
            for (int i = 0; i < files.Count; i++)
            {
                string target = Path.Combine(targetMedia, files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(sourceMedia, files[i]), target, true);
                if (!progress(i + 1, files.Count))
                {
                    return ConstMsgCode.CoreTransfer_OperationStop;
                }
            }
            return 0;
        }
    }
}
