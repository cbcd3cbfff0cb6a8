using System;
using System.IO;
using TS.Common.Helper;
using TS.Foundation.Helper;

namespace ICareFone.ViewModel.Helpers
{
    public  class CommonHelper
    {
        public static AppConfigHelper GetAppConfigHelper()
        {
            // Trail.config sits next to the executable; when the file is missing the caller gets
            // null rather than an exception.
            var trailPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"Trail.config");
            if (!File.Exists(trailPath))
            {
                LoggerHelper.Info("Get appconfig error: Trail File Lost");
                return null;
            }

            return  new AppConfigHelper(trailPath,null, null);          
        }
    }
}
