/*
 * Drives the WhatsApp cross-platform, merge and GBWhatsApp transfers through their view models
 * step by step. App files are written through AppDataBackup, encrypted backups are made with
 * WhatsAppBackupCrypt, and accounts are registered on WhatsAppKeyService. Each instance connects
 * its own source and target under a random id and uses a random ten-digit phone number. Three
 * static events feed the test: results go to a blocking queue, while ended operations, with a NONE
 * marker at the middle of an iPhone backup, go to an ordered list. All three are filtered on
 * _viewData. Start performs the shared opening, and each test then calls the remaining steps and
 * checks the target's files.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels.Apps.GBWhatsApp;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Apps.SocialApps.Local.WhatsApp;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Service;
using Xunit;

namespace Tests.Transfer
{
    /// <summary>
    /// The cross-platform, merge and GBWhatsApp transfers through their view models, driven as the key and step views drive them.
    /// </summary>
    [Collection("ViewModelRuns")]
    public class CrossPlatformTransferTests : IDisposable
    {
        /// <summary>
        /// The key every backup here is encrypted with and registered under; its 64 characters are
        /// what the 64-digit key steps read.
        /// </summary>
        private const string Key = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";
        /// <summary>
        /// The Android and iPhone WhatsApp package names that app files are stored under.
        /// </summary>
        private const string WA = "com.whatsapp", IosWA = "net.whatsapp.WhatsApp";
        private readonly DeviceService _devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
        private readonly AppDataBackup _apps = new AppDataBackup();
        private readonly WhatsAppBackupCrypt _crypt = new WhatsAppBackupCrypt();
        private readonly WhatsAppKeyService _server = new WhatsAppKeyService();
        private readonly string _id = Guid.NewGuid().ToString("N");
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cross-platform-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Random per instance so numbers registered on the key service don't clash between tests.
        /// The first two digits are taken as the country code and the other eight as the number.
        /// </summary>
        private readonly string _phone = "44" + new Random().Next(10000000, 99999999);
        /// <summary>
        /// LastEnded and AtMiddle read positions in this list, so the order of additions matters.
        /// </summary>
        private readonly List<EnumOperateType_Transfer> _ended = new List<EnumOperateType_Transfer>();
        private readonly BlockingCollection<RunInfo> _results = new BlockingCollection<RunInfo>();
        private readonly Action<EnumOperateType_Transfer, RunInfo> _onEnded;
        private readonly Action<RunInfo> _onResult;
        private readonly Action<object> _onMiddle;
        private object _viewData;

        public CrossPlatformTransferTests()
        {
            SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsApp;
            _onEnded = (op, r) => { if (r.Obj == _viewData) lock (_ended) { _ended.Add(op); } };
            _onResult = r => { if (r.Obj == _viewData) _results.Add(r); };
            // The middle of the iPhone backup (the views close their unlock prompt) goes in among the ended operations as NONE.
            _onMiddle = d => { if (d == _viewData) lock (_ended) { _ended.Add(EnumOperateType_Transfer.NONE); } };
            ProcessViewModelBase.VMActionProcessEnded += _onEnded;
            ProcessViewModelBase.VMActionResult += _onResult;
            ProcessViewModelBase.VMActionProgressMiddleUpdated += _onMiddle;
        }

        public void Dispose()
        {
            ProcessViewModelBase.VMActionProcessEnded -= _onEnded;
            ProcessViewModelBase.VMActionResult -= _onResult;
            ProcessViewModelBase.VMActionProgressMiddleUpdated -= _onMiddle;
            // Removes both possible devices even when a test connected only one or replaced one.
            _devices.RemoveDevice(_id + "src");
            _devices.RemoveDevice(_id + "tgt");
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// The run's work folders in the test's folder (the program's cache folder is Windows-only).
        /// </summary>
        private void Folders(BackupTransferViewData data)
        {
            // The hash code keeps the folders of different view data objects apart inside the one
            // test folder.
            data.AndroidEncryptfolder = Path.Combine(_folder, data.GetHashCode() + "enc");
            data.AndroidDecryptfolder = Path.Combine(_folder, data.GetHashCode() + "dec");
            data.IOSBackupfolder = Path.Combine(_folder, data.GetHashCode() + "ios");
        }

        private string Connect(string name, bool ios)
        {
            // The name becomes a suffix of the instance id, so only "src" and "tgt" devices are
            // removed by Dispose.
            string id = _id + name;
            _devices.AddDevice(ios ? new DeviceContext { DeviceID = id, NameWithType = "iPhone", IsTrust = true } : new AndroidContext { DeviceID = id, SerialNumber = id });
            return id;
        }

        private int Result(Action run)
        {
            run();
            Assert.True(_results.TryTake(out RunInfo result, 10000), "no result");
            return result.Code;
        }

        /// <summary>
        /// Throws when nothing has ended yet.
        /// </summary>
        private EnumOperateType_Transfer LastEnded => _ended[_ended.Count - 1];

        /// <summary>The operation that was running at the middle of the iPhone backup.</summary>
        private EnumOperateType_Transfer AtMiddle => _ended[_ended.IndexOf(EnumOperateType_Transfer.NONE) + 1];

        private static byte[] Bytes(params string[] lines) => Encoding.UTF8.GetBytes(string.Join("\n", lines));

        /// <summary>
        /// A missing file reads as an empty string rather than null.
        /// </summary>
        private string Text(string device, string app, string path) => Encoding.UTF8.GetString(_apps.ReadAppFile(device, app, path) ?? new byte[0]);

        /// <summary>
        /// Checks both phones as the select view does and gives the run the backup picked in the backup view.
        /// </summary>
        private void Start<T>(T vm, string src, string tgt, string backup) where T : AppBaseViewModel<BackupTransferViewData>
        {
            // Set before the device check so its result passes the filter.
            _viewData = vm.ViewData;
            Folders(vm.ViewData);
            Assert.Equal(0, Result(() => vm.CheckDeviceState(DeviceHelper.GetDeviceContext(src), DeviceHelper.GetDeviceContext(tgt))));
            vm.Init();
            // DeviceCrypt12FilePath is the backup's path on the phone; Crypt12FilePath is where
            // the picked copy goes locally.
            vm.ViewData.DeviceCrypt12FilePath = backup;
            vm.ViewData.Crypt12FilePath = Path.Combine(vm.ViewData.AndroidEncryptfolder, "picked.crypt15");
            // For a number of 4412345678, the country code is 44 and the number is 12345678.
            vm.ViewData.PhoneCountryCode = _phone.Substring(0, 2);
            vm.ViewData.PhoneNumber = _phone.Substring(2);
            Assert.Equal(0, Result(vm.StartRun));
        }

        [Fact]
        public void AndroidToIPhone_CodeFromTheKeyServerOpensTheBackup_TargetGetsTheChatsLessTheLeftOutMedia()
        {
            string src = Connect("src", false), tgt = Connect("tgt", true);
            string backup = _crypt.CreateBackup(src, WA, Bytes("Anna: hi", "Ben: hello"), Key);
            _apps.WriteAppFile(src, WA, "Media/WhatsApp Images/IMG-1.jpg", Bytes("jpg"));
            _apps.WriteAppFile(src, WA, "Media/WhatsApp Video/VID-1.mp4", Bytes("mp4"));
            _apps.WriteAppFile(tgt, IosWA, "ChatStorage.sqlite", Bytes("old"));
            // Registering the account lets the key service send a code to this number.
            _server.RegisterAccount(_phone, Key);
            var vm = new TransferAndToIosViewMode<BackupTransferViewData>();

            Start(vm, src, tgt, backup);
            Assert.Equal(EnumOperateType_Transfer.FoundBackup_Android, LastEnded);
            // No key is stored locally yet, so the local check fails. The server check ends with
            // E100024, and the code the server sent is then entered.
            Assert.NotEqual(0, vm.CheckLocalExistWhatsAppKey().Code);
            Assert.Equal((int)EnumErrorType.E100024, Result(vm.CheckWhatsAppKey));
            Assert.Equal(0, Result(() => vm.RegistWhatsAppKey(_server.SentCode(_phone))));
            Assert.Equal(0, Result(vm.StartConvertData));
            // Listing Video leaves videos out: the image must arrive on the iPhone and the video
            // must not.
            vm.ViewData.AttachmentTypeItems = new List<AttachmentDataType> { AttachmentDataType.Video };
            Assert.Equal(0, Result(() => vm.UpdateFiles(EnumOperateType_Transfer.FileTransferring_LINE_Android_to_Ios)));
            Assert.Equal(EnumOperateType_Transfer.ConvertToSendBackup_LINEChatsOnly_Android_to_Ios, LastEnded);
            Assert.Equal(0, Result(vm.RestoreToIOS));

            // The target's old database content is replaced, not kept.
            Assert.Equal("Anna: hi\nBen: hello", Text(tgt, IosWA, "ChatStorage.sqlite").Trim());
            Assert.Equal("jpg", Text(tgt, IosWA, "Message/Media/WhatsApp Images/IMG-1.jpg"));
            Assert.Null(_apps.ReadAppFile(tgt, IosWA, "Message/Media/WhatsApp Video/VID-1.mp4"));
            Assert.Equal(EnumOperateType_Transfer.TsRuningLogViewDispaly, LastEnded);
        }

        /// <summary>
        /// The key server gives the backup's key for the code it sent only, once; the 64-digit key opens the backup only when it is its key.
        /// </summary>
        [Fact]
        public void KeyVerification_RefusesWrongOrUsedCodesUnknownNumbersAndWrongKeys()
        {
            string src = Connect("src", false), tgt = Connect("tgt", true);
            string backup = _crypt.CreateBackup(src, WA, Bytes("Anna: hi"), Key);
            _apps.InstallApp(tgt, IosWA);
            var vm = new TransferAndToIosViewMode<BackupTransferViewData>();
            Start(vm, src, tgt, backup);

            // Before the account is registered, the key check ends with E100008.
            Assert.Equal((int)EnumErrorType.E100008, Result(vm.CheckWhatsAppKey));
            _server.RegisterAccount(_phone, Key);
            Assert.Equal((int)EnumErrorType.E100024, Result(vm.GetSMSVerificationCode));
            string code = _server.SentCode(_phone);
            // Picks a code that surely differs from the one sent.
            Assert.Equal((int)EnumErrorType.E100038, Result(() => vm.RegistWhatsAppKey(code == "000000" ? "000001" : "000000")));
            Assert.Equal(0, Result(() => vm.RegistWhatsAppKey(code)));
            // The correct code a second time is refused, so a code works only once.
            Assert.Equal((int)EnumErrorType.E100038, Result(() => vm.RegistWhatsAppKey(code)));
            Assert.Equal((int)EnumOperateOrderType.Success, vm.CheckLocalExistWhatsAppKey().Code);

            // A key other than the backup's is refused with E100039, and so is text that isn't a
            // key.
            Assert.Equal((int)EnumErrorType.E100039, Result(() => vm.GenerateWhatsAppKey(Key.Replace('0', '1'))));
            Assert.Equal((int)EnumErrorType.E100039, vm.GenerateCheckWhatsAppKey(EnumOperateType_Transfer.EndtoEnd_64Key_Restroe, "not a key").Code);
            // A space inside the right key is tolerated.
            Assert.Equal(0, Result(() => vm.GenerateWhatsAppKey(Key.Insert(4, " "))));
        }

        /// <summary>
        /// Before the key is read off the phone again, only a backup newer than the one picked replaces it.
        /// </summary>
        [Fact]
        public void RefreshAndroidBackup_TakesOnlyABackupNewerThanThePickedOne()
        {
            string src = Connect("src", false);
            _crypt.CreateBackup(src, WA, Bytes("newer"), Key);
            var vm = new TransferAndToIosViewMode<BackupTransferViewData>();
            vm.ViewData.Crypt12FilePath = Path.Combine(_folder, "picked.crypt15");
            // Backups are compared with a Unix time in seconds: now plus 60 is newer than the
            // backup just made, and now minus 60 is older.
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();

            // With nothing newer, the result is code 0, no file object and no local copy.
            RunInfo none = vm.RefreshAndroidBackup(src, now + 60, System.Threading.CancellationToken.None);
            Assert.Equal(0, none.Code);
            Assert.Null(none.Obj);
            Assert.False(File.Exists(vm.ViewData.Crypt12FilePath));
            RunInfo newer = vm.RefreshAndroidBackup(src, now - 60, System.Threading.CancellationToken.None);
            Assert.IsType<TS.Foundation.Data.File.FileInfo>(newer.Obj);
            Assert.True(File.Exists(vm.ViewData.Crypt12FilePath));
            Assert.Equal("Databases/msgstore.db.crypt15", vm.ViewData.DeviceCrypt12FilePath);
            // An empty device id ends with E00020.
            Assert.Equal((int)EnumErrorType.E00020, vm.RefreshAndroidBackup("", now - 60, System.Threading.CancellationToken.None).Code);
        }

        [Fact]
        public void IPhoneToAndroid_TargetGetsTheChatsAndAttachments()
        {
            string src = Connect("src", true), tgt = Connect("tgt", false);
            _apps.WriteAppFile(src, IosWA, "ChatStorage.sqlite", Bytes("Anna: hi", "Ben: hello"));
            _apps.WriteAppFile(src, IosWA, "Message/Media/WhatsApp Images/IMG-1.jpg", Bytes("jpg"));
            _apps.WriteAppFile(tgt, WA, "databases/msgstore.db", Bytes("old"));
            var vm = new TransferIosToAndViewMode<BackupTransferViewData>();

            Start(vm, src, tgt, null);
            // The operation running at the middle of the iPhone backup must be InstalledWhatsApp.
            Assert.Equal(EnumOperateType_Transfer.InstalledWhatsApp, AtMiddle);
            Assert.Equal(EnumOperateType_Transfer.WhatsApp_General_AccountChanged_IOS_to_Android, LastEnded);
            Assert.Equal(0, Result(vm.StartConvertData));

            Assert.Equal("Anna: hi\nBen: hello", Text(tgt, WA, "databases/msgstore.db").Trim());
            Assert.Equal("jpg", Text(tgt, WA, "Media/WhatsApp Images/IMG-1.jpg"));
            Assert.Contains(EnumOperateType_Transfer.Transfering_IosToAndroid_WhatsApp, _ended);
        }

        [Fact]
        public void MergeAndroidToIPhone_TargetKeepsItsChatsAndGetsTheSources()
        {
            string src = Connect("src", false), tgt = Connect("tgt", true);
            string backup = _crypt.CreateBackup(src, WA, Bytes("Anna: hi", "Both: same"), Key);
            _apps.WriteAppFile(tgt, IosWA, "ChatStorage.sqlite", Bytes("Cleo: mine", "Both: same"));
            // The target's account file holds the same number, which MatchAccount compares with
            // the number it is given.
            _apps.WriteAppFile(tgt, IosWA, MergeDatabaseViewModel<BackupTransferViewData>.AccountFile, Bytes(_phone));
            var vm = new WhatsApp_MergeTransferAndToiOSViewModel<BackupTransferViewData>();

            Start(vm, src, tgt, backup);
            Assert.Equal(EnumOperateType_Transfer.TransferVerify, LastEnded);
            // A different number fails with E100019, and the matching one gives E00000.
            Assert.Equal((int)EnumErrorType.E100019, vm.MatchAccount(tgt, "4400000000"));
            Assert.Equal((int)EnumErrorType.E00000, vm.MatchAccount(tgt, _phone));
            Assert.Equal(0, Result(() => vm.GenerateWhatsAppKey(Key)));
            Assert.Equal(0, Result(vm.StartConvertData));
            Assert.Equal(0, Result(vm.StartMergeDatabase));
            Assert.Equal(0, Result(() => vm.UpdateFiles(EnumOperateType_Transfer.Ios_PushWhatsAppRTEMediaFiles)));
            Assert.Equal(0, Result(vm.RestoreToIOS));

            // The merge keeps the target's lines first and adds only the source lines not already
            // there, so "Both: same" appears once.
            Assert.Equal("Cleo: mine\nBoth: same\nAnna: hi", Text(tgt, IosWA, "ChatStorage.sqlite").Trim());
            Assert.Contains(EnumOperateType_Transfer.PushDataBase, _ended);
        }

        [Fact]
        public void MergeIPhoneToAndroid_TargetKeepsItsChatsAndGetsTheSources()
        {
            string src = Connect("src", true), tgt = Connect("tgt", false);
            _apps.WriteAppFile(src, IosWA, "ChatStorage.sqlite", Bytes("Anna: hi"));
            _apps.WriteAppFile(src, IosWA, "Message/Media/WhatsApp Images/IMG-1.jpg", Bytes("jpg"));
            _apps.WriteAppFile(tgt, WA, "Media/WhatsApp Images/IMG-2.jpg", Bytes("own"));
            string backup = _crypt.CreateBackup(tgt, WA, Bytes("Cleo: mine"), Key);
            var vm = new WhatsApp_MergeTransferiOSToAndViewModel<BackupTransferViewData>();

            Start(vm, src, tgt, backup);
            Assert.Equal(EnumOperateType_Transfer.IosDetectiPhone, AtMiddle);
            Assert.Equal(EnumOperateType_Transfer.WhatsApp_BackupAppAccountVerify, LastEnded);
            // Before the key is given, the convert step ends with NotDecrypted; after it, the same
            // step succeeds.
            Assert.Equal(WhatsAppBackupCrypt.NotDecrypted, Result(vm.StartConvertData));
            Assert.Equal(0, Result(() => vm.GenerateWhatsAppKey(Key)));
            Assert.Equal(0, Result(vm.StartConvertData));
            Assert.Equal(0, Result(vm.StartMergeDatabase));
            Assert.Equal(0, Result(vm.PushFiles));

            Assert.Equal("Cleo: mine\nAnna: hi", Text(tgt, WA, "databases/msgstore.db").Trim());
            // The target's own media stays next to the pushed image.
            Assert.Equal("own", Text(tgt, WA, "Media/WhatsApp Images/IMG-2.jpg"));
            Assert.Equal("jpg", Text(tgt, WA, "Media/WhatsApp Images/IMG-1.jpg"));
        }

        [Fact]
        public void GBWhatsAppToWhatsApp_AndroidAndIPhoneTargetsGetTheGBChats()
        {
            string src = Connect("src", false), tgt = Connect("tgt", false);
            string backup = _crypt.CreateBackup(src, "com.gbwhatsapp", Bytes("Anna: gb"), Key);
            _apps.InstallApp(tgt, WA);
            var vm = new GBWhatsAppAndToWhasAppAndViewMode<BackupTransferViewData>();
            Start(vm, src, tgt, backup);
            Assert.Equal(0, Result(vm.PushFiles));
            // The pushed backup on the target must equal the source's, under the same path.
            Assert.Equal(_apps.ReadAppFile(src, "com.gbwhatsapp", backup), _apps.ReadAppFile(tgt, WA, backup));

            // The Android target is replaced by an iPhone under the same "tgt" id.
            _devices.RemoveDevice(tgt);
            tgt = Connect("tgt", true);
            _apps.InstallApp(tgt, IosWA);
            var ios = new EndToEndGBWAAndToWAiOSViewMode<BackupTransferViewData>();
            Start(ios, src, tgt, backup);
            Assert.Equal(EnumOperateType_Transfer.start_wa_recover1, LastEnded);
            var ocr = new PaddleOCRSharpLibraryViewModel<BackupTransferViewData>();
            _viewData = ocr.ViewData;
            ocr.ViewData.AndroidDecryptfolder = ios.ViewData.AndroidEncryptfolder;
            // Shows the key on the source screen as 16 groups of four characters under its
            // heading, for the OCR step to read.
            new AdbService().Show(src, "Your 64-digit encryption key\n" + string.Join(" ", Enumerable.Range(0, 16).Select(i => Key.Substring(i * 4, 4))));
            Assert.Equal(0, Result(() => ocr.ScreencapToPCOCR(src)));
            // The capture and the key under the names EndToEndOCRKeyView waits for.
            Assert.Equal(new[] { EnumOperateType_Transfer.WhatsAppEndToEndOCR, EnumOperateType_Transfer.WhatsAppEndToEndToken }, _ended.GetRange(_ended.Count - 2, 2));
            _viewData = ios.ViewData;
            // The key read by OCR is handed to the iOS run, which must accept it.
            Assert.Equal(0, Result(() => ios.GenerateWhatsAppKey(ocr.ViewData.AndroidWAEndToEnd64Key)));
            Assert.Equal(0, Result(ios.StartConvertData));
            Assert.Equal(0, Result(() => ios.UpdateFiles(EnumOperateType_Transfer.start_restore_whatsapp)));
            Assert.Equal(0, Result(ios.RestoreToIOS));
            Assert.Equal("Anna: gb", Text(tgt, IosWA, "ChatStorage.sqlite").Trim());
            Assert.Contains(EnumOperateType_Transfer.start_clean_whatsapp, _ended);
        }
    }
}
