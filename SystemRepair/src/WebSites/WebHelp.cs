/*
 * Loads string entries from an embedded XAML dictionary into a static key-to-text map, and builds
 * help links by filling a per-language number into a stored format string. The static constructor
 * fills the map once, and ReadLink retries the load while the map is still empty. Homepage and
 * number lookups are case-insensitive switches on a language code, with a default for null, empty
 * or unlisted codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Windows.Input;

namespace SystemRepair.WebSites
{
    public static class WebHelp
    {
        static WebHelp()
        {
            _LinkAddrs = new Dictionary<string, string>();
            ReadWeb();
        }

        /// <summary>
        /// Keys are the x:Key attributes of sys:String elements; values are their trimmed text.
        /// </summary>
        private static Dictionary<string, string> _LinkAddrs;
        public static void ReadWeb()
        {
            var steam = Assembly.GetExecutingAssembly().GetManifestResourceStream("SystemRepair.WebSites.WebDictionary.xaml");
            if (steam == null)
            {
                return;
            }

            var textReader = new XmlTextReader(steam);
            if (textReader == null)
            {
                return;
            }

            // A non-empty map means the resource was already read, so a repeat call adds nothing
            // instead of throwing on duplicate keys.
            if (_LinkAddrs == null || _LinkAddrs.Count > 0)
            {
                return;
            }

            try
            {
                while (textReader.Read())
                {
                    // Only elements whose qualified name is exactly sys:String are read, so the
                    // prefix must match the one the resource uses.
                    if ((XmlNodeType.Element == textReader.NodeType) && (textReader.Name == "sys:String"))
                    {
                        var KeyW = textReader.GetAttribute("x:Key");
                        // ReadElementString moves the reader past the element, so the loop
                        // continues from the node after it.
                        var KeyV = textReader.ReadElementString().Trim();
                        // A duplicate key throws; the catch ends reading and keeps the entries
                        // added so far.
                        _LinkAddrs.Add(KeyW, KeyV);
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (textReader != null)
                {
                    textReader.Dispose();
                    textReader = null;
                }
            }
        }

        /// <param name="language">语言</param>
        /// <param name="type">类型</param>
        public static string ReadLink(string language, string type)
        {
            string result = null;
            // Retries when the static constructor loaded nothing, for example when the resource
            // stream was not found.
            if (_LinkAddrs.Count <= 0)
            {
                ReadWeb();
            }

            if (_LinkAddrs.Count > 0 && !string.IsNullOrEmpty(type))
            {
                string keyType = null;
                // Link entries are stored with a ts_ prefix, so type "help" looks up ts_help.
                keyType = "ts_" + type;
                if (_LinkAddrs.ContainsKey(keyType))
                {
                    String KeyAddr = _LinkAddrs[keyType];
                    if (!string.IsNullOrEmpty(KeyAddr))
                    {
                        var PidNo = GetPid(language);
                        // The stored value is a format string whose {0} receives the language
                        // number; language "de" fills in 1187. Result stays null when type is
                        // empty, the key is absent or its value is empty.
                        result = string.Format(KeyAddr, PidNo.ToString());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取首页网址
        /// </summary>
        public static string ReadHomepage(string language)
        {
            string result = null;
            // Lower-casing makes "DE" match "de"; null or empty language takes the default.
            switch (string.IsNullOrEmpty(language) ? null : language.ToLower())
            {
                case "ar": result = @"https://www.product-home.example/ar"; break;
                case "de": result = @"https://www.product-home.example/de/"; break;
                case "es": result = @"https://www.product-home.example/es/"; break;
                case "fr": result = @"https://www.product-home.example/fr/"; break;
                case "ja": result = @"https://www.product-home-jp.example"; break;
                case "pt": result = @"https://www.product-home.example/br/"; break;
                case "ru": result = @"https://www.product-home-ru.example"; break;
                default: result = @"https://www.product-home.example"; break;
            }
            return result;
        }

        /// <summary>
        /// 获取PID推广码子
        /// </summary>
        public static int GetPid(string language)
        {
            // 1101 is both the starting value and the default case, used for null, empty or
            // unlisted languages.
            int result = 1101;
            switch (string.IsNullOrEmpty(language) ? null : language.ToLower())
            {
                case "ar": result = 1185; break;
                case "de": result = 1187; break;
                case "es": result = 1192; break;
                case "fr": result = 1190; break;
                case "ja": result = 1183; break;
                case "pt": result = 1180; break;
                case "ru": result = 1188; break;
                default: result = 1101; break;
            }
            return result;
        }
    }
}
