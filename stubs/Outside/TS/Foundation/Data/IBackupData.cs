// Stand-in for the maker's TS.Foundation.Data.IBackupData (not published): what the backup analysis found for one category.
using System.Collections.Generic;
using TS.Foundation.Data.Restore;

namespace TS.Foundation.Data
{
    public interface IBackupData
    {
        RestoreOptionType Type { get; }

        /// <summary>Full paths of the backup files that hold the category's data.</summary>
        List<string> Files { get; }
    }
}
