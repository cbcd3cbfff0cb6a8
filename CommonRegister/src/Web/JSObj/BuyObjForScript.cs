using System;
using System.Runtime.InteropServices;

namespace CommonRegister.Web.JSObj
{
    /// <summary>
    /// The buy page's window.external: the page calls GetOrderInfo(json) after a purchase and
    /// GetAgreementUrl(url) to open the licence agreement.
    /// </summary>
    [ComVisible(true)]
    public class BuyObjForScript
    {
        public Action<string> ActionGetOrderInfo { get; set; }

        public Action<string> ActionGetAgreementUrl { get; set; }

        public void GetOrderInfo(string json)
        {
            ActionGetOrderInfo?.Invoke(json);
        }

        public void GetAgreementUrl(string url)
        {
            ActionGetAgreementUrl?.Invoke(url);
        }
    }
}
