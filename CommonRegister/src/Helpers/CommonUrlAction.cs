/*
 * A static event hub between this library and its host. Library code calls the internal On*
 * methods. Each one raises the matching public event only when the host has subscribed, so an
 * action nobody handles is quietly skipped. InitHttpRequest stores the host's HTTP sender in
 * HttpClientHelper, which every account request reads when it is sent.
 */
using CommonRegister.Enums;
using CommonRegister.HelpersInternal;
using CommonRegister.ViewModels;
using DllWrapper.Register;
using System;
using System.Diagnostics;
using TS.Base;

namespace CommonRegister.Helpers
{
    /// <summary>
    /// The library's links to its host: the host follows these actions (buy, support, register
    /// state …) and hands in the HTTP sender the account requests go through.
    /// </summary>
    public static class CommonUrlAction
    {
        public static event Action<EnumBuyType> BuyProductAction;
        public static event Action CustomerCenterAction;
        public static event Action SupportAction;
        public static event Action ThanksRegisterAction;
        public static event Action RegisterQueryAction;
        public static event Action UnRegisterSuccessAction;
        public static event Action<RegisterResult, RegisterInfoModel> RegisterStateChangedAction;
        public static event Action<string, string, string> GACollectAction;

        /// <summary>
        /// Call this before any account request. Until a sender is set, HttpClientHelper sends
        /// nothing and answers NetworkError. PCUpgradeHelper.Init sets the same field, so whichever
        /// runs last wins.
        /// </summary>
        public static void InitHttpRequest(IHttpRequestBase httpRequest)
        {
            HttpClientHelper.HttpRequest = httpRequest;
        }

        internal static void OnOfficalBuyProduct(EnumBuyType buyType)
        {
            BuyProductAction?.Invoke(buyType);
        }

        internal static void OnContactUs()
        {
            CustomerCenterAction?.Invoke();
        }

        internal static void OnSupport()
        {
            SupportAction?.Invoke();
        }

        internal static void OnRegisterSuccessNaviWebUrl()
        {
            ThanksRegisterAction?.Invoke();
        }

        internal static void OnRegisterQuery()
        {
            RegisterQueryAction?.Invoke();
        }

        internal static void OnUnRegisterSuccess()
        {
            UnRegisterSuccessAction?.Invoke();
        }

        internal static void OnRegisterStateChanged(RegisterResult result, RegisterInfoModel info)
        {
            RegisterStateChangedAction?.Invoke(result, info);
        }

        /// <summary>
        /// The label defaults to empty, so callers with only a category and an action still pass
        /// three values to subscribers.
        /// </summary>
        internal static void OnGACollect(string category, string action, string label = "")
        {
            GACollectAction?.Invoke(category, action, label);
        }

        /// <summary>
        /// UseShellExecute lets the shell open the URL with its default handler. A failure is
        /// written to the log and not rethrown, so the caller carries on.
        /// </summary>
        internal static void OnOpenBrowser(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("OpenBrowser " + url, ex);
            }
        }
    }
}
