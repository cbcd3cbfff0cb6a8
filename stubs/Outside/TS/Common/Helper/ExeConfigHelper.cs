// Stand-in for the maker's TS.Common.Helper.ExeConfigHelper (not published): the program's own key/value
// settings, kept as JSON in ExeConfig.json beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace TS.Common.Helper
{
    public static class ExeConfigHelper
    {
        private static string FilePath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "ExeConfig.json"); }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
        }

        public static bool IsExistKey(string key)
        {
            return TryGetValue(key, out _);
        }

        public static bool TryGetValue(string key, out string value)
        {
            value = null;
            try
            {
                return Read().TryGetValue(key, out value);
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ExeConfigHelper.TryGetValue", ex);
                return false;
            }
        }

        public static bool SetValue(string key, string value)
        {
            try
            {
                Dictionary<string, string> values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteExceptionLog("ExeConfigHelper.SetValue", ex);
                return false;
            }
        }
    }
}
