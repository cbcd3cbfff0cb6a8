// Stand-in for the maker's TS.Common.Infrastructure.DumpExpection (not published): the exception a crash
// report is filed under when the program sends the crash dump files it found.
using System;

namespace TS.Common.Infrastructure
{
    public class DumpExpection : Exception
    {
    }
}
