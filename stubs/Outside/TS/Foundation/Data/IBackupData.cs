// Stand-in for the maker's TS.Foundation.Data.IBackupData (not published): what the backup analysis found for one category.
using System.Collections.Generic;

namespace TS.Foundation.Data
{
    public interface IBackupData
    {
        /// <summary>Full paths of the backup files that hold the category's data.</summary>
        List<string> Files { get; }
    }
}
