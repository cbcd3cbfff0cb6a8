// Stand-in for the maker's TS.MvvmLight.Ioc.SimpleIoc (not published): hands on to MVVM Light's
// SimpleIoc container (MvvmLightLibsStd10).
namespace TS.MvvmLight.Ioc
{
    public static class SimpleIoc
    {
        public static GalaSoft.MvvmLight.Ioc.SimpleIoc Default
        {
            get { return GalaSoft.MvvmLight.Ioc.SimpleIoc.Default; }
        }
    }
}
