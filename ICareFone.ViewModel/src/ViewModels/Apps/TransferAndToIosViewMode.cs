using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.IViewModel;
using ICareFone.ViewModel.ViewDataModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// WhatsApp (Business) from an Android phone to an iPhone: StartRun copies the encrypted backup the
    /// user picked (DeviceCrypt12FilePath → Crypt12FilePath) and the attachments from the phone; the key
    /// views then get the backup's key, by a code the key server sends to the account's phone number or
    /// as the 64-digit key, which opens the backup; StartConvertData converts its chats to the iPhone
    /// app's database, UpdateFiles adds the attachments kept and RestoreToIOS restores all to the iPhone.
    /// </summary>
    public class TransferAndToIosViewMode<T> : AppBaseViewModel<T>, IWhatsappKeyViewModel<T>, INeedConvertViewModel<T>, IRestoreViewModel<T>
        where T : BackupTransferViewData, new()
    {
        protected const string AndroidDatabase = "databases/msgstore.db";

        protected const string IosDatabase = "ChatStorage.sqlite";

        /// <summary>
        /// Backup keys the key server gave on this computer, by phone number.
        /// </summary>
        private static readonly Dictionary<string, string> LocalKeys = new Dictionary<string, string>();

        private readonly WhatsAppKeyService _keyService = new WhatsAppKeyService();

        private readonly WhatsAppBackupCrypt _crypt = new WhatsAppBackupCrypt();

        protected readonly AppDataConverter Converter = new AppDataConverter();

        protected readonly AppDataBackup AppData = new AppDataBackup();

        // The operation of each stage, by which the step views follow the run.
        protected EnumOperateType_Transfer BackupOperate = EnumOperateType_Transfer.BackupProgress_Android;
        protected EnumOperateType_Transfer VerifyOperate = EnumOperateType_Transfer.FoundBackup_Android;
        protected EnumOperateType_Transfer KeyOperate = EnumOperateType_Transfer.OrderInfoNotOrder;
        protected EnumOperateType_Transfer ConvertOperate = EnumOperateType_Transfer.ConvertToSendBackup_IosToAndroid_WhatsApp;
        protected EnumOperateType_Transfer DatabaseOperate = EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios;
        protected EnumOperateType_Transfer RestoreOperate = EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp;

        /// <summary>
        /// Set by the runs that end with the conversion (the backups).
        /// </summary>
        protected bool FinishAtConvert;

        public TransferAndToIosViewMode()
        {
            ViewData.TransferType = "WATransfer_AtoiOS";
        }

        /// <summary>
        /// The Android phone whose encrypted backup is opened.
        /// </summary>
        protected virtual string AndroidDeviceID
        {
            get { return ViewData.DeviceID1; }
        }

        private string Phone
        {
            get { return ViewData.PhoneCountryCode + ViewData.PhoneNumber; }
        }

        /// <summary>
        /// Readies the run and its folders (the backup view names the copied backup after AndroidEncryptfolder).
        /// </summary>
        public override void Init()
        {
            base.Init();
            ViewData.AndroidEncryptfolder = WorkFolder(ViewData.AndroidEncryptfolder);
            ViewData.AndroidDecryptfolder = WorkFolder(ViewData.AndroidDecryptfolder);
            ViewData.IOSBackupfolder = WorkFolder(ViewData.IOSBackupfolder);
        }

        public override void StartRun()
        {
            RunInBackground(() =>
            {
                int code = RunStep(BackupOperate, BackupAndroid);
                OnStepCompleted("Backup", new RunInfo(code));
                return code != 0 ? FinishTransfer(code) : RunStep(VerifyOperate, () => 0);
            });
        }

        /// <summary>
        /// Backs the app's data of the Android phone up, without its database, which only the picked
        /// encrypted backup's key opens, and copies that backup (DeviceCrypt12FilePath) to Crypt12FilePath.
        /// </summary>
        protected int BackupAndroid()
        {
            string folder = ViewData.AndroidDecryptfolder;
            DiskHelper.DeleteDirectory(folder);
            int code = AppData.BackupAppData(AndroidDeviceID, AppId(AndroidDeviceID), folder, OnVMProgressUpdated);
            if (code == 0)
            {
                code = ReadBackup(folder, ViewData.DeviceCrypt12FilePath ?? "");
            }
            if (code == 0)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ViewData.Crypt12FilePath));
                File.Copy(Path.Combine(folder, ViewData.DeviceCrypt12FilePath), ViewData.Crypt12FilePath, true);
                DiskHelper.DeleteDirectory(Path.Combine(folder, Path.GetDirectoryName(AndroidDatabase)));
            }
            return code;
        }

        /// <summary>
        /// Opens the copied backup with the key into AndroidDecryptfolder; 0, or NotDecrypted for a
        /// key that is not the backup's.
        /// </summary>
        protected int OpenBackup(string key)
        {
            return _crypt.Decrypt(ViewData.Crypt12FilePath, key?.Replace(" ", ""), Path.Combine(ViewData.AndroidDecryptfolder, AndroidDatabase));
        }

        /// <summary>
        /// Success when a key the key server gave for the phone number opens the backup.
        /// </summary>
        public RunInfo CheckLocalExistWhatsAppKey()
        {
            string key;
            lock (LocalKeys)
            {
                LocalKeys.TryGetValue(Phone, out key);
            }
            return new RunInfo(key == null ? WhatsAppBackupCrypt.NotDecrypted : OpenBackup(key));
        }

        public void CheckWhatsAppKey()
        {
            RunInBackground(() => RequestCode(EnumOperateType_Transfer.CheckWhatsAppKey, "sms"));
        }

        public void GetSMSVerificationCode()
        {
            RunInBackground(() => RequestCode(EnumOperateType_Transfer.SMSVerificationCode, "sms"));
        }

        public void GetVoiceVerificationCode()
        {
            RunInBackground(() => RequestCode(EnumOperateType_Transfer.SMSVerificationCode, "voice"));
        }

        public void GetWAOldVerificationCode()
        {
            RunInBackground(() => RequestCode(EnumOperateType_Transfer.WAOldVerificationCode, "wa_old"));
        }

        /// <summary>
        /// The code the phone received: the key server gives the backup's key for the right code only
        /// (E100038 for a wrong one).
        /// </summary>
        public void RegistWhatsAppKey(string code)
        {
            RunInBackground(() => KeyServerStep(EnumOperateType_Transfer.SMSVerificationCode, () => _keyService.VerifyCode(Phone, code), json =>
            {
                if (json.Status != "ok")
                {
                    return (int)EnumErrorType.E100038;
                }
                int result = OpenBackup(json.Key);
                if (result == 0)
                {
                    lock (LocalKeys)
                    {
                        LocalKeys[Phone] = json.Key;
                    }
                }
                return result;
            }));
        }

        public void GetGraphicCode()
        {
            RunInBackground(() => KeyServerStep(EnumOperateType_Transfer.GetGraphicVerificationCode, () => _keyService.GetCaptcha(Phone),
                json => json.Status == "sent" ? (int)EnumErrorType.E100040 : (int)EnumErrorType.E100023));
        }

        /// <summary>
        /// The captcha's answer; once it is right the code can be asked again (E100024), else E100025.
        /// </summary>
        public void SendGraphicCode(string code)
        {
            RunInBackground(() => KeyServerStep(EnumOperateType_Transfer.SendGraphicVerificationCode, () => _keyService.VerifyCaptcha(Phone, code),
                json => json.Status == "ok" ? (int)EnumErrorType.E100024 : (int)EnumErrorType.E100025));
        }

        /// <summary>
        /// The 64-digit key typed in: 0 when it opens the backup, else E100039.
        /// </summary>
        public void GenerateWhatsAppKey(string code)
        {
            RunInBackground(() => RunStep(KeyOperate, () => OpenBackup(code) == 0 ? 0 : (int)EnumErrorType.E100039));
        }

        public RunInfo GenerateCheckWhatsAppKey(EnumOperateType_Transfer operate, string key)
        {
            return new RunInfo(RunStep(operate, () => OpenBackup(key) == 0 ? (int)EnumOperateOrderType.Success : (int)EnumErrorType.E100039));
        }

        /// <summary>
        /// Asks the key server to send a code to the phone number; once sent the views are told to take
        /// the code (E100024), an unknown number is E100008.
        /// </summary>
        private int RequestCode(EnumOperateType_Transfer oper, string method)
        {
            return KeyServerStep(oper, () => _keyService.RequestCode(Phone, method), json =>
            {
                if (json.Status != "sent")
                {
                    return (int)EnumErrorType.E100008;
                }
                VMActonCommunicate?.Invoke(new VMArg<EnumErrorType, bool>(EnumErrorType.E100024));
                return (int)EnumErrorType.E100024;
            });
        }

        /// <summary>
        /// One call to the key server as an operation whose end carries the server's answer.
        /// </summary>
        private int KeyServerStep(EnumOperateType_Transfer oper, Func<string> call, Func<AuthWhatsAppKeyJson, int> result)
        {
            AuthWhatsAppKeyJson json = new AuthWhatsAppKeyJson();
            return RunStep(oper, () =>
            {
                JsonConvert.PopulateObject(call(), json);
                return result(json);
            }, json);
        }

        public virtual void StartConvertData()
        {
            RunInBackground(() =>
            {
                int code = RunStep(ConvertOperate, ConvertData);
                OnStepCompleted("Convert", new RunInfo(code));
                return code == 0 && !FinishAtConvert ? 0 : FinishTransfer(code);
            });
        }

        /// <summary>
        /// The opened backup's chats and the attachments into the iPhone app's data in a new IOSBackupfolder.
        /// </summary>
        protected virtual int ConvertData()
        {
            if (!File.Exists(Path.Combine(ViewData.AndroidDecryptfolder, AndroidDatabase)))
            {
                return WhatsAppBackupCrypt.NotDecrypted;
            }
            DiskHelper.DeleteDirectory(ViewData.IOSBackupfolder);
            return Converter.Convert(ViewData.AndroidDecryptfolder, false, ViewData.IOSBackupfolder, OnVMProgressUpdated);
        }

        /// <summary>
        /// Keeps the source's attachments but the kinds left out (ViewData.AttachmentTypeItems) in the
        /// iPhone data under oper, then checks its database under DatabaseOperate.
        /// </summary>
        public void UpdateFiles(EnumOperateType_Transfer oper)
        {
            RunInBackground(() =>
            {
                int code = RunStep(oper, KeepAttachments);
                if (code == 0)
                {
                    code = RunStep(DatabaseOperate, () => File.Exists(Path.Combine(ViewData.IOSBackupfolder, IosDatabase)) ? 0 : (int)EnumErrorType.NoData);
                }
                return code == 0 ? 0 : FinishTransfer(code);
            });
        }

        protected virtual int KeepAttachments()
        {
            LeaveOutMedia(ViewData.IOSBackupfolder);
            return 0;
        }

        /// <summary>
        /// Replaces the app's data on the iPhone (device 2) with the prepared data.
        /// </summary>
        public void RestoreToIOS()
        {
            RunInBackground(() =>
            {
                int code = RunStep(RestoreOperate, () => RestoreTarget(ViewData.IOSBackupfolder));
                OnStepCompleted("Restore", new RunInfo(code));
                return FinishTransfer(code);
            });
        }
    }
}
