/*
 * Passes startup and exit on to an AppBase built around the application; AppBase starts after the
 * base startup and exits before the base exit.
 */
using System.Windows;

namespace iCareFone4SocialApp
{
    public partial class App : Application
    {
        private readonly AppBase _appBase;

        public App()
        {
            _appBase = new AppBase(this);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            _appBase.OnStartup(e);
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _appBase.OnExit(e);
            base.OnExit(e);
        }
    }
}
