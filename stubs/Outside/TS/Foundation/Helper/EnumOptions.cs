// Stand-in for the maker's TS.Foundation.Helper.EnumOptions (not published): album option bits of a photo.
using System;

namespace TS.Foundation.Helper
{
    [Flags]
    public enum EnumOptions : uint
    {
        Slomo = 1,
        Timelapse = 2
    }
}
