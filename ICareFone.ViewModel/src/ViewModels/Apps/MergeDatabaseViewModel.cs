using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using System.IO;
using System.Text;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// A merge transfer between an Android phone and an iPhone that keeps the target's chats: StartRun
    /// copies the Android phone's encrypted backup and backs both phones' app data up; once the key
    /// views have the Android backup's key, StartConvertData opens it and converts the source's chats
    /// to the target app's form, StartMergeDatabase adds them to the target's database, and the target
    /// gets its merged data with the source's attachments kept (UpdateFiles and RestoreToIOS for an
    /// iPhone, PushFiles for an Android phone).
    /// </summary>
    public class MergeDatabaseViewModel<T> : TransferAndToIosViewMode<T>, IMergeDatabaseViewModel<T>, IPushFileViewModel<T>
        where T : BackupTransferViewData, new()
    {
        /// <summary>
        /// The app's file on a phone that holds its account's phone number.
        /// </summary>
        public const string AccountFile = "account";

        protected EnumOperateType_Transfer IosBackupOperate;

        protected EnumOperateType_Transfer MergeOperate;

        /// <summary>
        /// True for a merge from an iPhone (device 1) to an Android phone (device 2).
        /// </summary>
        protected bool IosSource;

        protected override string AndroidDeviceID
        {
            get { return IosSource ? ViewData.DeviceID2 : ViewData.DeviceID1; }
        }

        private string IosDeviceID
        {
            get { return IosSource ? ViewData.DeviceID1 : ViewData.DeviceID2; }
        }

        /// <summary>
        /// The source's app data in the target app's form.
        /// </summary>
        private string Converted
        {
            get { return Path.Combine(ViewData.AndroidEncryptfolder, "converted"); }
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                int code = RunStep(BackupOperate, BackupAndroid);
                if (code == 0)
                {
                    code = RunStep(IosBackupOperate, () =>
                    {
                        DiskHelper.DeleteDirectory(ViewData.IOSBackupfolder);
                        int result = AppData.BackupAppData(IosDeviceID, AppId(IosDeviceID), ViewData.IOSBackupfolder, OnVMProgressUpdated);
                        // The iPhone has let the backup through: the views close their unlock prompt.
                        VMActionProgressMiddleUpdated?.Invoke(ViewData);
                        return result;
                    });
                }
                OnStepCompleted("Backup", new RunInfo(code));
                return code != 0 ? FinishTransfer(code) : RunStep(VerifyOperate, () => 0);
            });
        }

        /// <summary>
        /// E00000 when the app on the phone is the phone number's account, else E100019.
        /// </summary>
        public int MatchAccount(string deviceId, string phoneNumber)
        {
            byte[] account = AppData.ReadAppFile(deviceId, AppId(deviceId), AccountFile);
            return account != null && Encoding.UTF8.GetString(account).Trim() == phoneNumber ? (int)EnumErrorType.E00000 : (int)EnumErrorType.E100019;
        }

        protected override int ConvertData()
        {
            string android = Path.Combine(ViewData.AndroidDecryptfolder, AndroidDatabase);
            if (!File.Exists(android))
            {
                return WhatsAppBackupCrypt.NotDecrypted;
            }
            DiskHelper.DeleteDirectory(Converted);
            return Converter.Convert(IosSource ? ViewData.IOSBackupfolder : ViewData.AndroidDecryptfolder, IosSource, Converted, OnVMProgressUpdated);
        }

        public void StartMergeDatabase()
        {
            RunInBackground(() =>
            {
                string database = IosSource ? AndroidDatabase : IosDatabase;
                string target = Path.Combine(IosSource ? ViewData.AndroidDecryptfolder : ViewData.IOSBackupfolder, database);
                int code = RunStep(MergeOperate, () => Converter.Merge(Path.Combine(Converted, database), target, OnVMProgressUpdated));
                OnStepCompleted("Merge", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// Adds the source's attachments, less the kinds left out, to the iPhone's merged data.
        /// </summary>
        protected override int KeepAttachments()
        {
            return AddAttachments(Path.Combine("Message", "Media"), ViewData.IOSBackupfolder);
        }

        private int AddAttachments(string media, string targetFolder)
        {
            LeaveOutMedia(Converted);
            if (Directory.Exists(Path.Combine(Converted, media)))
            {
                DiskHelper.CopyDirectory(Path.Combine(Converted, media), Path.Combine(targetFolder, media));
            }
            return 0;
        }

        /// <summary>
        /// Adds the iPhone's attachments, less the kinds left out, to the Android phone's merged data and
        /// restores it there.
        /// </summary>
        public void PushFiles()
        {
            RunInBackground(() =>
            {
                int code = RunStep(RestoreOperate, () =>
                {
                    AddAttachments("Media", ViewData.AndroidDecryptfolder);
                    return RestoreTarget(ViewData.AndroidDecryptfolder);
                });
                OnStepCompleted("Restore", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
