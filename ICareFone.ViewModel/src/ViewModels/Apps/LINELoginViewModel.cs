using ICareFone.ViewModel.ViewDataModels;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// Logs on to LINE by QR code: asks the log-on server for a code (QRCodeAndLoginFeedBack), waits
    /// until the LINE app scans it (QRCodeAndLoginInvalid: 100033 when it expired first), shows the PIN
    /// to type into LINE (PINCodeAndLoginFeedBack) and waits until it is typed
    /// (PINCodeAndLoginVerifyInvalid), which gives the account. 100023: the server cannot be reached.
    /// </summary>
    public class LINELoginViewModel<T> : ProcessViewModelBase<T>
        where T : LINELoginViewData, new()
    {
        public const int NetworkError = 100023;
        public const int Expired = 100033;

        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        private string _session;

        /// <summary>
        /// Address of the log-on server (setting). Empty: no request is made (a network error).
        /// </summary>
        public static string ServerAddress { get; set; } = string.Empty;

        public static TimeSpan PollInterval { get; set; } = TimeSpan.FromSeconds(1);

        public void ShowQRCodeAndLogin()
        {
            RunInBackground(() =>
            {
                int code = RunStep(EnumOperateType_Transfer.QRCodeAndLoginFeedBack, () =>
                {
                    int result = Ask(HttpMethod.Post, "qr/session", out JObject answer);
                    if (result == 0)
                    {
                        _session = (string)answer["session"];
                        ViewData.QRCode_Url = (string)answer["url"];
                    }
                    return result;
                });
                return code != 0 ? code : PinAndLogin();
            });
        }

        /// <summary>
        /// Goes on with the code shown, from the wait for the scan.
        /// </summary>
        public void ShowPinCodeAndLogin()
        {
            RunInBackground(PinAndLogin);
        }

        private int PinAndLogin()
        {
            JObject state = null;
            int code = RunStep(EnumOperateType_Transfer.QRCodeAndLoginInvalid, () => WaitState("waiting", out state));
            if (code == 0)
            {
                code = RunStep(EnumOperateType_Transfer.PINCodeAndLoginFeedBack, () =>
                {
                    ViewData.QRAuthCode = (string)state["pin"];
                    return 0;
                });
            }
            if (code == 0)
            {
                code = RunStep(EnumOperateType_Transfer.PINCodeAndLoginVerifyInvalid, () =>
                {
                    int result = WaitState("scanned", out state);
                    if (result == 0)
                    {
                        ViewData.LINEAccountMid = (string)state["mid"];
                        ViewData.LINEAccountName = (string)state["name"];
                    }
                    return result;
                });
            }
            return code;
        }

        /// <summary>
        /// Polls the session until it leaves the state given: 0 when it moved on, Expired, the stop
        /// code when a stop was asked, or the server's error.
        /// </summary>
        private int WaitState(string from, out JObject state)
        {
            int code;
            while ((code = Ask(HttpMethod.Get, "qr/state?session=" + Uri.EscapeDataString(_session ?? string.Empty), out state)) == 0 && (string)state["state"] == from)
            {
                if (ViewData.IsStopping)
                {
                    return ConstMsgCode.CoreTransfer_OperationStop;
                }
                Thread.Sleep(PollInterval);
            }
            return code != 0 ? code : (string)state["state"] == "expired" ? Expired : 0;
        }

        /// <summary>
        /// 0 with the server's answer; NetworkError when it cannot be reached, DataIsBeErrored when it
        /// refuses (an unknown session).
        /// </summary>
        private static int Ask(HttpMethod method, string path, out JObject answer)
        {
            answer = null;
            if (string.IsNullOrWhiteSpace(ServerAddress))
            {
                return NetworkError;
            }
            try
            {
                using (HttpResponseMessage response = Client.SendAsync(new HttpRequestMessage(method, ServerAddress.TrimEnd('/') + "/" + path)).Result)
                {
                    answer = JObject.Parse(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception)
            {
                return NetworkError;
            }
            return (int)answer["code"] == 0 ? 0 : ConstMsgCode.TransferCode.DataIsBeErrored;
        }

        /// <summary>
        /// Forgets the session and its code.
        /// </summary>
        public void Release()
        {
            _session = null;
            ViewData.QRCode_Url = null;
            ViewData.QRAuthCode = null;
        }
    }
}
