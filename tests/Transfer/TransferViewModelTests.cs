/*
 * Runs the same-platform WhatsApp transfers end to end through their view models, against a shared
 * device service and a fake app-data store that stands in for each phone's files. The constructor
 * hooks two static view-model events. The first records every step a view model announces and can
 * refuse one chosen step. The second queues results only for the view data under test, and
 * `Result` waits on that queue. A typical test connects devices, seeds app files, runs
 * `CheckDeviceState` and then the run calls in order, and checks the target's files and the
 * announced steps. `Dispose` unhooks the events and removes the devices and temp folders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Data;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewDataItemModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;
using TS.Foundation.Data.AndroidDevice;
using TS.Foundation.Data.Device;
using TS.Service;
using Xunit;

namespace Tests.Transfer
{
    /// <summary>
    /// The same-platform WhatsApp transfers through their view models, as the select and run views drive them.
    /// </summary>
    [Collection("ViewModelRuns")]
    public class TransferViewModelTests : IDisposable
    {
        /// <summary>
        /// The service comes from the global IoC container, so devices added here are visible to
        /// every view model until `Dispose` removes them.
        /// </summary>
        private readonly DeviceService _devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
        private readonly AppDataBackup _apps = new AppDataBackup();
        /// <summary>
        /// This is a per-test scratch folder; `Dispose` deletes it and its "-crypt" sibling.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "transfer-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This prefix keeps device IDs distinct between tests, because xUnit builds a new instance
        /// for each test.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");
        private readonly List<EnumOperateType_Transfer> _started = new List<EnumOperateType_Transfer>();
        /// <summary>
        /// A blocking queue lets `Result` wait up to 10 s for a result that a run may raise on
        /// another thread.
        /// </summary>
        private readonly BlockingCollection<RunInfo> _results = new BlockingCollection<RunInfo>();
        private readonly Action<EnumOperateType_Transfer, VMArg<object, bool>> _onStarted;
        private readonly Action<RunInfo> _onResult;
        /// <summary>
        /// This is the step the fake view answers "no" to; `NONE` lets every step go.
        /// </summary>
        private EnumOperateType_Transfer _refuse = EnumOperateType_Transfer.NONE;
        /// <summary>
        /// The result events are static and shared by all view models, so only results whose `Obj`
        /// is this reference are queued.
        /// </summary>
        private object _viewData;

        public TransferViewModelTests()
        {
            SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsApp;
            _onStarted = (op, arg) =>
            {
                lock (_started) { _started.Add(op); }
                // Setting `ReturnObj` to false is how a view refuses a step, as the refusal case
                // relies on.
                arg.ReturnObj = op != _refuse;
            };
            _onResult = r => { if (r.Obj == _viewData) _results.Add(r); };
            // These are static events, so `Dispose` must unhook them or later tests would still
            // feed this instance.
            ProcessViewModelBase.VMActionProcessStartedWithArg += _onStarted;
            ProcessViewModelBase.VMActionResult += _onResult;
        }

        public void Dispose()
        {
            ProcessViewModelBase.VMActionProcessStartedWithArg -= _onStarted;
            ProcessViewModelBase.VMActionResult -= _onResult;
            // Removes both devices by ID, whether or not a test connected both.
            foreach (string id in new[] { "src", "tgt" })
            {
                _devices.RemoveDevice(_id + id);
            }
            foreach (string folder in new[] { _folder, _folder + "-crypt" })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        private T Connect<T>(T device) where T : IDeviceContextBase
        {
            _devices.AddDevice(device);
            return device;
        }

        private AndroidContext Android(string name, AndroidDeviceConnectMode mode = AndroidDeviceConnectMode.RuningMode)
        {
            return Connect(new AndroidContext { DeviceID = _id + name, SerialNumber = _id + name, ConnectMode = mode });
        }

        private DeviceContext IPhone(string name)
        {
            return Connect(new DeviceContext { DeviceID = _id + name, NameWithType = "iPhone " + name, IsTrust = true });
        }

        /// <summary>
        /// Starts the action and takes exactly one queued result, failing with "no result" after
        /// 10000 ms. A run that reports twice would leave its second result for the next call.
        /// </summary>
        private int Result(Action run)
        {
            run();
            Assert.True(_results.TryTake(out RunInfo result, 10000), "no result");
            return result.Code;
        }

        private static byte[] Bytes(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        [Fact]
        public void AndroidToAndroid_TargetEndsWithTheSourceChatsLessTheLeftOutMedia()
        {
            AndroidContext src = Android("src"), tgt = Android("tgt");
            _apps.WriteAppFile(src.DeviceID, "com.whatsapp", "Databases/msgstore.db.crypt14", Bytes("Anna: hi|Ben: hello"));
            _apps.WriteAppFile(src.DeviceID, "com.whatsapp", "Media/WhatsApp Images/IMG-1.jpg", Bytes("jpg"));
            _apps.WriteAppFile(src.DeviceID, "com.whatsapp", "Media/WhatsApp Video/VID-1.mp4", Bytes("mp4"));
            _apps.WriteAppFile(tgt.DeviceID, "com.whatsapp", "Databases/msgstore.db.crypt14", Bytes("old chats"));
            var files = new AndroidFilesViewModel<FileModel>();
            _viewData = files.ViewData;
            // Lists the source's backups with the ".crypt" filter; only the crypt14 database
            // matches, so exactly one item is expected.
            Assert.Equal(0, Result(() => files.GetAllCryptFiles(src.SerialNumber, ".crypt", EnumOperateType_Transfer.LoadAllBackupsList)));
            FileModel picked = Assert.Single(files.ViewData.Items);

            var vm = new TransferAndToAndViewMode<TransferViewData>();
            _viewData = vm.ViewData;
            // Both work folders sit under the scratch folder, so `Dispose` cleans them up.
            vm.ViewData.AndroidDecryptfolder = _folder;
            vm.ViewData.AndroidEncryptfolder = _folder + "-crypt";
            var steps = new List<string>();
            var ends = new List<RunInfo>();
            vm.StepCompleted += (name, info) => steps.Add(name + info.Code);
            vm.RunCompleted += (op, info) => ends.Add(info);
            // The devices given here are kept by the view model, which is why later argument-less
            // checks work.
            Assert.Equal(0, Result(() => vm.CheckDeviceState(src, tgt)));
            vm.Init();
            // The picked backup path becomes the database that the run transfers.
            vm.ViewData.DeviceCrypt12FilePath = picked.FilePath;
            Assert.Equal(0, Result(vm.StartRun));
            // `StartRun` announces these two steps last, in this order.
            Assert.Equal(new[] { EnumOperateType_Transfer.AndTransfering, EnumOperateType_Transfer.Trans_AndTransfering_SocialAPP }, _started.GetRange(_started.Count - 2, 2));
            // The listed types are left out of the push: the video is expected to be missing on
            // the target and the image present.
            vm.ViewData.AttachmentTypeItems = new List<AttachmentDataType> { AttachmentDataType.Video };
            Assert.Equal(0, Result(vm.PushFiles));

            // The target's old chats are replaced by the source's database.
            Assert.Equal("Anna: hi|Ben: hello", Encoding.UTF8.GetString(_apps.ReadAppFile(tgt.DeviceID, "com.whatsapp", "Databases/msgstore.db.crypt14")));
            Assert.NotNull(_apps.ReadAppFile(tgt.DeviceID, "com.whatsapp", "Media/WhatsApp Images/IMG-1.jpg"));
            Assert.Null(_apps.ReadAppFile(tgt.DeviceID, "com.whatsapp", "Media/WhatsApp Video/VID-1.mp4"));
            // Each entry is a step name followed by its code, so "Backup0" is the backup step
            // ending with code 0.
            Assert.Equal(new[] { "Backup0", "ReadData0", "Transfer0" }, steps);
            Assert.Equal(0, Assert.Single(ends).Code);
            Assert.Equal(EnumOperateType_Transfer.TsRuningLogViewDispaly, _started[_started.Count - 1]);
        }

        [Fact]
        public void IPhoneToIPhone_TargetEndsWithTheSourceChats()
        {
            var vm = new TransferIosToIosViewModel<TransferViewData>();
            _viewData = vm.ViewData;
            vm.ViewData.IOSBackupfolder = _folder;
            DeviceContext src = IPhone("src"), tgt = IPhone("tgt");
            _apps.WriteAppFile(src.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite", Bytes("Anna: hi"));
            _apps.InstallApp(tgt.DeviceID, "net.whatsapp.WhatsApp");

            Assert.Equal(0, Result(() => vm.CheckDeviceState(src, tgt)));
            vm.Init();
            Assert.Equal(0, Result(vm.StartRun));
            Assert.Null(_apps.ReadAppFile(tgt.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite"));
            Assert.Equal(0, Result(vm.RestoreToIOS));

            Assert.Equal("Anna: hi", Encoding.UTF8.GetString(_apps.ReadAppFile(tgt.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite")));
            // The iPhone-to-iPhone run still announces these Android-to-iOS-named steps.
            Assert.Contains(EnumOperateType_Transfer.InstalledWhatsApp, _started);
            Assert.Contains(EnumOperateType_Transfer.Transfering_AndroidToIOS_WhatsApp, _started);
        }

        /// <summary>
        /// The device check refuses, with the code the select views branch on, and no run step starts.
        /// </summary>
        [Fact]
        public void DeviceCheck_RefusesMissingLockedUntrustedAndAppLessPhonesAndAViewRefusal()
        {
            var vm = new TransferIosToIosViewModel<TransferViewData>();
            _viewData = vm.ViewData;
            DeviceContext src = IPhone("src");
            // The target is built but not connected yet, so the first check returns 20.
            var tgt = new DeviceContext { DeviceID = _id + "tgt", NameWithType = "iPhone tgt", IsTrust = true };
            _apps.InstallApp(src.DeviceID, "net.whatsapp.WhatsApp");

            Assert.Equal(20, Result(() => vm.CheckDeviceState(src, tgt)));
            Connect(tgt);
            // With the target connected but without the app installed, the argument-less check
            // returns 100004.
            Assert.Equal(100004, Result(() => vm.CheckDeviceState()));
            _apps.InstallApp(tgt.DeviceID, "net.whatsapp.WhatsApp");
            src.IsLocked = true;
            // With the app installed and the source locked, the check returns 100003.
            Assert.Equal(100003, Result(() => vm.CheckDeviceState()));
            src.IsLocked = false;
            tgt.IsTrust = false;
            // An untrusted target gives 100002.
            Assert.Equal(100002, Result(() => vm.CheckDeviceState()));
            tgt.IsTrust = true;
            _refuse = EnumOperateType_Transfer.CheckGBWhatsApp;
            // The fake view refuses `CheckGBWhatsApp`, so the check ends with `RefusedByView`.
            Assert.Equal(ProcessViewModelBase<TransferViewData>.RefusedByView, Result(() => vm.CheckDeviceState()));
            _refuse = EnumOperateType_Transfer.NONE;
            Assert.Equal(0, Result(() => vm.CheckDeviceState()));
            AndroidContext unauthorized = Android("src", AndroidDeviceConnectMode.ConnectModeAdb);
            // An Android device in ADB connect mode also yields 100002.
            Assert.Equal(100002, Result(() => vm.CheckDeviceState(unauthorized)));

            // None of the refused checks went on to the install step.
            Assert.DoesNotContain(EnumOperateType_Transfer.InstalledWhatsApp, _started);
        }

        /// <summary>
        /// A stop asked while the restore runs (the running views' back and close) ends it as stopped
        /// and leaves the target's chats.
        /// </summary>
        [Fact]
        public void IPhoneToIPhone_StopDuringTheRestoreEndsItStoppedAndKeepsTheTarget()
        {
            var vm = new TransferIosToIosViewModel<TransferViewData>();
            _viewData = vm.ViewData;
            vm.ViewData.IOSBackupfolder = _folder;
            var ends = new List<int>();
            vm.RunCompleted += (op, info) => ends.Add(info.Code);
            DeviceContext src = IPhone("src"), tgt = IPhone("tgt");
            _apps.WriteAppFile(src.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite", Bytes("Anna: hi"));
            _apps.WriteAppFile(tgt.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite", Bytes("old chats"));
            Assert.Equal(0, Result(() => vm.CheckDeviceState(src, tgt)));
            Assert.Equal(0, Result(vm.StartRun));
            // The first progress report from this view model requests a stop, so the restore is
            // stopped partway.
            Action<double, RunInfo> stop = (percent, info) => { if (info.Obj == vm.ViewData) vm.Stop(); };
            ProcessViewModelBase.VMActionProgressUpdated += stop;
            try
            {
                Assert.Equal(ConstMsgCode.CoreTransfer_OperationStop, Result(vm.RestoreToIOS));
            }
            finally
            {
                // Unhooked in `finally` so a failed assert cannot leave the static handler
                // stopping later runs.
                ProcessViewModelBase.VMActionProgressUpdated -= stop;
            }

            // The stopped restore leaves the target's old chats in place.
            Assert.Equal("old chats", Encoding.UTF8.GetString(_apps.ReadAppFile(tgt.DeviceID, "net.whatsapp.WhatsApp", "ChatStorage.sqlite")));
            // `RunCompleted` fires once, carrying the stop code.
            Assert.Equal(ConstMsgCode.CoreTransfer_OperationStop, Assert.Single(ends));
        }

        [Fact]
        public void AndroidToAndroid_SourceWithoutTheBackupEndsWithNoDataBeforeTheTarget()
        {
            AndroidContext src = Android("src"), tgt = Android("tgt");
            // The source has media but no database, so the listing below returns `NoData`.
            _apps.WriteAppFile(src.DeviceID, "com.whatsapp", "Media/WhatsApp Images/IMG-1.jpg", Bytes("jpg"));
            _apps.WriteAppFile(tgt.DeviceID, "com.whatsapp", "Databases/msgstore.db.crypt14", Bytes("old chats"));
            var files = new AndroidFilesViewModel<FileModel>();
            _viewData = files.ViewData;
            Assert.Equal((int)EnumErrorType.NoData, Result(() => files.GetAllCryptFiles(src.SerialNumber, ".crypt", EnumOperateType_Transfer.LoadAllBackupsList)));

            var vm = new TransferAndToAndViewMode<TransferViewData>();
            _viewData = vm.ViewData;
            vm.ViewData.AndroidDecryptfolder = _folder;
            // The path is set by hand because the listing found nothing to pick.
            vm.ViewData.DeviceCrypt12FilePath = "Databases/msgstore.db.crypt14";
            // The device check passes; the missing backup only surfaces in `StartRun`.
            Assert.Equal(0, Result(() => vm.CheckDeviceState(src, tgt)));
            Assert.Equal((int)EnumErrorType.NoData, Result(vm.StartRun));

            Assert.Equal("old chats", Encoding.UTF8.GetString(_apps.ReadAppFile(tgt.DeviceID, "com.whatsapp", "Databases/msgstore.db.crypt14")));
            // The run stops before the push, so the log view step is never announced.
            Assert.DoesNotContain(EnumOperateType_Transfer.TsRuningLogViewDispaly, _started);
        }
    }
}
