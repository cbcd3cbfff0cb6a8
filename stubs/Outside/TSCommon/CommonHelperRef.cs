// Stand-in for the maker's TSCommon.CommonHelperRef (not published): the product's common helper (product
// id, language, product web links). The product id comes from ProductID in register.json beside the program
// (0 without it). A link is asked of the link server (ProductServers.LinkServer) at the setting TSCommon.LinkServer
// of the runtime configuration (none set: no request, no link) by product id, link type, key and language, and
// opened in the browser; the home address shown is the Home link it answers.
using System;
using System.Globalization;
using System.IO;
using LibcurlCLR;
using Newtonsoft.Json.Linq;
using TS.Base;
using TS.Common.Helper;

namespace TSCommon
{
    public class CommonHelperRef
    {
        private static readonly CommonHelperRef _instance = new CommonHelperRef();
        private CultureInfo _language = CultureInfo.CurrentUICulture;

        public static CommonHelperRef Instance()
        {
            return _instance;
        }

        public int GetPID()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "register.json");
            if (!File.Exists(path))
            {
                return 0;
            }
            JToken id = JObject.Parse(File.ReadAllText(path))["ProductID"];
            return id == null ? 0 : id.Value<int>();
        }

        public string GetHomeAddressForAboutShow()
        {
            return AskLink(ProductLinkType.Home, string.Empty) ?? string.Empty;
        }

        public void JumpLink(ProductLinkType type, string key)
        {
            string link = AskLink(type, key);
            if (!string.IsNullOrEmpty(link))
            {
                WebSiteHelper.OpenWebSite(link);
            }
        }

        public void RequestLink(ProductLinkType type, string key)
        {
            JumpLink(type, key);
        }

        public void ChangedLanguage(CultureInfo culture)
        {
            _language = culture;
        }

        /// <summary>The link the link server answers; null when no server is set or reached, or it keeps no such link.</summary>
        private string AskLink(ProductLinkType type, string key)
        {
            string address = AppContext.GetData("TSCommon.LinkServer") as string;
            if (string.IsNullOrWhiteSpace(address))
            {
                return null;
            }
            string url = $"{address.TrimEnd('/')}/v1/link?pid={GetPID()}&type={type}&key={Uri.EscapeDataString(key ?? string.Empty)}&lang={Uri.EscapeDataString(_language.Name)}";
            HttpResponseInfo response = LibcurlHelper.Get(url, null, 15000, 15000);
            JObject answer = response == null ? null : JObject.Parse(response.Content);
            return answer != null && (int)answer["code"] == 0 ? (string)answer["data"]["link"] : null;
        }
    }
}
