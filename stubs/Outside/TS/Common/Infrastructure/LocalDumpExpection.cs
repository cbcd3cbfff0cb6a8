// Stand-in for the maker's TS.Common.Infrastructure.LocalDumpExpection (not published): the exception a
// crash report is filed under when the program sends the local crash dump files it found.
using System;

namespace TS.Common.Infrastructure
{
    public class LocalDumpExpection : Exception
    {
    }
}
