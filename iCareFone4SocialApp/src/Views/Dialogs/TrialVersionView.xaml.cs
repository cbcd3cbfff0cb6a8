/*
 * A trial-limit dialog whose buttons live in TrialViewBase: register, cancel or buy. Register
 * closes the window first, reports an analytics click when the user is unregistered and a core
 * function is known, and then shows registration with a buy-source tag that is set only for the
 * duration of that call. Buy opens the purchase link and then runs the caller's ActionBuy
 * callback.
 */
using CommonRegister.Helpers;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using System.Windows;
using TSCommon;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// TrialVersionView.xaml 的交互逻辑
    /// </summary>
    public partial class TrialVersionView : TrialViewBase
    {
        public TrialVersionView(System.Action actionbuy) : base(actionbuy)
        {
            InitializeComponent();
        }
    }

    public class TrialViewBase : ViewsBase
    {
        /// <summary>
        /// An optional callback; when it is null, the call is skipped after the buy link opens.
        /// </summary>
        public System.Action ActionBuy;

        public TrialViewBase() : base()
        {

        }

        public TrialViewBase(System.Action actionbuy) : base()
        {
            this.ActionBuy = actionbuy;
        }

        protected void BtnRegister_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();

            bool isRegisted = NewRegisterBuyHelper.IsRegisted;
            if(!isRegisted)
            {
                var coreFunName = SocialAppsHelper.GetAppCoreFuncName();
                if(coreFunName!= ICareFone.ViewModel.Enums.EnumCoreFuncNameType.None)
                {
                    var eventsValue = new System.Collections.Generic.Dictionary<string, string>()
                    {
                        {"Label1", "Register" },
                        {"Label2", "Reg_Pre" }
                    };
                    GAHelper.CoreFuncReportAsyn(ICareFone.ViewModel.Enums.EnumCategoryType.REG, coreFunName, ICareFone.ViewModel.Enums.EnumActionType.CLICK, eventsValue, "");
                }
            }
            // Registered users get a null source, so only the pre-registration path is tagged.
            AppViewHelper.RegisterBuySource = isRegisted ? null : "Reg_Pre";

            // The finally block clears the source even if ShowRegister throws, so the tag cannot
            // carry over into a later, unrelated registration.
            try
            {
                NewRegisterBuyHelper.ShowRegister();
            }
            finally
            {
                AppViewHelper.RegisterBuySource = null;
            }
        }

        protected void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseParentWindow();
        }

        protected void BtnBuyNow_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpLink(TSCommon.ProductLinkType.PerfectIOSBuyLink);
            ActionBuy?.Invoke();
        }
    }
}
