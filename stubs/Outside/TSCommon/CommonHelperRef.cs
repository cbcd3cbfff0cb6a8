// Stand-in for the maker's TSCommon.CommonHelperRef (not published): the product's common helper (product
// id, language, product web links). No network: no link is opened; the product id comes from ProductID in
// register.json beside the program (0 without it); the home address shown is empty.
using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;

namespace TSCommon
{
    public class CommonHelperRef
    {
        private static readonly CommonHelperRef _instance = new CommonHelperRef();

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
            return string.Empty;
        }

        public void JumpLink(ProductLinkType type, string key)
        {
        }

        public void RequestLink(ProductLinkType type, string key)
        {
            JumpLink(type, key);
        }

        public void ChangedLanguage(CultureInfo culture)
        {
        }
    }
}
