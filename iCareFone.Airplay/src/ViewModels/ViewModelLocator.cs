/*
 * Its static constructor runs on first access and registers the three view models and the
 * connection service in SimpleIoc; the properties then resolve them from the container. The
 * service is registered only if it is not already registered, so an earlier registration by the
 * host is kept.
 */
using TS.MvvmLight.Ioc;
using TS.MvvmLight.ServiceLocation;

namespace iCareFone.Airplay.ViewModels
{
    public static class ViewModelLocator
    {
        static ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => SimpleIoc.Default);
            SimpleIoc.Default.Register<AirplayViewModel>();
            SimpleIoc.Default.Register<PrepareViewModel>();
            SimpleIoc.Default.Register<AirplayWindowViewModel>();
            
            if (!SimpleIoc.Default.IsRegistered<Services.AirplayDeviceConnectService>())
            {
                SimpleIoc.Default.Register<Services.AirplayDeviceConnectService>();
            }
        }

        public static AirplayViewModel Airplay => SimpleIoc.Default.GetInstance<AirplayViewModel>();

        public static PrepareViewModel Prepare => SimpleIoc.Default.GetInstance<PrepareViewModel>();

        public static AirplayWindowViewModel AirplayWindow => SimpleIoc.Default.GetInstance<AirplayWindowViewModel>();
    }
}
