// Stand-in for the maker's TS.Foundation.Data.UniformType (not published): the file kind of a
// photo as bits, so that PhotoInfo.emUniformType can test kinds with &.
using System;

namespace TS.Foundation.Data
{
    [Flags]
    public enum UniformType : ulong
    {
        jpg = 1,
        png = 2,
        heic = 4,
        gif = 8,
        mov = 16
    }
}
