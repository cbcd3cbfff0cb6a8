// Stand-in for the maker's TS.Common.Helper.iOSDeviceNameHelper (not published): fetches the table of
// iPhone model names and calls back with the file it wrote. No network: the callback is never called.
using System;

namespace TS.Common.Helper
{
    public static class iOSDeviceNameHelper
    {
        public static void Init(Action<string> downloaded)
        {
        }
    }
}
