using ICareFone.ViewModel.VMDataModels;
using ICareFone.ViewModel.VMDataModels.BackupDataModels;
using System.Collections.Generic;
using TS.Foundation.Data;
using TS.Foundation.Data.Photo;
using TS.Foundation.Data.Reminder;

namespace ICareFone.ViewModel.VMJsonData
{
    /// <summary>
    /// Both overloads do nothing by default, so a parser only handles the shape it overrides;
    /// calling the other one leaves the lists untouched.
    /// </summary>
    public abstract class DataParseBase
    {
        public virtual void ParseJsonInfo(string info, List<ISelectableItem> items)
        {
        }

        public virtual void ParseJsonInfo(string info, List<ISelectableItem> items, List<ISelectableItem> albums)
        {
        }
    }
}
