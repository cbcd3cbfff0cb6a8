/*
 * Holds bindable data for a result screen: a message, detail text, a button caption, an untyped
 * payload, and whether the try-again and share elements are visible.
 */
using ICareFone.ViewModel;
using System.Windows;

namespace iCareFone4SocialApp.ViewDataModels
{
    public class ResultViewModel:NotifyModelBase
    {
        private string _info;
        private string _detailInfo;
        private object _obj;

        public string Info { get { return _info; } set { _info = value; OnPropertyChanged(p => Info); } }
        public string DetailInfo { get { return _detailInfo; } set { _detailInfo = value; OnPropertyChanged(p => DetailInfo); } }

        /// <summary>
        /// The default caption is fixed English text, not a resource string.
        /// </summary>
        private string _buttonContent = "Try Again";
        public string ButtonContent { get { return _buttonContent; } set { _buttonContent = value; OnPropertyChanged(p => ButtonContent); } }

        /// <summary>
        /// The payload is typed as object, so consumers must cast it themselves.
        /// </summary>
        public object Obj { get { return _obj; } set { _obj = value; OnPropertyChanged(p => Obj); } }

        /// <summary>
        /// Both elements start Collapsed and stay hidden until a caller sets them to Visible.
        /// </summary>
        private Visibility _visibilityTryagain = Visibility.Collapsed;
        public Visibility VisibilityTryagain { get { return _visibilityTryagain; } set { _visibilityTryagain = value; OnPropertyChanged(p => VisibilityTryagain); } }

        private Visibility _visibilityShowShare = Visibility.Collapsed;
        public Visibility VisibilityShowShare { get { return _visibilityShowShare; } set { _visibilityShowShare = value; OnPropertyChanged(p => VisibilityShowShare); } }
    }
}
