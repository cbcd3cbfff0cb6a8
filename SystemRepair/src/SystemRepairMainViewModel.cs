/*
 * Window-level view model that sets the window title from the language service, makes the loaded
 * window the owner of the system repair object held by the application context, and asks the
 * context to dispose that object when deactivated.
 */
namespace SystemRepair
{
    using System.Text;
    using System.Windows;
    using System.ComponentModel.Composition;

    using TS.UI.Presentations;
    using TS.UI.Navigations;
    using TS.Framework.Core;
    using TS.Service;
    using TS.Service.Device;
    using TS.UI.Controls;
    using SystemRepair.Views;

    [Export(typeof(SystemRepairMainViewModel))]
    public class SystemRepairMainViewModel : Screen
    {
        private ApplicationContext _AppContext = null;

        public SystemRepairMainViewModel()
        {
            _AppContext = IoC.Get<ApplicationContext>();
        }

        public bool IsActived { private set; get; }
        public Window View { private set; get; }
        #region Event Override
        protected override void OnViewLoaded(object view)
        {
            // Null when the view is not a Window, in which case the repair object's Owner is set
            // to null.
            this.View = view as Window;

            this.DisplayName = IoC.Get<ILanguageService>().GetString("sr_system_repair_view_tip_title");

            var _systemRepair = _AppContext.GetSystemRepair();
            if (_systemRepair != null)
            {
                _systemRepair.Owner = this.View;
            }
            base.OnViewLoaded(view);
        }

        protected override void OnDeactivate(bool close)
        {
            // Runs on every deactivation, whether or not close is true.
            _AppContext.DisposeSystemRepair();
            base.OnDeactivate(close);
        }
        #endregion
    }
}
