/*
 * Wraps a backup file record with its folder, a display label built from device name and model,
 * and a calculated flag.
 */
using System.Globalization;
using TS.Foundation.Data;

namespace ICareFone.ViewModel.VMDataModels
{
    public class BackupModel : DataModelBase<TS.Foundation.Data.Backup.BackupFileInfo>
    {
        private bool _Calculated;

        public string Folder { get; set; }

        public string Target
        {
            get
            {
                string target = null;
                // Uses whichever of Name or Model is present; with both, "Phone" and "X1" give
                // "Phone(X1)", or " (Phone (X1" under an Arabic UI culture.
                if (string.IsNullOrWhiteSpace(DataInfo.Model))
                {
                    target = DataInfo.Name;
                }
                else if (string.IsNullOrWhiteSpace(DataInfo.Name))
                {
                    target = DataInfo.Model;
                }
                else if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ar")
                {
                    target = " (" + DataInfo.Name + " (" + DataInfo.Model;
                }
                else
                {
                    target = DataInfo.Name + "(" + DataInfo.Model + ")";
                }
                return target;
            }
            set { OnPropertyChanged("Model"); }
        }

        public bool Calculated
        {
            get { return _Calculated; }
            set
            {
                // Also raises DataInfo so that bindings reading through DataInfo refresh when the
                // flag changes.
                _Calculated = value;
                OnPropertyChanged("Calculated");
                OnPropertyChanged("DataInfo");
            }
        }
    }
}
