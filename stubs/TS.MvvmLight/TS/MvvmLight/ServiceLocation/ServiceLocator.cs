// Stand-in for the maker's TS.MvvmLight.ServiceLocation.ServiceLocator (not published): keeps the
// container that resolves services (MVVM Light's SimpleIoc, MvvmLightLibsStd10).
using System;
using GalaSoft.MvvmLight.Ioc;

namespace TS.MvvmLight.ServiceLocation
{
    public static class ServiceLocator
    {
        private static Func<ISimpleIoc> _provider;

        public static void SetLocatorProvider(Func<ISimpleIoc> provider)
        {
            _provider = provider;
        }
    }
}
