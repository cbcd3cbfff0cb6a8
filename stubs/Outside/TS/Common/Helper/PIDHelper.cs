// Stand-in for the maker's TS.Common.Helper.PIDHelper (not published): the product id, as
// TSCommon.CommonHelperRef gives it.
using TSCommon;

namespace TS.Common.Helper
{
    public class PIDHelper
    {
        private static readonly PIDHelper _instance = new PIDHelper();

        public static PIDHelper Instance()
        {
            return _instance;
        }

        public int GetPID()
        {
            return CommonHelperRef.Instance().GetPID();
        }
    }
}
