/*
 * Progress dialog for exporting a backup: callers push progress values and close it, and the
 * cancel button only notifies them.
 */
using System.Windows;
using TS.ControlLib.Helpers;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlExportBackup : ViewsBase
    {
        /// <summary>
        /// Invoked by the cancel button; the dialog does not close itself, so the subscriber must
        /// call Close.
        /// </summary>
        public System.Action CancelClick;
        public CtlExportBackup()
        {
            InitializeComponent();
            this.Loaded += CtlExportBackup_Loaded;
        }

        private void CtlExportBackup_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateProgress(0.00);
        }

        public void UpdateProgress(double progress)
        {
            // Marshalled to the UI thread so that export code on a worker thread can report
            // progress.
            DispatcherHelper.OnUIThread(() =>
            {
                this.progressBar.Value = progress;
                // Shown with two decimals, so 37.5 reads "37.50%".
                this.percent.BBCode = progress.ToString("f2") + "%";
            });
        }

        public void Close()
        {
            CloseParentWindow();
        }

      
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.CancelClick?.Invoke();
        }
    }
}
