/*
 * Declares an empty class, so bookmark export has no logic-layer handling or progress reporting
 * here.
 */
using TS.Foundation.Data.Bookmark;
using TS.Foundation.Data.File;
using TS.Foundation.Message;
using TS.Service.ManagerEncaps;
using TS.Common.Helper;
namespace ICareFone.Logic.Manager
{
    public class BookmarkExport
    {
        /*
         * 导出书签工能，在UI层控制了，没在逻辑层对进度处理。
         * 界面现实进度条，同时调用SDKd导出书签接口在UI处理
         */
    }
}
