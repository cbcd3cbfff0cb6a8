/*
 * Parses command-line arguments into one shared instance that holds a product name and a startup
 * language. Init must run first; until then the properties keep their defaults ("en" and empty).
 */
using System;
using System.Linq;

namespace iCareFone4SocialApp.Helpers
{
    public class StartupParameterHelper
    {
        public static StartupParameterHelper Instance { get { return _instance; } }

        internal string ProductName { get; private set; } = string.Empty;
        internal string StartupLanguageFlag { get; private set; } = "en";
        internal bool IsHasLanguageFlag { get; private set; }
        protected static StartupParameterHelper _instance = new StartupParameterHelper();
        protected StartupParameterHelper()
        {

          
        }

        internal void Init(string[] Args)
        {
            foreach (var item in Args)
            {
                // Matching finds the keyword anywhere in the argument and ignores case. An
                // argument that contains both keywords counts only as Language because that test
                // comes first. For example, "-language:fr" sets "fr", while "Language:zh:CN" is
                // skipped because it splits into three parts. A later match overwrites an earlier
                // one.
                if (item.IndexOf("Language", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    var array = item.Split(':');

                    if (array.Count() == 2 && !string.IsNullOrEmpty(array[1]))
                    {
                        StartupLanguageFlag = array[1];
                        IsHasLanguageFlag = true;
                    }
                }
                else if (item.IndexOf("ProductName", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    var array = item.Split(':');

                    if (array.Count() == 2 && !string.IsNullOrEmpty(array[1]))
                    {
                        ProductName = array[1];
                    }
                }
            }
        }
    }
}
