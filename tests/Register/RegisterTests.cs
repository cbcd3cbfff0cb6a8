/*
 * Exercises the static licence library against a LicenceServer on this machine that refuses the
 * requests it gets. The library's store is a temp folder, and its HTTP calls go through the
 * program's HttpRequestHelper. Each test checks which inputs are refused locally and which reach
 * the server, counted by server.Requests, and what a refusal does to the stored log-on. Results
 * come from the static VMActionProcessEnded event through WaitFor. Because the library is static,
 * the constructor resets its domain, sender and logged-on user before every test.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AccountServer;
using CommonRegister.Enums;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Models;
using CommonRegister.Models.HttpJsons;
using CommonRegister.ViewModels;
using iCareFone4SocialApp.Helpers;
using Xunit;

namespace Tests.Register
{
    /// <summary>
    /// The licence library against the refusing licence server on this machine, through the
    /// program's own HTTP sender; its store is a temp folder. One class: the library is static.
    /// </summary>
    public class RegisterTests : IDisposable
    {
        private readonly LicenceServer server = new LicenceServer();
        private readonly string store = Path.Combine(Path.GetTempPath(), "register-" + Guid.NewGuid().ToString("N"));

        public RegisterTests()
        {
            // Points the library's store and account domain at this test's folder and server
            // through AppContext before any library call.
            AppContext.SetData("CommonRegister.StoreFolder", store);
            AppContext.SetData("CommonRegister.AccountDomain", server.Address);
            // Resets the static domain choice so an earlier test's setting cannot carry over.
            NewRegisterBuyHelper.AccountDomain = NewRegisterBuyHelper.OutsideDomain;
            CommonUrlAction.InitHttpRequest(new HttpRequestHelper());
            // Clears a user left logged on by an earlier test.
            NewRegisterBuyHelper.LogonViewModel.ViewData.UserInfo = null;
        }

        public void Dispose()
        {
            server.Dispose();
            if (Directory.Exists(store))
            {
                Directory.Delete(store, true);
            }
        }

        /// <summary>A new-format code with a right check letter (byte sum of the first 28, mod 26).</summary>
        private static string NewCode(string first28)
        {
            // Dashes are dropped from the sum but kept in the result, and the byte sum wraps at
            // 256. For example, ABCDE-FGHIJ-KLMNO-PQRST-UVWX sums to 1836, which wraps to 44, and
            // 44 % 26 = 18, so the check letter is S.
            byte sum = 0;
            foreach (char c in first28.Replace("-", ""))
            {
                sum += (byte)c;
            }
            return first28 + (char)('A' + sum % 26);
        }

        private static T WaitFor<T>(Action start, Func<EnumCommonRegisterOperateType, ViewDataBase, T> ended, EnumCommonRegisterOperateType operate)
        {
            // Subscribes before start, so an end raised synchronously is caught. Events for other
            // operations are ignored, and a run that does not end within 20 seconds fails the
            // assertion.
            var done = new TaskCompletionSource<T>();
            Action<EnumCommonRegisterOperateType, ViewDataBase> handler = (o, d) =>
            {
                if (o == operate)
                {
                    done.TrySetResult(ended(o, d));
                }
            };
            RegisterViewModelBase.VMActionProcessEnded += handler;
            try
            {
                start();
                Assert.True(done.Task.Wait(20000), operate + " did not end");
                return done.Task.Result;
            }
            finally
            {
                RegisterViewModelBase.VMActionProcessEnded -= handler;
            }
        }

        private static EnumResultType LogOn(string email, string code)
        {
            // The ended event comes before the view model clears IsRunning; a call while it runs is skipped.
            SpinWait.SpinUntil(() => !NewRegisterBuyHelper.LogonViewModel.ViewData.IsRunning, 5000);
            return WaitFor(() => NewRegisterBuyHelper.LogonViewModel.LogonOnByEmail(email, code), (o, d) => d.ResultType, EnumCommonRegisterOperateType.LogOn);
        }

        [Fact]
        public void LogOn_ChecksEmailAndCodeHere_ThenTheServerRefuses()
        {
            // These four fail locally: a malformed email, a code that is too short, a full-length
            // code with a wrong check character, and the old six-letter group format. None of them
            // reaches the server.
            Assert.Equal(EnumResultType.EmailFormatError, LogOn("no-mail", NewCode("ABCDE-FGHIJ-KLMNO-PQRST-UVWX")));
            Assert.Equal(EnumResultType.InvalidRegistrationCode, LogOn("a@b.com", "ABCDE-FGHIJ"));
            Assert.Equal(EnumResultType.RegistrationCodeIsInvalid, LogOn("a@b.com", "ABCDE-FGHIJ-KLMNO-PQRST-UVWX0"));
            Assert.Equal(EnumResultType.RegistrationCodeIsInvalid, LogOn("a@b.com", "ABCDEF-ABCDEF-ABCDEF-ABCDEF-ABCDEFGH"));
            Assert.Equal(0, server.Requests);

            // The lower-cased code passes the local checks and is sent, and the server's refusal
            // comes back as EmailError with no user stored.
            Assert.Equal(EnumResultType.EmailError, LogOn("a@b.com", NewCode("ABCDE-FGHIJ-KLMNO-PQRST-UVWX").ToLower()));

            Assert.Equal(1, server.Requests);
            Assert.Null(NewRegisterBuyHelper.UserInfo);
            Assert.False(NewRegisterBuyHelper.IsRegisted);
        }

        [Fact]
        public void AutoLogon_DeletesAnotherPcsRecord_AndARefusalLogsOut()
        {
            // With no stored record, the background log-on ends with EmailFormatError.
            var nothingStored = WaitFor(NewRegisterBuyHelper.AutoLogon, (o, d) => d.ResultType, EnumCommonRegisterOperateType.LogOnBackground);
            Assert.Equal(EnumResultType.EmailFormatError, nothingStored);
            Assert.False(NewRegisterBuyHelper.IsRegisted);

            var user = new LogonResponseData { email = "a@b.com", Password = NewCode("ABCDE-FGHIJ-KLMNO-PQRST-UVWX"), uid = "u1", token = "t1", RegisterPCID = "another-pc" };
            // A stored record whose RegisterPCID names another computer.
            ConvertHelper.SetRegistryData("RegInfo", ConvertHelper.EncryptObject(user));

            // Not awaited through WaitFor, so the assertions below expect the record to be
            // cleared, with no request made, by the time AutoLogon returns.
            NewRegisterBuyHelper.AutoLogon();

            Assert.Equal(string.Empty, ConvertHelper.GetRegistryData("RegInfo", ""));
            Assert.False(NewRegisterBuyHelper.IsRegisted);
            Assert.Equal(0, server.Requests);

            // The same record with this computer's UUID. loaded shows that AutoLogon marks the
            // user registered before the server answers, and the refusal then logs the user out
            // with EmailError.
            user.RegisterPCID = ConvertHelper.GetComputerUUID();
            ConvertHelper.SetRegistryData("RegInfo", ConvertHelper.EncryptObject(user));
            bool loaded = false;
            var result = WaitFor(() => { NewRegisterBuyHelper.AutoLogon(); loaded = NewRegisterBuyHelper.IsRegisted; },
                (o, d) => d.ResultType, EnumCommonRegisterOperateType.LogOnBackground);

            Assert.True(loaded);
            Assert.Equal(EnumResultType.EmailError, result);
            Assert.Equal(1, server.Requests);
            Assert.False(NewRegisterBuyHelper.IsRegisted);
        }

        [Fact]
        public void LogOnWithoutAnswer_KeepsTheStoredLogOnUntilItExpires()
        {
            // The server is disposed first, so the log-on gets no answer at all.
            server.Dispose();
            foreach (long expireTime in new[] { 0L, 1L })
            {
                var user = new LogonResponseData { email = "a@b.com", Password = NewCode("ABCDE-FGHIJ-KLMNO-PQRST-UVWX"), uid = "u1", token = "t1", RegisterPCID = ConvertHelper.GetComputerUUID() };
                user.auth.expire_time = expireTime;
                ConvertHelper.SetRegistryData("RegInfo", ConvertHelper.EncryptObject(user));

                var result = WaitFor(NewRegisterBuyHelper.AutoLogon, (o, d) => d.ResultType, EnumCommonRegisterOperateType.LogOnBackground);

                // With expire_time 0 the log-on ends with NetworkError and stays registered; with
                // 1 it ends with LoginExpired and is logged out.
                Assert.Equal(expireTime == 0 ? EnumResultType.NetworkError : EnumResultType.LoginExpired, result);
                Assert.Equal(expireTime == 0, NewRegisterBuyHelper.IsRegisted);
            }
        }

        [Fact]
        public void DeviceLimit_NoUserIsExceeded_AndTheServersRefusalStands()
        {
            // With no logged-on user, any device counts as over the limit.
            Assert.True(NewRegisterBuyHelper.IsExceedDeviceLimit("dev1"));

            var data = NewRegisterBuyHelper.LogonViewModel.ViewData;
            data.UserInfo = new LogonResponseData { uid = "u1", token = "t1" };
            // dev1 is recorded in the registry under the base64 of u1's id, so dev1 alone is
            // within the limit and is answered without a request.
            ConvertHelper.SetRegistryData("dev1", true, ConvertHelper.ToBase64String("u1"));
            Assert.False(NewRegisterBuyHelper.IsExceedDeviceLimit("dev1"));
            Assert.Equal(0, server.Requests);

            // The unrecorded dev2 needs the server. Its refusal is stored as LoginExpired in
            // RegisterDeviceResult and clears the user.
            Assert.True(NewRegisterBuyHelper.IsExceedDeviceLimit("dev1", "dev2"));

            Assert.Equal(1, server.Requests);
            Assert.Equal((int)EnumResultType.LoginExpired, data.RegisterDeviceResult);
            Assert.Null(NewRegisterBuyHelper.UserInfo);
        }

        [Fact]
        public void AccountCentre_OrdersNeedAToken_AndTheServerRefuses()
        {
            var vm = NewRegisterBuyHelper.AccountInfoViewModel;
            Func<EnumCommonRegisterOperateType, ViewDataBase, EnumResultType> result = (o, d) => d.ResultType;

            // A blank token ends with NotOnline without a request. t1 reaches the server and is
            // refused with LoginExpired, and the orders stay null.
            Assert.Equal(EnumResultType.NotOnline, WaitFor(() => vm.GetAccountOrders(" "), result, EnumCommonRegisterOperateType.GetOrders));
            Assert.Equal(EnumResultType.LoginExpired, WaitFor(() => vm.GetAccountOrders("t1"), result, EnumCommonRegisterOperateType.GetOrders));

            Assert.Equal(1, server.Requests);
            Assert.Null(vm.ViewData.OrdersData);
        }

        [Fact]
        public void OldNativeLicence_RefusesTheCode_AndCountsOnlyNewDevices()
        {
            // The register command of the MainViewModel singleton, given an old-format code, must
            // show the invalid-code resource and leave the licence unregistered.
            var main = MainViewModel.Instance;
            main.Email = "a@b.com";
            main.Code = "ABCDEF-ABCDEF-ABCDEF-ABCDEF-ABCDEFGH";
            main.RegisterCommand.Execute(null);

            Assert.Equal(ViewHelper.GetResource("CommonRg_InvaliedCode"), main.RegisterErrorInfo);
            Assert.False(RegisterHelper.IsRegsitered());
            Assert.True(RegisterHelper.IsExceedDeviceLimit(new[] { "p2p-1" }));

            // p2p-1 is recorded twice. Afterwards p2p-1 alone is within the limit, but adding the
            // unrecorded p2p-2 exceeds it.
            RegisterHelper.AddRegisterDevice("p2p-1");
            RegisterHelper.AddRegisterDevice("p2p-1");

            Assert.False(RegisterHelper.IsExceedDeviceLimit(new[] { "p2p-1" }));
            Assert.True(RegisterHelper.IsExceedDeviceLimit(new[] { "p2p-1", "p2p-2" }));
        }
    }
}
