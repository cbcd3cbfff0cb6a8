// Stand-in for the maker's TSCommon.CommonHelperRef (not published): the product's common helper (product
// id, language, product web links). No network: the links asked for are kept in Links; the product id
// comes from ProductID in register.json beside the program (0 without it); the home address is kept as set.
using System;
using System.Collections.Generic;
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

        public List<KeyValuePair<ProductLinkType, string>> Links { get; } = new List<KeyValuePair<ProductLinkType, string>>();

        public CultureInfo Culture { get; private set; }

        public string HomeAddress { get; set; } = string.Empty;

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
            return HomeAddress;
        }

        public void JumpLink(ProductLinkType type, string key)
        {
            lock (Links)
            {
                Links.Add(new KeyValuePair<ProductLinkType, string>(type, key));
            }
        }

        public void RequestLink(ProductLinkType type, string key)
        {
            JumpLink(type, key);
        }

        public void ChangedLanguage(CultureInfo culture)
        {
            Culture = culture;
        }
    }
}
