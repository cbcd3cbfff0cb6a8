// Stand-in for the maker's TS.Base.ILogBase (not published): the log sink a host hands to its
// libraries (003 ComLog implements it; 004 LogHelper writes through it).
using System;

namespace TS.Base
{
    public interface ILogBase
    {
        void WriteLog(object obj);

        void WriteLog(string format, params object[] args);

        void WriteExceptionLog(string exceptionTitle, Exception ex);
    }
}
