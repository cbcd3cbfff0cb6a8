/*
 * Drives whole backup and restore runs through the view models, the way their views would. Each
 * step goes through Result, which records the step's view data and waits up to ten seconds for the
 * matching result on the static ProcessViewModelBase.VMActionResult event. Devices are fakes
 * registered with the shared DeviceService, app files are kept by AppDataBackup, and cloud
 * accounts and backups are seeded into CloudBackupStore. The constructor points the product folder
 * and backup root at a per-test temporary folder and subscribes to the static events. Dispose
 * unsubscribes, restores those statics and removes the test's devices and folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Apps.SocialApps.Cloud;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;
using TS.Foundation.Data;
using TS.Foundation.Data.Backup;
using TS.Foundation.Data.Device;
using TS.Service;
using TSCommon.iCloud;
using Xunit;

namespace Tests.Backup
{
    /// <summary>
    /// Backups to this computer (from a phone, Google Drive, iCloud) and restores of them to a phone,
    /// through their view models as the backup and restore views drive them. The runs report through
    /// the static hub, so the classes whose tests watch it run one after another.
    /// </summary>
    [Collection("ViewModelRuns")]
    public class BackupRestoreViewModelTests : IDisposable
    {
        private const string IOSApp = "net.whatsapp.WhatsApp", AndroidApp = "com.whatsapp";
        /// <summary>
        /// The 64-digit key that the encrypted chat databases are made with. KeyStep derives a
        /// wrong key from it by replacing each '0' with '1'.
        /// </summary>
        private const string Key = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";
        private readonly DeviceService _devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
        private readonly AppDataBackup _apps = new AppDataBackup();
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "backup-restore-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Prefix for every device ID made here. The devices stay in the shared DeviceService until
        /// Dispose, so the prefix keeps them apart from other tests' devices.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");
        private readonly string _product = DirectoryHelper.AppProductName;
        /// <summary>
        /// The handler adds to this list under a lock; KeyStep reads it under the same lock.
        /// </summary>
        private readonly List<EnumOperateType_Transfer> _started = new List<EnumOperateType_Transfer>();
        /// <summary>
        /// Results arrive through the event handler. The blocking collection lets Result wait for
        /// one with a timeout.
        /// </summary>
        private readonly BlockingCollection<RunInfo> _results = new BlockingCollection<RunInfo>();
        private readonly Action<EnumOperateType_Transfer, VMArg<object, bool>> _onStarted;
        private readonly Action<RunInfo> _onResult;
        /// <summary>
        /// The one operation the fake view declines. While it is NONE, every operation that gets
        /// started is allowed to go on.
        /// </summary>
        private EnumOperateType_Transfer _refuse = EnumOperateType_Transfer.NONE;
        /// <summary>
        /// View data of the step under way. _onResult drops results whose Obj is any other instance
        /// (a reference comparison).
        /// </summary>
        private object _viewData;

        public BackupRestoreViewModelTests()
        {
            SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsApp;
            // The backup list goes to the test's folder.
            DirectoryHelper.AppProductName = _folder;
            // The backup list and the backups themselves both land under the test's folder, which
            // Dispose deletes.
            BackupFolderHelper.BackupRoot = Folder("backups");
            _onStarted = (op, arg) =>
            {
                lock (_started) { _started.Add(op); }
                // Answers the view model's question of whether to go on. It is false only for
                // _refuse, which is how a test plays a user who declines a prompt such as the iOS
                // 27 risk.
                arg.ReturnObj = op != _refuse;
            };
            _onResult = r => { if (r.Obj == _viewData) _results.Add(r); };
            ProcessViewModelBase.VMActionProcessStartedWithArg += _onStarted;
            ProcessViewModelBase.VMActionResult += _onResult;
        }

        public void Dispose()
        {
            ProcessViewModelBase.VMActionProcessStartedWithArg -= _onStarted;
            ProcessViewModelBase.VMActionResult -= _onResult;
            DirectoryHelper.AppProductName = _product;
            BackupFolderHelper.BackupRoot = null;
            // Clears the selection that a backup run leaves behind, so the next test starts with
            // none.
            SocialAppsHelper.CurrentSelectedBackup = null;
            foreach (string id in new[] { "src", "tgt" })
            {
                _devices.RemoveDevice(_id + id);
            }
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        private IDeviceContextBase Phone(string name, bool ios)
        {
            // iPhones get the display name "iPhone " plus the name, which BackUp's list entry
            // takes as its Name (see the Business test). Android phones use the ID as their serial
            // number.
            IDeviceContextBase device = ios ? new DeviceContext { DeviceID = _id + name, NameWithType = "iPhone " + name, IsTrust = true } : new AndroidContext { DeviceID = _id + name, SerialNumber = _id + name };
            _devices.AddDevice(device);
            return device;
        }

        private string Folder(string name)
        {
            return Path.Combine(_folder, name);
        }

        /// <summary>Runs the call and waits for the result of the view model's run.</summary>
        private int Result(object viewData, Action run)
        {
            // Set before run() so that a result raised synchronously inside run is already matched
            // by _onResult.
            _viewData = viewData;
            run();
            // A run that never reports fails the test with "no result" after ten seconds instead
            // of hanging.
            Assert.True(_results.TryTake(out RunInfo result, 10000), "no result");
            return result.Code;
        }

        private string Text(string deviceId, string appId, string path)
        {
            byte[] data = _apps.ReadAppFile(deviceId, appId, path);
            // A missing file gives null data, which stays null so that asserts can tell an absent
            // file from an empty one.
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        private static Dictionary<string, byte[]> Files(params string[] pathsAndTexts)
        {
            var files = new Dictionary<string, byte[]>();
            // Arguments alternate path then text. For example, Files("Media/a.jpg", "jpg") gives
            // one entry holding the three UTF-8 bytes.
            for (int i = 0; i < pathsAndTexts.Length; i += 2) files[pathsAndTexts[i]] = Encoding.UTF8.GetBytes(pathsAndTexts[i + 1]);
            return files;
        }

        /// <summary>A chat database encrypted with the backup key, as the app backs it up to the cloud.</summary>
        private byte[] Encrypted(string chats)
        {
            // Builds the encrypted backup as a file of a device ID that is never registered, then
            // reads its bytes back so they can be seeded into a cloud backup.
            string path = new WhatsAppBackupCrypt().CreateBackup(_id + "cloud", AndroidApp, Encoding.UTF8.GetBytes(chats), Key);
            return _apps.ReadAppFile(_id + "cloud", AndroidApp, path);
        }

        private static BackupFileInfo ListEntry(string path)
        {
            // Single fails the test unless exactly one listed backup has this path.
            return ObjSerializer.GetJsonList<BackupFileInfo>(SocialAppsHelper.BackupListJSON).Single(o => o.Path == path);
        }

        /// <summary>
        /// The key step as the key view drives it: it shows the key entry only for IsBackupCrypt15, refuses
        /// a wrong key (E100039) and goes on to StartConvertData after a key that opens the backup under
        /// OrderInfoNotOrder, the operation it continues on for the 64-digit key.
        /// </summary>
        private void KeyStep(TransferAndToIosViewMode<BackupTransferViewData> vm)
        {
            Assert.True(vm.ViewData.IsBackupCrypt15);
            Assert.Equal((int)EnumErrorType.E100039, Result(vm.ViewData, () => vm.GenerateWhatsAppKey(Key.Replace('0', '1'))));
            Assert.Equal(0, Result(vm.ViewData, () => vm.GenerateWhatsAppKey(Key)));
            // The last operation started must be OrderInfoNotOrder, the one the key step continues
            // on.
            lock (_started) { Assert.Equal(EnumOperateType_Transfer.OrderInfoNotOrder, _started.Last()); }
            Assert.Equal(0, Result(vm.ViewData, vm.StartConvertData));
        }

        /// <summary>
        /// Backs the iPhone up, the run ending at the success page; the backup's list entry.
        /// </summary>
        private BackupFileInfo BackUp(IDeviceContextBase iphone)
        {
            var vm = new IOSBackupViewModel<BackupTransferViewData>();
            // The device check comes first and the run second; the run is expected to reach the
            // success page, which starts TsRuningLogViewDispaly.
            Assert.Equal(0, Result(vm.ViewData, () => vm.CheckDeviceState(iphone)));
            Assert.Equal(0, Result(vm.ViewData, vm.StartRun));
            Assert.Contains(EnumOperateType_Transfer.TsRuningLogViewDispaly, _started);
            // The list entry is found through the folder that the run wrote the iPhone backup to.
            return ListEntry(vm.ViewData.IOSBackupfolder);
        }

        /// <summary>
        /// Backs the Android phone's app up as the backup views drive it: the user picks the app's
        /// encrypted backup, the key opens it; the result of the last step.
        /// </summary>
        private int BackUpAndroid(IDeviceContextBase phone, string pickedBackup)
        {
            var vm = new AndroidBackupViewModel<BackupTransferViewData>();
            vm.ViewData.AndroidEncryptfolder = Folder("crypt");
            // Both folders sit under the test's folder, so Dispose removes what the run leaves
            // there.
            vm.ViewData.AndroidDecryptfolder = Folder("work");
            Assert.Equal(0, Result(vm.ViewData, () => vm.CheckDeviceState(phone)));
            // The backup's path on the phone, as the user picked it. A null value means no backup
            // was picked (see the NoData test).
            vm.ViewData.DeviceCrypt12FilePath = pickedBackup;
            vm.ViewData.Crypt12FilePath = Path.Combine(Folder("crypt"), "picked.crypt15");
            int code = Result(vm.ViewData, vm.StartRun);
            // The key and conversion steps run only after a successful run. A nonzero code such as
            // NoData is returned unchanged.
            if (code == 0)
            {
                Assert.Equal(0, Result(vm.ViewData, () => vm.GenerateWhatsAppKey(Key)));
                code = Result(vm.ViewData, vm.StartConvertData);
            }
            return code;
        }

        [Fact]
        public void BusinessIPhoneBackup_WritesAnIPhoneBackupListedAsTheSelectedOne_ThatRestoresToAnotherIPhone()
        {
            // WhatsApp Business as the home page picks it.
            SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsAppB;
            // Shadows the class constant with the Business app's iOS ID for this test.
            const string IOSApp = "net.whatsapp.WhatsAppSMB";
            IDeviceContextBase src = Phone("src", true), tgt = Phone("tgt", true);
            _apps.WriteAppFile(src.DeviceID, IOSApp, "ChatStorage.sqlite", Encoding.UTF8.GetBytes("Anna: hi"));
            _apps.InstallApp(tgt.DeviceID, IOSApp);

            BackupFileInfo entry = BackUp(src);

            Assert.True(entry.IsIOSBackup);
            Assert.Equal("WhatsAppBusiness", entry.SocialAppName);
            Assert.Equal("iPhone src", entry.Name);
            Assert.Equal("Device", entry.BackupSource);
            Assert.True(File.Exists(Path.Combine(entry.Path, "Manifest.db")));
            Assert.Equal(entry.Path, SocialAppsHelper.CurrentSelectedBackup.Path);

            var restore = new RestoreIosToIosViewModel<BackupTransferViewData>();
            restore.ViewData.IOSBackupfolder = Folder("restore");
            // The target on iOS 27: the run stops unless the user continues past the risk prompt.
            ((DeviceContext)tgt).Property.ProductVersion = "27.0";
            _refuse = EnumOperateType_Transfer.CheckiOS27Risk;
            Assert.Equal(ProcessViewModelBase<BackupTransferViewData>.RefusedByView, Result(restore.ViewData, () => restore.CheckDeviceState(null, tgt)));
            _refuse = EnumOperateType_Transfer.NONE;
            Assert.Equal(0, Result(restore.ViewData, () => restore.CheckDeviceState(null, tgt)));
            Assert.Equal(0, Result(restore.ViewData, restore.StartRun));
            Assert.Equal("Anna: hi", Text(tgt.DeviceID, IOSApp, "ChatStorage.sqlite"));
        }

        [Fact]
        public void AndroidBackup_RestoresToAnIPhoneConvertedLessTheLeftOutMedia_AndToAnAndroidPhone()
        {
            IDeviceContextBase src = Phone("src", false), tgt = Phone("tgt", true);
            string picked = new WhatsAppBackupCrypt().CreateBackup(src.DeviceID, AndroidApp, Encoding.UTF8.GetBytes("Ben: hello"), Key);
            _apps.WriteAppFile(src.DeviceID, AndroidApp, "Media/WhatsApp Images/IMG-1.jpg", Encoding.UTF8.GetBytes("jpg"));
            _apps.WriteAppFile(src.DeviceID, AndroidApp, "Media/WhatsApp Video/VID-1.mp4", Encoding.UTF8.GetBytes("mp4"));
            _apps.InstallApp(tgt.DeviceID, IOSApp);

            Assert.Equal(0, BackUpAndroid(src, picked));
            BackupFileInfo entry = ListEntry(SocialAppsHelper.CurrentSelectedBackup.Path);
            Assert.False(entry.IsIOSBackup);
            Assert.Equal("Ben: hello", File.ReadAllText(Path.Combine(entry.Path, "databases", "msgstore.db")));

            var toIos = new RestoreAndToIosViewModel<BackupTransferViewData>();
            toIos.ViewData.AndroidDecryptfolder = Folder("android");
            toIos.ViewData.IOSBackupfolder = Folder("ios");
            Assert.Equal(0, Result(toIos.ViewData, () => toIos.CheckDeviceState(null, tgt)));
            Assert.Equal(0, Result(toIos.ViewData, toIos.StartRun));
            // Video is the only type left out, so the image must reach the iPhone and the video
            // must not.
            toIos.ViewData.AttachmentTypeItems = new List<AttachmentDataType> { AttachmentDataType.Video };
            Assert.Equal(0, Result(toIos.ViewData, toIos.StartConvertData));
            Assert.Equal(0, Result(toIos.ViewData, toIos.RestoreToIOS));
            Assert.Equal("Ben: hello", Text(tgt.DeviceID, IOSApp, "ChatStorage.sqlite"));
            Assert.Equal("jpg", Text(tgt.DeviceID, IOSApp, "Message/Media/WhatsApp Images/IMG-1.jpg"));
            Assert.Null(Text(tgt.DeviceID, IOSApp, "Message/Media/WhatsApp Video/VID-1.mp4"));

            // Changes the phone's database so that the restore back to the same phone must bring
            // back the backup's "Ben: hello".
            _apps.WriteAppFile(src.DeviceID, AndroidApp, "databases/msgstore.db", Encoding.UTF8.GetBytes("changed"));
            var toAndroid = new RestoreAndToAndViewModel<BackupTransferViewData>();
            toAndroid.ViewData.AndroidDecryptfolder = Folder("android2");
            Assert.Equal(0, Result(toAndroid.ViewData, () => toAndroid.CheckDeviceState(null, src)));
            Assert.Equal(0, Result(toAndroid.ViewData, toAndroid.StartRun));
            Assert.Equal(0, Result(toAndroid.ViewData, toAndroid.PushFiles));
            Assert.Equal("Ben: hello", Text(src.DeviceID, AndroidApp, "databases/msgstore.db"));
        }

        /// <summary>
        /// A GBWhatsApp backup restores to WhatsApp from the GB-to-WhatsApp restore view, and to GBWhatsApp only from the GB one.
        /// </summary>
        [Fact]
        public void GBBackup_RestoresToWhatsApp_OrToGBWhatsApp()
        {
            IDeviceContextBase src = Phone("src", false), tgt = Phone("tgt", false);
            string picked = new WhatsAppBackupCrypt().CreateBackup(src.DeviceID, AndroidApp, Encoding.UTF8.GetBytes("Ben: hello"), Key);
            Assert.Equal(0, BackUpAndroid(src, picked));
            _apps.InstallApp(tgt.DeviceID, AndroidApp);
            // Switches to GBWhatsApp only after the backup is made. The finally block switches
            // back so that later tests run as WhatsApp.
            SocialAppsHelper.CurrentAppType = RestoreAppType.GBWhatsApp;
            try
            {
                var toWhatsApp = new RestoreAndToAndViewModel<BackupTransferViewData>();
                toWhatsApp.ViewData.AndroidDecryptfolder = Folder("wa");
                Assert.Equal(0, Result(toWhatsApp.ViewData, () => toWhatsApp.CheckDeviceState(null, tgt)));
                Assert.Equal(0, Result(toWhatsApp.ViewData, toWhatsApp.StartRun));
                Assert.Equal(0, Result(toWhatsApp.ViewData, toWhatsApp.PushFiles));
                Assert.Equal("Ben: hello", Text(tgt.DeviceID, AndroidApp, "databases/msgstore.db"));

                var toGB = new RestoreAndGBToAndGBViewModel<BackupTransferViewData>();
                // The GB-to-GB view's device check on a phone with plain WhatsApp is expected to
                // end with 100004.
                Assert.Equal(100004, Result(toGB.ViewData, () => toGB.CheckDeviceState(null, tgt)));
            }
            finally
            {
                SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsApp;
            }
        }

        /// <summary>
        /// A backup that finds no chats ends with NoData before the success page, leaves no folder and lists nothing.
        /// </summary>
        [Fact]
        public void AndroidBackupWithoutChats_EndsWithNoData_AndListsNothing()
        {
            IDeviceContextBase src = Phone("src", false);
            _apps.WriteAppFile(src.DeviceID, AndroidApp, "Media/WhatsApp Images/IMG-1.jpg", Encoding.UTF8.GetBytes("jpg"));

            // No picked backup and no chat database, only media: the run must end with NoData.
            Assert.Equal((int)EnumErrorType.NoData, BackUpAndroid(src, null));

            Assert.Empty(ObjSerializer.GetJsonList<BackupFileInfo>(SocialAppsHelper.BackupListJSON));
            // The success page is never started, so the run ended before it.
            Assert.DoesNotContain(EnumOperateType_Transfer.TsRuningLogViewDispaly, _started);
        }

        [Fact]
        public void IPhoneBackupRestoredToAndroid_IsConverted()
        {
            IDeviceContextBase src = Phone("src", true), tgt = Phone("tgt", false);
            _apps.WriteAppFile(src.DeviceID, IOSApp, "ChatStorage.sqlite", Encoding.UTF8.GetBytes("Anna: hi"));
            _apps.InstallApp(tgt.DeviceID, AndroidApp);
            BackUp(src);

            var restore = new RestoreIosToAndViewModel<BackupTransferViewData>();
            restore.ViewData.AndroidDecryptfolder = Folder("restore");
            Assert.Equal(0, Result(restore.ViewData, () => restore.CheckDeviceState(null, tgt)));
            Assert.Equal(0, Result(restore.ViewData, restore.StartRun));
            // Restoring an iPhone backup to Android is expected to start the end-to-end key view
            // operation along the way.
            Assert.Contains(EnumOperateType_Transfer.StartEndToEndGetKeyViewOperation, _started);
            Assert.Equal(0, Result(restore.ViewData, restore.PushFiles));
            Assert.Equal("Anna: hi", Text(tgt.DeviceID, AndroidApp, "databases/msgstore.db"));
        }

        [Fact]
        public void GoogleDriveBackup_RefusesAWrongPassword_ListsTheAccountsBackups_AndDownloadsTheChosenOneOpenedWithItsKey()
        {
            string account = _id + "@gmail.example";
            CloudBackupStore.Google.AddAccount(account, "secret");
            // The older backup holds only media, while the newer one holds the encrypted chat
            // database. The list is expected newest first, with only the one that holds chats
            // marked as supported.
            CloudBackupStore.Google.AddBackup(account, new CloudBackup { Name = "old", PhoneNumber = "+1 555", Time = new DateTime(2024, 1, 1), Files = Files("Media/a.jpg", "jpg") });
            var chats = new CloudBackup { Name = "new", PhoneNumber = "+1 555", Time = new DateTime(2025, 1, 1) };
            chats.Files["Databases/msgstore.db.crypt15"] = Encrypted("Cleo: hey");
            CloudBackupStore.Google.AddBackup(account, chats);
            var vm = new GoogleBackupViewModel<BackupTransferViewData>();
            var files = new GoogleFilesViewModel<GoogleBackupFileModel>();

            Assert.Equal((int)ICloudLoginSyncCode.AccountOrPwdError, Result(vm.ViewData, () => vm.Login(account, "wrong")));
            Assert.Equal(0, Result(vm.ViewData, () => vm.Login(account, "secret")));
            Assert.Equal(0, Result(files.ViewData, files.QueryWhatsAppBackups));
            Assert.Equal(new[] { "new", "old" }, files.ViewData.Items.Select(o => o.FileName));
            Assert.Equal(new[] { true, false }, files.ViewData.Items.Select(o => o.IsSupported));

            // The chosen backup is handed to the backup view model before its download starts.
            vm.PrepareBackup(files.ViewData.Items[0]);
            Assert.Equal(0, Result(files.ViewData, () => files.StartDownload(files.ViewData.Items[0])));
            vm.ViewData.AndroidDecryptfolder = Folder("work");
            // The local run works on the downloaded files in the work folder, then KeyStep opens
            // them with the key.
            Assert.Equal(0, Result(vm.ViewData, vm.StartRun));
            KeyStep(vm);
            BackupFileInfo entry = ListEntry(SocialAppsHelper.CurrentSelectedBackup.Path);
            Assert.Equal("Google", entry.BackupSource);
            Assert.Equal("Cleo: hey", File.ReadAllText(Path.Combine(entry.Path, "databases", "msgstore.db")));
        }

        [Fact]
        public void ICloudBackup_AsksForTheTwoStepCode_ListsTheBackups_AndMakesTheChosenOneAnIPhoneBackup()
        {
            string account = _id + "@icloud.example";
            CloudBackupStore.ICloud.AddAccount(account, "secret", "123456", "+1 555");
            var chats = new CloudBackup { Name = "iPhone", PhoneNumber = "+1 555", Time = DateTime.Now };
            chats.Files["ChatStorage.sqlite.enc"] = Encrypted("Dan: yo");
            CloudBackupStore.ICloud.AddBackup(account, chats);
            var vm = new ICloudViewModel<BackupTransferViewData>();
            var files = new ICloudFilesViewModel<FileModel>();
            var signIns = new List<int>();
            // Records the code of each run the files view model completes, in order; the test
            // checks the whole sequence at the end.
            files.RunCompleted += (op, info) => signIns.Add(info.Code);

            Assert.Equal((int)ICloudLoginSyncCode.AccountOrPwdError, Result(files.ViewData, () => files.Login(account, "wrong")));
            // The right password is still not enough for this account, which asks for the two-step
            // code.
            Assert.Equal((int)ICloudLoginSyncCode.NeedDoubleVerify, Result(files.ViewData, () => files.Login(account, "secret")));
            string phone = null;
            // Returns at once rather than through the event, and fills phone with the trusted
            // number it sent the code to.
            Assert.Equal(0, files.SendVerifyCode((int)EnumDoubleVerify.TrustedBySmsNumber, ref phone).Code);
            Assert.Equal("+1 555", phone);
            Assert.Equal(0, Result(files.ViewData, () => files.ValidatePhoneNumber("123456")));
            Assert.Contains(EnumOperateType_Transfer.StartAuthProcess, _started);

            vm.ViewData.IOSBackupfolder = Folder("work");
            Assert.Equal(0, Result(vm.ViewData, vm.StartRun));
            FileModel chosen = Assert.Single(vm.ICloudFiles);
            vm.ViewData.DeviceName1 = chosen.PhoneNumber;
            vm.ViewData.Crypt12FilePath = Path.Combine(chosen.FilePath, "ChatStorage.sqlite.enc");
            // The encrypted chat file must be recognised as the twelve form, which the out flag
            // reports.
            Assert.True(vm.TryGetBackupEncryptType(vm.ViewData.Crypt12FilePath, out bool isTwelve) && isTwelve);
            Assert.Equal(0, Result(files.ViewData, files.DecryptBackup));
            // SetEncryptType runs after decryption and sets the transfer type that is asserted
            // next.
            vm.SetEncryptType();
            Assert.Equal("WA_iCloudBackup", vm.ViewData.TransferType);
            KeyStep(vm);

            BackupFileInfo entry = SocialAppsHelper.CurrentSelectedBackup;
            Assert.Equal("iCloud", ListEntry(entry.Path).BackupSource);
            Assert.True(entry.IsIOSBackup);
            // Reads the app's files back out of the new iPhone backup through the app's domain, to
            // check the chats inside it.
            BackupFolderHelper.ReadIOSBackup(entry.Path, BackupFolderHelper.Domain(IOSApp), Folder("check"));
            Assert.Equal("Dan: yo", File.ReadAllText(Path.Combine(Folder("check"), "ChatStorage.sqlite")));
            Assert.Equal(new[] { 1, 2, 0, 0 }, signIns);
        }
    
        /// <summary>
        /// An encrypted iTunes backup opens only with its password, and so does the iPhone's backup encryption,
        /// which stops a run from the iPhone until it is off.
        /// </summary>
        [Fact]
        public void EncryptedBackupAndPhone_RefuseAWrongPassword_AndOpenWithTheRightOne()
        {
            IDeviceContextBase src = Phone("src", true);
            _apps.WriteAppFile(src.DeviceID, IOSApp, "ChatStorage.sqlite", Encoding.UTF8.GetBytes("Anna: hi"));
            string backup = BackUp(src).Path;
            // Encrypts the finished backup in place with the password "pw".
            new ITunesBackupDecryptor().Encrypt(backup, "pw");
            var decrypt = new iTunesBackupViewModel<ViewDataBase>();

            Assert.True(SocialAppsHelper.GetBackupInfo(backup, "iTunes", null, false).IsEncrypted);
            // A wrong password is expected to give 1, and the right one 0, with the output folder
            // reading as unencrypted.
            Assert.Equal(1, Result(decrypt.ViewData, () => decrypt.DecryptiTunesBackup(backup, Folder("plain"), "wrong")));
            Assert.Equal(0, Result(decrypt.ViewData, () => decrypt.DecryptiTunesBackup(backup, Folder("plain"), "pw")));
            Assert.False(SocialAppsHelper.GetBackupInfo(Folder("plain"), "iTunes", null, false).IsEncrypted);

            // Registers the same iPhone again, now with backup encryption on and its password.
            _devices.AddDevice(src, true, "pw");
            var run = new IOSBackupViewModel<BackupTransferViewData>();
            // With backup encryption on the phone, the device check ends with RefusedByView.
            Assert.Equal(ProcessViewModelBase<BackupTransferViewData>.RefusedByView, Result(run.ViewData, () => run.CheckDeviceState(src)));
            var phone = new IOSViewModelBase<ViewDataBase>();
            Assert.Equal(1, Result(phone.ViewData, () => phone.RemoveIOSPassword(src.DeviceID, "wrong")));
            // A failed removal must leave the phone's encryption on.
            Assert.True(DeviceHelper.IsIOSDeviceEncrypted(src.DeviceID));
            Assert.Equal(0, Result(phone.ViewData, () => phone.RemoveIOSPassword(src.DeviceID, "pw")));
            Assert.False(DeviceHelper.IsIOSDeviceEncrypted(src.DeviceID));
            // Once the password is removed, the same view model's check goes through.
            Assert.Equal(0, Result(run.ViewData, () => run.CheckDeviceState()));
        }
    }
}
