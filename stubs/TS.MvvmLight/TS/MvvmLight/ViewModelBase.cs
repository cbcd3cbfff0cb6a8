// Stand-in for the maker's TS.MvvmLight.ViewModelBase (not published): hands on to MVVM Light's
// ViewModelBase (MvvmLightLibsStd10).
namespace TS.MvvmLight
{
    public abstract class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
    }
}
