/*
 * Tri-state selectable backup entry naming an application, with a notifying Application name plus
 * plain filter text and cover fields.
 */
namespace ICareFone.ViewModel.VMDataModels.BackupDataModels
{
    public class BackupAppInfo : SelectNullableItemBase
    {
        private string _Application;

        public string TextFilter { get; set; }
        public string Application
        {
            get { return _Application; }
            set
            {
                _Application = value;
                OnPropertyChanged("Application");
            }
        }

        public string Cover { get; set; }
    }
}
