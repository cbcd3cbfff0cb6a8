/*
 * Small shared helpers for loading the application settings file and joining strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Helper;
using TS.Service;

namespace ICareFone.ViewModel.Helpers
{
    public  class CommonHelper
    {
        public static AppConfigHelper GetAppConfigHelper()
        {
            var trailPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Trail.config");
            // Trail.config beside the executable is required; when it is missing this logs and
            // returns null, so callers must check for null before reading any setting.
            if (!File.Exists(trailPath))
            {
                LoggerHelper.Info("Get appconfig error: Trail File Lost");
                return null;
            }

            return  new AppConfigHelper(trailPath,null, null);          
        }

        /// <summary>
        /// The items joined with the separator; empty for null.
        /// </summary>
        public static string CombineArrayString(IEnumerable<string> items, string separator)
        {
            return items == null ? string.Empty : string.Join(separator, items);
        }
    }
}
