// Stand-in for the maker's TS.UI.Presentations.ViewModelLocator (not published): by name,
// X.Views.NameView gets X.ViewModel.NameViewModel from IoC; null when there is none.
using System;

namespace TS.UI.Presentations
{
    public static class ViewModelLocator
    {
        public static object LocateForViewType(Type viewType)
        {
            var name = viewType.FullName.Replace(".Views.", ".ViewModel.") + "Model";
            var viewModelType = viewType.Assembly.GetType(name);
            return viewModelType == null ? null : Caliburn.Micro.IoC.GetInstance(viewModelType, null);
        }
    }
}
