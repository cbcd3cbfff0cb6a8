/*
 * Drives the Android-to-iPhone and iPhone-to-Android whole-phone transfers through the device,
 * scan and transfer view models, in the order the select, scan and transfer views call them. Each
 * test instance registers a fresh Android phone and iPhone with the shared device service. Items
 * are written and read per device and data kind through PhoneDataManager. Scan hands the device
 * view model's ViewData on to the scan view model, and the transfer view model later takes that
 * same ViewData. _viewData follows it, so Result only sees the current run. Permissions are given
 * with Grant, and trust is toggled on the iPhone's context to make the trust prompt appear.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps.PhoneToPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone;
using ICareFone.ViewModel.ViewModels.Apps.TransferPhone.iPhoneToAndroid;
using iCareFone4SocialApp.ViewDataModels;
using TS.Common.Helper;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Service;
using TS.Service.ManagerEncaps;
using Xunit;

namespace Tests.PhoneTransfer
{
    /// <summary>
    /// The whole-phone transfers through their view models, as the select, scan and transfer views drive them.
    /// </summary>
    [Collection("ViewModelRuns")]
    public class PhoneTransferTests : IDisposable
    {
        /// <summary>
        /// Cast to the concrete service because the tests add and remove devices directly.
        /// </summary>
        private readonly DeviceService _devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
        private readonly PhoneDataManager _phones = new PhoneDataManager();
        /// <summary>
        /// One random id per instance: the Android id is the id plus "a", the iPhone id is the id
        /// plus "i", and the Android serial number is the bare id.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "phone-transfer-" + Guid.NewGuid().ToString("N"));
        private readonly BlockingCollection<RunInfo> _results = new BlockingCollection<RunInfo>();
        private readonly Action<RunInfo> _onResult;
        /// <summary>
        /// Set by Scan, and by hand in the last test, to the ViewData whose results Result waits
        /// for.
        /// </summary>
        private object _viewData;
        private readonly AndroidContext _android;
        private readonly DeviceContext _iPhone;

        public PhoneTransferTests()
        {
            _onResult = r => { if (r.Obj == _viewData) _results.Add(r); };
            ProcessViewModelBase.VMActionResult += _onResult;
            _android = new AndroidContext { DeviceID = _id + "a", NameWithType = "Pixel", SerialNumber = _id };
            _iPhone = new DeviceContext { DeviceID = _id + "i", NameWithType = "iPhone", IsTrust = true };
            _devices.AddDevice(_android);
            _devices.AddDevice(_iPhone);
        }

        public void Dispose()
        {
            ProcessViewModelBase.VMActionResult -= _onResult;
            _devices.RemoveDevice(_android.DeviceID);
            _devices.RemoveDevice(_iPhone.DeviceID);
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Waits up to 10 seconds for the next result from _viewData; a step that raises none fails
        /// the test.
        /// </summary>
        private int Result(Action run)
        {
            run();
            Assert.True(_results.TryTake(out RunInfo result, 10000), "no result");
            return result.Code;
        }

        /// <summary>
        /// Gives null for a missing item, so a test can assert that something was not moved.
        /// </summary>
        private string Read(string deviceId, SourceDeviceType kind, string name)
        {
            // The data kind is keyed by its enum name, the same strings the Grant calls pass.
            byte[] data = _phones.ReadItem(deviceId, kind.ToString(), name);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        private void Write(string deviceId, SourceDeviceType kind, string name, string text)
        {
            _phones.WriteItem(deviceId, kind.ToString(), name, Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// The select view's start: the device view model's data goes on to the scan view model.
        /// </summary>
        private TScan Scan<TScan, TDevice>(TScan scan, TDevice device, IDeviceContextBase source, IDeviceContextBase target)
            where TScan : PhoneScanDataViewModelBase<TransferViewData>
            where TDevice : ICareFone.ViewModel.ViewModels.Apps.AppBaseViewModel<TransferViewData>
        {
            // The device view model gets both devices before its Init. The scan view model takes
            // that ViewData before its own Init. The work folders are set after that, inside the
            // test folder that Dispose deletes.
            device.SetDevices(source, target);
            device.Init();
            scan.SetViewData(device.ViewData);
            scan.Init();
            scan.ScanCacheFolder = Path.Combine(_folder, "scan");
            scan.ViewData.AndroidDecryptfolder = Path.Combine(_folder, "android");
            // From here on Result listens for this shared ViewData.
            _viewData = scan.ViewData;
            return scan;
        }

        [Fact]
        public void AndroidToIPhone_MovesThePickedKindsOnceSmsIsAllowedAndTheIPhoneTrusts()
        {
            Write(_android.DeviceID, SourceDeviceType.Contacts, "anna.vcf", "Anna");
            Write(_android.DeviceID, SourceDeviceType.Messages, "1.sms", "hi");
            Write(_android.DeviceID, SourceDeviceType.Calender, "1.ics", "party");
            // The iPhone starts untrusted, so the transfer has to show the trust prompt, whose
            // callback below trusts it.
            _iPhone.IsTrust = false;
            var scan = Scan(new AndroidPhoneToiPhoneScanDataViewModel<TransferViewData>(true), new AndroidPhoneToiPhoneDeviceViewModel<TransferViewData>(), _android, _iPhone);
            // Contacts and calendar are allowed up front. Messages are allowed only inside the SMS
            // dialog callback, which the scan must call exactly once.
            _phones.Grant(_android.DeviceID, "Contacts");
            _phones.Grant(_android.DeviceID, "Calender");
            int smsDialogs = 0;
            scan.SetSMSAuth(() => { smsDialogs++; _phones.Grant(_android.DeviceID, "Messages"); }, () => { });
            // Calendar is scanned but left unpicked, so it is missing from the selection and must
            // not reach the iPhone.
            scan.ViewData.SetDataTypeSelected(SourceDeviceType.Calender, false);

            Assert.Equal(0, Result(() => scan.ScanData(new List<SourceDeviceType> { SourceDeviceType.Contacts, SourceDeviceType.Messages, SourceDeviceType.Calender })));
            Assert.Equal(1, smsDialogs);
            Assert.Equal(PhoneScanDataViewModelBase<TransferViewData>.ScanSucceed, scan.ViewData.ScanRunnedResult);
            var picked = scan.GetSelectedDatasa();
            Assert.Equal(new[] { SourceDeviceType.Contacts, SourceDeviceType.Messages }, picked.Select(o => o.Key));

            var transfer = new AndroidPhoneToiPhoneTransferDataViewModel<TransferViewData>();
            transfer.SetViewData(scan.ViewData);
            bool trustShown = false, succeeded = false;
            // The first callback is the trust prompt; it sets trust so the transfer can go on.
            transfer.SetTransferDataAsync(picked, () => { trustShown = true; _iPhone.IsTrust = true; }, () => { });
            transfer.Init();
            transfer.SetsuccefullyTransferJumpAction(() => succeeded = true);
            Assert.Equal(0, Result(transfer.StartTransferDataAsync));

            Assert.True(trustShown && succeeded);
            Assert.Equal("Anna", Read(_iPhone.DeviceID, SourceDeviceType.Contacts, "anna.vcf"));
            Assert.Equal("hi", Read(_iPhone.DeviceID, SourceDeviceType.Messages, "1.sms"));
            Assert.Null(Read(_iPhone.DeviceID, SourceDeviceType.Calender, "1.ics"));
            Assert.Equal(TransferRunnedResult.Succeed, transfer.ViewData.TransferRunnedResult);
        }

        [Fact]
        public void IPhoneToAndroid_WaitsForThePermissionThenMovesTheScanOntoTheAndroidPhone()
        {
            Write(_iPhone.DeviceID, SourceDeviceType.Contacts, "ben.vcf", "Ben");
            Write(_iPhone.DeviceID, SourceDeviceType.IntelligentTransferPhotoLibrary, "IMG_1.jpg", "jpg");
            var scan = Scan(new IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>(), new IPhoneToAndroidPhoneDeviceViewModel<TransferViewData>(), _iPhone, _android);
            // Unchecks every kind except contacts and photos.
            scan.ViewData.DataTypes.Where(o => o.SourceDeviceType != SourceDeviceType.Contacts && o.SourceDeviceType != SourceDeviceType.IntelligentTransferPhotoLibrary).ToList().ForEach(o => o.IsChecked = false);

            // A request for SMS codes in this direction answers false straight away.
            Assert.False(scan.RequestAuth(false, AuthJsonType.SmsVerificationCodes, new List<int> { 1, 2, 3 }));
            // The iCloud request blocks until the Android phone has granted both picked kinds.
            // With only contacts granted, it must still be waiting after 300 ms, and granting
            // photos lets it return true.
            Task<bool> asked = Task.Run(() => scan.RequestAuth(false, AuthJsonType.ICloudPwd, new List<int> { 1, 2, 3 }));
            _phones.Grant(_android.DeviceID, "Contacts");
            Assert.False(asked.Wait(300));
            _phones.Grant(_android.DeviceID, "IntelligentTransferPhotoLibrary");
            Assert.True(asked.Wait(10000) && asked.Result);
            Assert.Equal(0, Result(() => scan.ScanData(new List<SourceDeviceType> { SourceDeviceType.Contacts, SourceDeviceType.IntelligentTransferPhotoLibrary })));
            // One contact file was written, so the scan must count exactly one.
            Assert.Equal(1, scan.QueryDatas[SourceDeviceType.Contacts].TotalCount);

            var transfer = new IPhoneToAndroidTransferDataViewModel<TransferViewData>();
            transfer.SetViewData(scan.ViewData);
            transfer.SetTransferDataAsync(scan.QueryDatas);
            transfer.SetCacheFolder(scan.ScanCacheFolder);
            transfer.Init();
            // Trust is dropped and an item is added after the scan. The transfer is started and
            // trust is then restored; the late item must not arrive, because only the scanned data
            // moves.
            _iPhone.IsTrust = false;
            _phones.WriteItem(_iPhone.DeviceID, "Contacts", "late.vcf", new byte[1]);
            Assert.Equal(0, Result(() => { transfer.StartTransferDataAsync(); _iPhone.IsTrust = true; }));

            Assert.Equal("Ben", Read(_android.DeviceID, SourceDeviceType.Contacts, "ben.vcf"));
            Assert.Equal("jpg", Read(_android.DeviceID, SourceDeviceType.IntelligentTransferPhotoLibrary, "IMG_1.jpg"));
            Assert.Null(Read(_android.DeviceID, SourceDeviceType.Contacts, "late.vcf"));
        }

        /// <summary>
        /// Without a licence nothing can be picked; a refused permission leaves part of the data; a
        /// cancelled request answers no; a lost phone ends the transfer.
        /// </summary>
        [Fact]
        public void Unlicensed_RefusedCancelledAndDisconnected()
        {
            Write(_android.DeviceID, SourceDeviceType.Contacts, "anna.vcf", "Anna");
            Write(_android.DeviceID, SourceDeviceType.Calender, "1.ics", "party");
            _phones.Grant(_android.DeviceID, "Contacts");
            var scan = Scan(new AndroidPhoneToiPhoneScanDataViewModel<TransferViewData>(false), new AndroidPhoneToiPhoneDeviceViewModel<TransferViewData>(), _android, _iPhone);
            // The others-permission dialog stops the scan instead of granting, so calendar stays
            // refused while contacts are read.
            scan.SetOthersAuth(() => scan.Stop(), () => { });
            var kinds = new List<SourceDeviceType> { SourceDeviceType.Contacts, SourceDeviceType.Calender };

            // The part-read scan must end with 19 and report ScanPartData.
            Assert.Equal(19, Result(() => scan.ScanData(kinds)));
            Assert.Equal(PhoneScanDataViewModelBase<TransferViewData>.ScanPartData, scan.ViewData.ScanRunnedResult);
            // The scan view model built with false allows no picks and disables select-all.
            Assert.Empty(scan.GetSelectedDatasa());
            Assert.False(scan.ViewData.IsEnabledSelectAll);

            var iToA = Scan(new IPhoneToAndroidPhoneScanDataViewModel<TransferViewData>(), new IPhoneToAndroidPhoneDeviceViewModel<TransferViewData>(), _iPhone, _android);
            Task<bool> asked = Task.Run(() => iToA.RequestAuth(true, AuthJsonType.ICloudPwd));
            // Cancelling releases the pending request, which must answer false within the wait.
            iToA.CancelAuth();
            Assert.True(asked.Wait(10000));
            Assert.False(asked.Result);

            var transfer = new AndroidPhoneToiPhoneTransferDataViewModel<TransferViewData>();
            transfer.SetViewData(scan.ViewData);
            // A map with contacts and a null RunInfo is enough to start the transfer.
            transfer.SetTransferDataAsync(new Dictionary<SourceDeviceType, RunInfo> { { SourceDeviceType.Contacts, null } });
            transfer.Init();
            _iPhone.IsTrust = false;
            // The end is taken from the queue directly rather than through Result, because the
            // disconnect happens after the start.
            _viewData = transfer.ViewData;
            transfer.StartTransferDataAsync();
            // The iPhone is removed from the service first and the view model is told afterwards.
            // The run must then end with a non-zero code, report DeviceDisconnected and clear the
            // second device.
            _devices.RemoveDevice(_iPhone.DeviceID);
            transfer.DeviceDisconnected(_iPhone);
            Assert.True(_results.TryTake(out RunInfo end, 10000));
            Assert.NotEqual(0, end.Code);
            Assert.Equal(TransferRunnedResult.DeviceDisconnected, transfer.ViewData.TransferRunnedResult);
            Assert.Null(transfer.ViewData.DeviceContext2);
        }
    }
}
