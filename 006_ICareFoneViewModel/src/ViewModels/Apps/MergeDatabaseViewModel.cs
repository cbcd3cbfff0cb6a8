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
        /// The source's chats in the target app's form.
        /// </summary>
        private string ConvertedDatabase
        {
            get { return Path.Combine(ViewData.AndroidEncryptfolder, "converted.db"); }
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
                        return AppData.BackupAppData(IosDeviceID, AppId(IosDeviceID), ViewData.IOSBackupfolder, OnVMProgressUpdated);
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
            return Converter.Convert(IosSource ? Path.Combine(ViewData.IOSBackupfolder, IosDatabase) : android, ConvertedDatabase, OnVMProgressUpdated);
        }

        public void StartMergeDatabase()
        {
            RunInBackground(() =>
            {
                string target = IosSource ? Path.Combine(ViewData.AndroidDecryptfolder, AndroidDatabase) : Path.Combine(ViewData.IOSBackupfolder, IosDatabase);
                int code = RunStep(MergeOperate, () => Converter.Merge(ConvertedDatabase, target, OnVMProgressUpdated));
                OnStepCompleted("Merge", new RunInfo(code));
                return code == 0 ? 0 : FinishTransfer(code);
            });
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
                    LeaveOutMedia(ViewData.IOSBackupfolder);
                    CopyMedia(Path.Combine(ViewData.IOSBackupfolder, "Message", "Media"), Path.Combine(ViewData.AndroidDecryptfolder, "Media"));
                    return RestoreTarget(ViewData.AndroidDecryptfolder);
                });
                OnStepCompleted("Restore", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
