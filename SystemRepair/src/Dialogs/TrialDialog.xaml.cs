/*
 * Shows a modal trial prompt whose title and header text include the application name from the
 * application context. The prompt offers register, free-trial and buy buttons. Show binds each
 * button to a command, blocks until the window closes, and then returns whichever outcome a
 * command last stored. Register and free trial store their outcome and close the window. Buy sends
 * an analytics report and opens the localized purchase page but leaves the window open.
 */
using GA;
using System.Windows;
using System.Windows.Controls;
using TS.Framework.Core;
using TS.Service;
using TS.Service.UtilFunc;
using TS.UI.Controls;
using TS.UI.Presentations;

namespace SystemRepair.Dialogs
{
    /// <summary>
    /// Interaction logic for TrialDialog.xaml
    /// </summary>
    public partial class TrialDialog : ModernWindow
    {
        public TrialDialog()
        {
            ApplicationContext appContext = IoC.Get<ApplicationContext>();
            this.Title = appContext.AppName;

            InitializeComponent();
        }

        /// <summary>
        /// Stays Unknown, the enum's default, if the window is closed without any command running.
        /// </summary>
        public RepairTrailDialogResult MessageBoxResult { get; private set; }

        /// <summary>
        /// Display a dialog window.
        /// </summary>
        public static RepairTrailDialogResult Show(Window owner, Visibility isFreeTrailVisibility)
        {
            TrialDialog dialog = new TrialDialog();
            // Without an owner the dialog cannot center on it, so it centers on the screen
            // instead.
            if (owner != null)
            {
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // Toggle visibility.
            dialog.Btn_FreeTrail.Visibility = isFreeTrailVisibility;

            // Bind commands.
            dialog.Btn_Register.Command = dialog.RegisterCommand;
            // The command is bound even when the button is hidden, so the visibility argument
            // alone controls whether a trial can be chosen.
            dialog.Btn_FreeTrail.Command = dialog.FreeTrailCommand;
            dialog.Btn_BuyNow.Command = dialog.BuyNowCommand;

            // ShowDialog blocks until the window closes, so the value read next is the last
            // outcome a command set.
            dialog.ShowDialog();
            return dialog.MessageBoxResult;
        }
        /// <summary>
        /// Close the dialog.
        /// </summary>
        public RelayCommand RegisterCommand
        {
            get
            {
                // Each read of the property builds a new command; Show reads it once per dialog.
                return new RelayCommand(p =>
                {
                    MessageBoxResult = RepairTrailDialogResult.Register;
                    this.Close();
                });
            }
        }
        /// <summary>
        /// Close the dialog.
        /// </summary>
        public RelayCommand FreeTrailCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    MessageBoxResult = RepairTrailDialogResult.Trail;
                    this.Close();
                });
            }
        }
        /// <summary>
        /// Open the purchase page.
        /// </summary>
        public RelayCommand BuyNowCommand
        {
            get
            {
                return new RelayCommand(p =>
                {
                    // The analytics report is sent before the result is recorded or the page is
                    // opened.
                    WebLogService.GetInstance().GAReport(Category.trial, GA.Action.yourepair, "Trial");

                    MessageBoxResult = RepairTrailDialogResult.Buy;
                    ILanguageService cultureService = IoC.Get<ILanguageService>();
                    string currentLanguageFlag = cultureService.GetCurrentLanguageFlag();
                    // Because the window stays open, a later Register or Trial click overwrites
                    // Buy; Buy is returned only if the user then closes the window directly.
                    UtilFunc.OpenWebSite(WebSites.WebHelp.ReadLink(currentLanguageFlag, "link_purchase"));
                });
            }
        }
        /// <summary>
        /// Load title.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextHeader_Loaded(object sender, RoutedEventArgs e)
        {
            TextBlock title = sender as TextBlock;
            if (title != null)
            {
                ILanguageService cultureService = IoC.Get<ILanguageService>();

                string text = cultureService.GetString("trial_view_tip_header");

                // The localized header is a format string whose {0} placeholder receives the
                // application name.
                text = string.Format(text, IoC.Get<ApplicationContext>().AppName);

                title.Text = text;
            }
        }
    }
}
