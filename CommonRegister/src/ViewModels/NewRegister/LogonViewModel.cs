/*
 * Signs a user in with an email and a registration code, keeps the sign-in state on LogonViewData,
 * and registers devices against the account. AutoLogon restores saved credentials from the
 * registry, or from VertifyTool, and signs in again in the background; LogonOnByEmail does the
 * same for a pair the user typed. Both go through LogonOn, which validates the code format, posts
 * to the login endpoint and, on success, saves the encrypted reply to the registry through
 * UpdateRegisterInfo. GetAuth refreshes the quota data, RegisterDevices asks the server to admit
 * device ids not yet recorded locally, and FormatInfos turns the stored reply into display
 * strings.
 */
using CommonRegister.Converters;
using CommonRegister.Helpers;
using CommonRegister.HelpersInternal;
using CommonRegister.Enums;
using CommonRegister.Models;
using CommonRegister.Models.HttpJsons;
using DllWrapper.Weblog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Win32;
using System.Diagnostics;
using DllWrapper.Register;

namespace CommonRegister.ViewModels.NewRegister
{
    class LogonViewModel : RegisterViewModelBase<LogonViewData>
    {
        /// <summary>
        /// Registry value holding the encrypted LogonResponseData that UpdateRegisterInfo writes
        /// and AutoLogon reads.
        /// </summary>
        private const string REGISTERINFO = "RegInfo";
        /// <summary>
        /// Registry marker set to "1" after an old-style code logs in successfully; its presence is
        /// reported as UploadSuccess through OnGACollect.
        /// </summary>
        private const string UPLOADDEVICESINFO = "IsUploadedDevices";
        /// <summary>
        /// Base64 of the user's uid, passed with each device id when device records are read or
        /// written; UserInfo must be non-null when it is read.
        /// </summary>
        string NewRegisterCodeKey => ConvertHelper.ToBase64String(ViewData.UserInfo.uid);

        /// <summary>
        /// Old-style code: four groups of six characters and one of eight, letters or digits,
        /// dash-separated, 36 characters in all, case ignored.
        /// </summary>
        internal static bool IsOldVertifyCode(string code)
        {
            return Regex.IsMatch(code, @"^[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{6}-[A-Z0-9]{8}$", RegexOptions.IgnoreCase);
        }
        /// <summary>
        /// New-style code: five groups of five, 29 characters with the dashes, which is the length
        /// QuickCheckSN expects.
        /// </summary>
        internal static bool IsNewVertifyCode(string code)
        {
            return Regex.IsMatch(code, @"^[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}-[A-Z0-9]{5}$", RegexOptions.IgnoreCase);
        }


        #region 自动登录
        public void AutoLogon()
        {
            try
            {
                var data = ConvertHelper.GetRegistryData(REGISTERINFO, "");
                var temp = ConvertHelper.Decrypt(data);
                // If decrypting returns the stored text unchanged, the value is not treated as a
                // saved login record, and the email, code and expiry are taken from VertifyTool
                // instead.
                if (temp == data)
                {
                    ViewData.UserInfo = new LogonResponseData();
                    ViewData.UserInfo.email = VertifyTool.Instance().GetRegEmail();
                    ViewData.UserInfo.Password =VertifyTool.Instance().GetRegCode();
                    ViewData.UserInfo.auth.expire_time =VertifyTool.Instance().GetExpiresTime();
                }
                else
                {
                    var historyLogon = ConvertHelper.DecrypteObject<LogonResponseData>(data);
                    // A record whose RegisterPCID differs from this computer's UUID is deleted
                    // from the registry and ignored, so the user starts signed out.
                    if (historyLogon != null && historyLogon.RegisterPCID != ConvertHelper.GetComputerUUID())
                    {
                        ConvertHelper.DeleteRegistryData(REGISTERINFO);
                        historyLogon = null;
                    }
                    ViewData.UserInfo = historyLogon;
                }

                // Display strings are filled from the cached data before the background sign-in,
                // so the view shows the last known state straight away.
                FormatInfos();
                if (ViewData.UserInfo != null)
                {
                    CommonUrlAction.OnGACollect("LoginCheck", "NumOfRequestServer", "NumOfAutoLogin");
                    // The credentials are copied into locals, so the background sign-in uses these
                    // values even if UserInfo is replaced in the meantime.
                    var emailv = ViewData.UserInfo.email;
                    var codev = ViewData.UserInfo.Password;
                    MultiThreadRun(EnumCommonRegisterOperateType.LogOnBackground, () => LogonOn(emailv,codev));
                }

            }
            catch (Exception e)
            {
                // Any failure while reading the saved data leaves the user signed out.
                ViewData.UserInfo = null;
            }
        }
        #endregion


        #region 邮箱登录
        public void LogonOnByEmail(string email, string code)
        {
            RunSingleStepMethod(EnumCommonRegisterOperateType.LogOn, () =>
            {
                var result = LogonOn(email, code);
                // OnRegisterSuccessNaviWebUrl is called only for an explicit email sign-in that
                // succeeds, never from AutoLogon.
                if (result == (int)EnumResultType.OK)
                {
                    CommonUrlAction.OnRegisterSuccessNaviWebUrl();
                }
                return result;
            });
        }

        /// <summary>
        /// Local checksum of a new-style code, run before any server call. The character codes of
        /// the first 28 characters, skipping dashes, are added into a byte that wraps at 256. The
        /// last character must equal 'A' plus that sum mod 26. For example, a byte sum of 30 gives
        /// 30 % 26 = 4, so the code must end in 'E'.
        /// </summary>
        private bool QuickCheckSN(string code)
        {
            if (string.IsNullOrWhiteSpace(code) || code.Length != 29)
                return false;
            try
            {
                // Upper-case first, because IsNewVertifyCode accepts lower case and the sum is
                // taken over character codes.
                code = code.ToUpper();
                byte sum = 0;
                for (int i = 0; i < 28; i++)
                {
                    if (code[i] != '-')
                        sum += (byte)code[i];
                }
                char checkCode = (char)('A' + sum % ('Z' - 'A' + 1));
                return code[28] == checkCode;
            }
            catch { return false; }
            
        }

        /// <summary>
        /// Returns an EnumResultType value as an int. An old-style code is first registered locally
        /// through VertifyTool and sends its device list and licence id to the server. A new-style
        /// code must pass both the format test and the checksum. On success, the reply callback
        /// completes and saves the user record.
        /// </summary>
        private int LogonOn(string email, string code)
        {
            LogonRequestJson postjson = new LogonRequestJson();
            //邮箱格式检查
            if (!Regex.IsMatch(email, @"[\w!#$%&'*+/=?^_`{|}~-]+(?:\.[\w!#$%&'*+/=?^_`{|}~-]+)*@(?:[\w](?:[\w-]*[\w])?\.)+[\w](?:[\w-]*[\w])?", RegexOptions.IgnoreCase))
            {
                return (int)EnumResultType.EmailFormatError;
            }

            bool isOldRegisterCode = IsOldVertifyCode(code);
            // Computed for both kinds of code but used only on the old-code path, to read the
            // device list and later delete those records.
            string oldRegistryKey = ConvertHelper.ToBase64String(code);
            if (isOldRegisterCode)
            {
                if (!VertifyTool.Instance().Register(email, code))
                {
                    return (int)EnumResultType.RegistrationCodeIsInvalid;
                }

                //老序列号的设备码默认是和验证码base64一样
                postjson.devices = ConvertHelper.GetRegistryDevices(oldRegistryKey);

                LicenceInfo licence = VertifyTool.Instance().GetLicenceInfo();
                postjson.license_id = licence.Key;

                var isUploaded = ConvertHelper.GetRegistryData(UPLOADDEVICESINFO, "") ;
                // Only the marker's presence is reported, not its value.
                var uploadedVRes =string.IsNullOrWhiteSpace(isUploaded)? "NotUpload": "UploadSuccess";
                CommonUrlAction.OnGACollect("LoginCheck", "DeviceListUpload", uploadedVRes);
            }
            else
            {
                if (!IsNewVertifyCode(code))
                {
                    return (int)EnumResultType.InvalidRegistrationCode;
                }
                else if (!QuickCheckSN(code))
                {
                    return (int)EnumResultType.RegistrationCodeIsInvalid;
                }
            }

            string pcid = ConvertHelper.GetComputerUUID();
            postjson.account = email;
            // The server receives the upper-cased code, while the saved reply keeps the code as it
            // was entered.
            postjson.password = code.ToUpper();
            postjson.pid = ResourceDictionaryHelper.ProductInfo.ProductID;
            postjson.uuid = pcid;
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var res = HttpClientHelper.Post<LogonResponseData>("/v1/account/login", postjson,
                (responseData) =>
                {
                    // Stores the code and this machine's UUID on the reply, so AutoLogon can sign
                    // in again later and can tell when a record came from another machine.
                    responseData.Password = code;
                    responseData.RegisterPCID = pcid;
                    // Falls back to the typed email when the server leaves it blank.
                    if (string.IsNullOrWhiteSpace(responseData.email))
                    {
                        responseData.email = email;
                    }

                    if (isOldRegisterCode)
                    {
                        ConvertHelper.SetRegistryData(UPLOADDEVICESINFO, "1");
                        SaveDevices(postjson.devices);
                        //新旧服务器的验证码对应的注册表信息没有关联，需要删除不需要的记录。
                        ConvertHelper.DeleteRegistryData(oldRegistryKey, true);
                    }

                    // UserInfo is set before UpdateRegisterInfo, because that method encrypts and
                    // saves exactly this object.
                    ViewData.UserInfo = responseData;
                    UpdateRegisterInfo();

                }, isresthenstop: true);
            sw.Stop();
            CommonUrlAction.OnGACollect("LoginCheck", "TimeOfLoginCheckOnServer", sw.Elapsed.TotalMilliseconds.ToString());

            // A network failure keeps the cached sign-in unless its authorization has expired; in
            // that case the result becomes LoginExpired and the user is signed out. Any other
            // non-OK result also signs the user out.
            if (res == (int)EnumResultType.NetworkError)
            {
                if(ViewData.UserInfo != null && ViewData.UserInfo.auth.IsExpired)
                {
                    res = (int)EnumResultType.LoginExpired;
                    ViewData.UserInfo = null;
                }
                
            }else if(res != (int)EnumResultType.OK)
            {
                ViewData.UserInfo = null;
            }

            return res;
        }

        /// <summary>
        /// Marks each device id as known for this account; null or empty input does nothing.
        /// </summary>
        private void SaveDevices(string[] devices)
        {
            if (devices != null && devices.Length > 0)
            {
                foreach (var device in devices)
                {
                    ConvertHelper.SetRegistryData(device, true, NewRegisterCodeKey);
                }
            }
        }
        #endregion

        /// <summary>
        /// Refreshes the authorization quota using the session token and the IsGettingAuth busy
        /// flag; a null reply signs the user out.
        /// </summary>
        public void GetAuth(string token)
        {
            if (ViewData.IsGettingAuth)
                return;
            MultiThreadRun(EnumCommonRegisterOperateType.GetAuth, () =>
            {
                ViewData.IsGettingAuth = true;
                var res = GetInfo<LogonResponseData>(token,
                    "/v1/account/getAuth",
                    null,
                    (responsejson) =>
                    {
                        if (responsejson != null)
                        {
                            // UserInfo must be non-null here; only its auth part is replaced.
                            ViewData.UserInfo.auth = responsejson.auth;
                        }
                        else
                        {
                            ViewData.UserInfo = null;
                        }
                    });
                ViewData.IsGettingAuth = false;
                return res;
            });
        }

        /// <summary>
        /// Re-formats the display strings and writes the whole UserInfo, encrypted, to the
        /// registry; any failure is logged rather than thrown.
        /// </summary>
        private void UpdateRegisterInfo()
        {
            try
            {
                FormatInfos();
                string encryptStr = ConvertHelper.EncryptObject(ViewData.UserInfo);
                ConvertHelper.SetRegistryData(REGISTERINFO, encryptStr);
            }
            catch (Exception exp)
            {
                LogHelper.WriteExceptionLog($"UpdateRegisterInfo Failed.", exp);
            }

        }
        /// <summary>
        /// Builds display strings from UserInfo. The account label is the first three characters of
        /// the email's part before '@', or of the phone number when the email is blank:
        /// "alice@mail" gives "ali", and "jo@x" gives "jo".
        /// </summary>
        public void FormatInfos()
        {
            var vinfo = ViewData.UserInfo;
            if (vinfo != null)
            {
                try
                {
                    string strAccount = vinfo.email;
                    if (string.IsNullOrWhiteSpace(strAccount))
                    {
                        strAccount = vinfo.phone;
                    }

                    strAccount = strAccount.Split('@')[0];
                    ViewData.Account = strAccount.Length >= 3 ? strAccount.Substring(0, 3) : strAccount;

                    var auth = vinfo.auth;
                    // A value of -1 shows the unlimited text instead of the used and total counts;
                    // the PC quota below follows the same rule.
                    if (auth.total_devices == -1)
                    {
                        ViewData.UsedDeviceInfo = ViewHelper.GetResource("ComRg_Text_Unlimited_Device_s_");
                    }
                    else
                    {
                        ViewData.UsedDeviceInfo = string.Format(ViewHelper.GetResource("ComRg_Text__0_Device_s_Total_1_Device_s_"), auth.used_devices, auth.total_devices);
                    }

                    if (auth.total_pcs == -1)
                    {
                        ViewData.UsedPCInfo = ViewHelper.GetResource("ComRg_Text_Unlimited_Computer_s_");
                    }
                    else
                    {
                        ViewData.UsedPCInfo = String.Format(ViewHelper.GetResource("ComRg_Text__0_Computer_s_Total_1_Computer_s_"), auth.used_pcs, auth.total_pcs);
                    }


                    // The expiry text comes from calling ExpiredTimeConverter's Convert directly,
                    // with no target type, parameter or culture.
                    ViewData.ExpireTime = new ExpiredTimeConverter().Convert(auth.expire_time, null, null, null).ToString();
                }
                catch (Exception exp)
                {
                    // A missing field, such as a null auth or account, is logged, and any strings
                    // not yet set keep their old values.
                    LogHelper.WriteExceptionLog("FormatInfos", exp);
                }
            }

        }

        /// <summary>
        /// Returns true without a server call when every device id is already recorded for this
        /// account; an empty array also returns true. Otherwise it posts all the ids with the
        /// session token and, on OK, records them locally.
        /// </summary>
        internal bool RegisterDevices(string[] deviceids)
        {
            bool needRegister = false;
            foreach (var deviceid in deviceids)
            {
                if (string.IsNullOrWhiteSpace(ConvertHelper.GetRegistryData(deviceid, NewRegisterCodeKey)))
                {
                    needRegister = true;
                    break;
                }
            }
            //检查是否可以直接通过
            if (!needRegister)
                return true;

            // UserInfo must be non-null here to supply the token.
            string token = ViewData.UserInfo.token;

            DeviceRegisterRequestJson requestData = new DeviceRegisterRequestJson();
            requestData.device_ids = deviceids;

            var headers = new Dictionary<string, string>();
            headers.Add("Access-Token", token);

            CommonUrlAction.OnGACollect("NewDeviceAccess","RequestServer");
            Stopwatch sw = new Stopwatch();
            sw.Start();
            var res = HttpClientHelper.Post("v1/account/device-register", requestData, (DeviceRegisterResponseData responseData) =>
            {
                // The reply's auth replaces the stored one and is saved to the registry straight
                // away.
                ViewData.UserInfo.auth = responseData.auth;
                UpdateRegisterInfo();
            },
            headers: headers,
            isresthenstop: false);
            sw.Stop();
            CommonUrlAction.OnGACollect("NewDeviceAccess", "ServerCheckDuration", sw.Elapsed.TotalMilliseconds.ToString());

            if (res == (int)EnumResultType.OK)
            {
                CommonUrlAction.OnGACollect("NewDeviceAccess", "ResultOfServerCheck", "ServerAccess");
                SaveDevices(deviceids);
            }
            else
            {
                CommonUrlAction.OnGACollect("NewDeviceAccess", "ResultOfServerCheck", "ServerFailed");
                // Network errors and device-limit errors keep the user signed in; any other
                // failure is reported as an expired login and signs the user out.
                if (res == (int)EnumResultType.NetworkError)
                {
                    CommonUrlAction.OnGACollect("NewDeviceAccess", "DeviceCheckAbnormal", "NetworkError");
                }
                else if (res == (int)EnumResultType.DeviceRegisterNumberLimitError)
                {
                    CommonUrlAction.OnGACollect("NewDeviceAccess", "DeviceCheckAbnormal", "LimitExceedDevices");
                }
                else
                {
                    ViewData.UserInfo = null;

                    //收集数据
                    CommonUrlAction.OnGACollect("NewDeviceAccess", "DeviceCheckAbnormal", "StatusOfLoginExpired");
                }
            }

            // Stored so listeners can read the exact code, since the caller only receives a bool.
            ViewData.RegisterDeviceResult = res;
            return res == (int)EnumResultType.OK;
        }
    }
}
