/*
 * Runs the LINE QR log-on, the LINE iPhone-to-Android transfer and the KakaoTalk message
 * decryption through their view models, reading each step's code from the static result event. The
 * constructor subscribes to the shared result and ended events. Dispose removes them, sets the
 * current app type back to WhatsApp and deletes the temp folder. Both handlers compare a run's Obj
 * with _viewData, which each test sets to its view model's ViewData right after creating it, so
 * runs from other view models are dropped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ICareFone.ViewModel;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels.Apps.KakaoViewModels;
using iCareFone4SocialApp.ViewDataModels;
using LineLoginServer;
using TS.Common.Helper;
using TS.Foundation;
using TS.Foundation.Apps.SocialApps.Local;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Service;
using Xunit;

namespace Tests.PhoneTransfer
{
    /// <summary>
    /// The LINE log-on and iPhone-to-Android run, and the KakaoTalk message decryption, through their view models.
    /// </summary>
    [Collection("ViewModelRuns")]
    public class LineKakaoTests : IDisposable
    {
        /// <summary>
        /// A unique temp folder per test instance; Dispose deletes it with everything under it.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "line-kakao-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// A blocking collection lets Result wait for a result raised on another thread.
        /// </summary>
        private readonly BlockingCollection<RunInfo> _results = new BlockingCollection<RunInfo>();
        private readonly List<Tuple<EnumOperateType_Transfer, int>> _ended = new List<Tuple<EnumOperateType_Transfer, int>>();
        private readonly Action<RunInfo> _onResult;
        private readonly Action<EnumOperateType_Transfer, RunInfo> _onEnded;
        /// <summary>
        /// The ViewData of the view model under test. Until a test sets it, it is null and only
        /// runs whose Obj is null would pass the filters.
        /// </summary>
        private object _viewData;

        public LineKakaoTests()
        {
            _onResult = r => { if (r.Obj == _viewData) _results.Add(r); };
            _onEnded = (op, r) => { if (r.Obj == _viewData) lock (_ended) _ended.Add(Tuple.Create(op, r.Code)); };
            ProcessViewModelBase.VMActionResult += _onResult;
            ProcessViewModelBase.VMActionProcessEnded += _onEnded;
        }

        public void Dispose()
        {
            ProcessViewModelBase.VMActionResult -= _onResult;
            ProcessViewModelBase.VMActionProcessEnded -= _onEnded;
            // The LINE transfer test switches the app type to LINE, so this puts WhatsApp back for
            // the tests that follow.
            SocialAppsHelper.CurrentAppType = RestoreAppType.WhatsApp;
            if (Directory.Exists(_folder)) Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Starts a step, waits up to 10 seconds for the next matching result and returns its code.
        /// If no result comes, the test fails with "no result". A result left in the queue from an
        /// earlier step would be taken first.
        /// </summary>
        private int Result(Action run)
        {
            run();
            Assert.True(_results.TryTake(out RunInfo result, 10000), "no result");
            return result.Code;
        }

        [Fact]
        public void LineLogOn_QrCodeThenPinGivesTheAccount_ExpiredAndUnreachableServersFail()
        {
            var vm = new LINELoginViewModel<LINELoginViewData>();
            _viewData = vm.ViewData;
            // The poll interval and the server address are static, so they are shared with every
            // other use of this view model type. The short interval keeps QR polling fast.
            LINELoginViewModel<LINELoginViewData>.PollInterval = TimeSpan.FromMilliseconds(20);
            // With no server address the log-on must end with NetworkError.
            LINELoginViewModel<LINELoginViewData>.ServerAddress = string.Empty;
            Assert.Equal(LINELoginViewModel<LINELoginViewData>.NetworkError, Result(vm.ShowQRCodeAndLogin));

            using (var server = new LoginServer())
            {
                LINELoginViewModel<LINELoginViewData>.ServerAddress = server.Address;
                // Runs on a worker because Result blocks until the log-on ends, which happens only
                // after the scan and PIN entry below.
                Task<int> login = Task.Run(() => Result(vm.ShowQRCodeAndLogin));
                // Retries until the view model shows a QR URL and the server accepts a scan of it
                // for account u123 named Anna.
                Assert.True(SpinWait.SpinUntil(() => vm.ViewData.QRCode_Url != null && server.Scan(vm.ViewData.QRCode_Url, "u123", "Anna"), 10000));
                Assert.True(SpinWait.SpinUntil(() => vm.ViewData.QRAuthCode != null, 10000));
                // A wrong PIN is refused and the log-on keeps waiting; the auth code shown in the
                // view data then completes it.
                Assert.False(server.EnterPin(vm.ViewData.QRCode_Url, "x"));
                Assert.True(server.EnterPin(vm.ViewData.QRCode_Url, vm.ViewData.QRAuthCode));
                Assert.Equal(0, login.Result);
                Assert.Equal(("u123", "Anna"), (vm.ViewData.LINEAccountMid, vm.ViewData.LINEAccountName));

                // A zero lifetime makes each new QR code expire at once. The view model is
                // released before it logs on again.
                server.Lifetime = TimeSpan.Zero;
                vm.Release();
                Assert.Equal(LINELoginViewModel<LINELoginViewData>.Expired, Result(vm.ShowQRCodeAndLogin));
                // The expired run also ends the QRCodeAndLoginInvalid operation with the Expired
                // code.
                Assert.Contains(Tuple.Create(EnumOperateType_Transfer.QRCodeAndLoginInvalid, LINELoginViewModel<LINELoginViewData>.Expired), _ended);
            }
            // Cleared so later runs don't reach this server after it is disposed.
            LINELoginViewModel<LINELoginViewData>.ServerAddress = string.Empty;
        }

        [Fact]
        public void LineIPhoneToAndroid_PutsTheIPhoneChatsIntoTheAccountsDataOnTheAndroidPhone()
        {
            SocialAppsHelper.CurrentAppType = RestoreAppType.LINE;
            // Both phones get random ids and are added to the shared device service, then removed
            // in finally.
            var devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
            var apps = new AppDataBackup();
            var iPhone = new DeviceContext { DeviceID = Guid.NewGuid().ToString("N"), IsTrust = true };
            var android = new AndroidContext { DeviceID = Guid.NewGuid().ToString("N") };
            devices.AddDevice(iPhone);
            devices.AddDevice(android);
            // The iPhone holds the chat database and the Android phone holds the account file. The
            // run must put the first at databases/naver_line and leave the second as it was.
            apps.WriteAppFile(iPhone.DeviceID, "jp.naver.line", "Line.sqlite", Encoding.UTF8.GetBytes("Anna: hi"));
            apps.WriteAppFile(android.DeviceID, "jp.naver.line.android", "shared_prefs/account.xml", Encoding.UTF8.GetBytes("u123"));
            var vm = new LINE_IosToAndViewModel<TransferViewData>();
            _viewData = vm.ViewData;
            vm.ViewData.IOSBackupfolder = Path.Combine(_folder, "ios");
            vm.ViewData.AndroidEncryptfolder = Path.Combine(_folder, "android");
            try
            {
                // The four steps are called in the order the views call them, and each must end
                // with 0.
                Assert.Equal(0, Result(() => vm.CheckDeviceState(iPhone, android)));
                Assert.Equal(0, Result(vm.StartRun));
                Assert.Equal(0, Result(() => vm.UploadLINEGoogleDatabase(EnumOperateType_Transfer.RestoreLINE)));
                Assert.Equal(0, Result(vm.StartConvertData));

                Assert.Equal("Anna: hi", Encoding.UTF8.GetString(apps.ReadAppFile(android.DeviceID, "jp.naver.line.android", "databases/naver_line")));
                Assert.Equal("u123", Encoding.UTF8.GetString(apps.ReadAppFile(android.DeviceID, "jp.naver.line.android", "shared_prefs/account.xml")));
            }
            finally
            {
                devices.RemoveDevice(iPhone.DeviceID);
                devices.RemoveDevice(android.DeviceID);
            }
        }

        [Fact]
        public void KakaoTalk_OpensTheMessagesWithTheAccountsKeyOnly()
        {
            string messages = Path.Combine(_folder, "KakaoTalk", "Messages");
            Directory.CreateDirectory(messages);
            // user_id names the account whose key the decryption uses; 1.enc is encrypted for that
            // same account.
            File.WriteAllText(Path.Combine(_folder, "KakaoTalk", "user_id"), "42");
            File.WriteAllBytes(Path.Combine(messages, "1.enc"), KakaoTalkDecrypter.Encrypt("42", "annyeong"));
            var vm = new KakaoTalkDBDectyptViewModel<TransferViewData>();
            _viewData = vm.ViewData;

            Assert.Equal(0, Result(() => vm.KakaotalkDBMessageDectypt(_folder, 0)));
            Assert.Equal("annyeong", File.ReadAllText(Path.Combine(messages, "1.txt")));
            // A second file encrypted for account 7 makes the whole decryption end with
            // DataIsBeErrored.
            File.WriteAllBytes(Path.Combine(messages, "2.enc"), KakaoTalkDecrypter.Encrypt("7", "other account"));
            Assert.Equal(ConstMsgCode.TransferCode.DataIsBeErrored, Result(() => vm.KakaotalkDBMessageDectypt(_folder, 0)));
        }
    }
}
