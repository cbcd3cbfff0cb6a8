// Stand-in for the maker's TS.Common.FlashBack.IFlashBackLog (not published): the log the flash-back
// (abnormal exit) collector writes to.
using System;

namespace TS.Common.FlashBack
{
    public interface IFlashBackLog
    {
        void Info(string message);

        void Fatal(string message);
    }
}
