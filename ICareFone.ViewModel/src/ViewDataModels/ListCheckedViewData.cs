using ICareFone.ViewModel.Enums;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// A check-box row of a list: an attachment kind the user includes or leaves out.
    /// </summary>
    public class ListCheckedViewData : NotifyModelBase
    {
        public bool IsEnabled { get; set; } = true;

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; OnPropertyChanged(p => IsChecked); }
        }

        public string Name { get; set; }

        public string Key { get; set; }

        public AttachmentDataType Type { get; set; }
    }
}
