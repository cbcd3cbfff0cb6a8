// Stand-in for the maker's TS.Common.Helper.IEventProgressor (not published): start, progress and cancel callbacks of a process.
using System;

namespace TS.Common.Helper
{
    public interface IEventProgressor
    {
        Func<object, bool> FuncProcessStarted { get; set; }
        Action<double, object> ActionProgressUpdated { get; set; }
        Func<bool> FuncProcessCancelled { get; set; }
    }
}
