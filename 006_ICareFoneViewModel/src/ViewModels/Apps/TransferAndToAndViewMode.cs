using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TS.Common.Helper;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an Android phone to another: once the user has picked the app's backup
    /// on the source (DeviceCrypt12FilePath), StartRun backs the source up and reads the backup; after
    /// the user picks the attachment kinds, PushFiles puts the data on the target.
    /// </summary>
    public class TransferAndToAndViewMode<T> : AppBaseViewModel<T>, IPushFileViewModel<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// The media folder (by the end of its name, e.g. "Media/WhatsApp Video") of each kind the
        /// user can leave out.
        /// </summary>
        private static readonly Dictionary<AttachmentDataType, string> MediaFolders = new Dictionary<AttachmentDataType, string>
        {
            { AttachmentDataType.AnimatedGifs, " Animated Gifs" },
            { AttachmentDataType.Audio, " Audio" },
            { AttachmentDataType.Document, " Documents" },
            { AttachmentDataType.Images, " Images" },
            { AttachmentDataType.Stickers, " Stickers" },
            { AttachmentDataType.Video, " Video" },
            { AttachmentDataType.VoiceNotes, " Voice Notes" }
        };

        public TransferAndToAndViewMode()
        {
            ViewData.TransferType = "WATransfer_AtoA";
        }

        /// <summary>
        /// Also sets the folders the run and its views use (the backup goes to AndroidDecryptfolder).
        /// </summary>
        public override void Init()
        {
            base.Init();
            ViewData.AndroidEncryptfolder = WorkFolder(ViewData.AndroidEncryptfolder);
            ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder;
                int code = RunStep(EnumOperateType_Transfer.AndBackupNow, () => BackupSource(folder));
                OnStepCompleted("Backup", new RunInfo(code));
                if (code == 0)
                {
                    code = RunStep(EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP, () => ReadBackup(folder, ViewData.DeviceCrypt12FilePath));
                    OnStepCompleted("ReadData", new RunInfo(code));
                }
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// Drops the media folders of the kinds left out (ViewData.AttachmentTypeItems) from the backup,
        /// then restores it to the target.
        /// </summary>
        public void PushFiles()
        {
            RunInBackground(() =>
            {
                string folder = ViewData.AndroidDecryptfolder;
                int code = RunStep(EnumOperateType_Transfer.AndRestoring, () =>
                {
                    foreach (string media in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories)
                        .Where(o => ViewData.AttachmentTypeItems.Any(t => MediaFolders.ContainsKey(t) && o.EndsWith(MediaFolders[t]))))
                    {
                        DiskHelper.DeleteDirectory(media);
                    }
                    return RestoreTarget(folder);
                });
                OnStepCompleted("Transfer", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
