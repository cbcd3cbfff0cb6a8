/*
 * Validates the feedback form, can bundle the app's log folder into a zip, and sends the address,
 * text and optional zip path through `FeedBack.SendMail` on a background task. `OnViewUpdateUI`
 * fills the content box with four localized lines. The click handler reads every control value
 * before awaiting and disables the form while the send runs. Afterwards it shows a success or
 * failure box. On success it closes the parent window. If validation fails, each field is coloured
 * on its own so the user can see which one to correct.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using iCareFone4SocialApp.Helpers;
using TS.ControlLib.Helpers;
using TS.ControlLib.Enums;
using TS.ControlLib.Dialogs;
using TSCommon;

namespace iCareFone4SocialApp.Views.Menu
{
    /// <summary>
    /// FeedbackView.xaml 的交互逻辑
    /// </summary>
    public partial class FeedbackView : ViewsBase
    {
        public FeedbackView()
        {
            InitializeComponent();
            email.Focus();
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();

            string line010 = Helpers.AppViewHelper.GetAppResourceStr("feedback_note");
            string line011 = Helpers.AppViewHelper.GetAppResourceStr("feedback_1");
            string line012 = Helpers.AppViewHelper.GetAppResourceStr("feedback_2");
            string line013 = Helpers.AppViewHelper.GetAppResourceStr("feedback_3");

            // CRLF separators put each of the four resource strings on its own line in the text
            // box.
            string visibleText = line010 + "\r\n" + line011 + "\r\n" + line012 + "\r\n" + line013;
            AttachedHelper.SetText(contentText, visibleText);
        }

        public static bool IsEmail(string email)
        {
            if (string.IsNullOrEmpty(email))
                return false;
            // Only the local copy is trimmed, so surrounding spaces do not fail the match, but the
            // handler still sends `email.Text` as typed.
            email = email.Trim();
            Regex regex = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
            if (regex.IsMatch(email))
                return true;
            return false;
        }
        private async void TSButton_Click(object sender, RoutedEventArgs e)
        {
            BrushConverter converter = new BrushConverter();
            Brush wrongColor = (Brush)converter.ConvertFromString("#FF841B");

            Brush rightColor = (Brush)converter.ConvertFromString("#DAE1F0");


            // Both fields must pass before anything is sent; otherwise the else branch colours
            // each field separately.
            if (IsEmail(email.Text) && !string.IsNullOrEmpty(contentText.Text))
            {
                email.BorderBrush = rightColor;
                contentText.BorderBrush = rightColor;
                // The path stays empty when the logs box is unchecked.
                string filePath = "";
                // Control values are copied into locals here because the `Task.Run` lambda runs
                // off the UI thread, where WPF controls cannot be read.
                bool logsIsChecked = logsCheckBox.IsChecked.Value;
                string emailText = email.Text;
                string contentext = contentText.Text;
                // The button and grid stay disabled until the send finishes, which blocks a second
                // submission while the first is in flight.
                submitBtn.IsEnabled = false;
                gdfeedback.IsEnabled = false;


                if (logsIsChecked)
                {
                    // Logs are copied into a "logFile" subfolder and compressed under a name
                    // stamped to the second. The copy is then deleted recursively, so only the zip
                    // is left.
                    var logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                    var copyFilePath = Path.Combine(logPath, "logFile");
                    LogFileHelper.CopyLogFile(logPath, copyFilePath);
                    var zipFilePath = "iCarefone_additionalLog" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip";
                    filePath = Path.Combine(logPath, zipFilePath);
                    LogFileHelper.Compress(zipFilePath, copyFilePath);
                    Directory.Delete(copyFilePath, true);
                }


                // `SendMail` runs on the thread pool so the UI stays responsive. The await resumes
                // on the UI thread, where the message boxes can be shown.
                if (await Task.Run(() => DllWrapper.FeedBack.FeedBack.SendMail(CommonHelperRef.Instance().GetPID(), emailText, contentext, filePath)))
                {
                    TSMessageBox.ShowMessageBox(string.Format(Helpers.AppViewHelper.GetAppResourceStr("feedbak_send_success")), null, EnumMessageButton.OneButton, EnumMessageImage.Small, null, null, null, null, null, null, Helpers.AppViewHelper.GetAppResourceStr("ok_button"));
                    CloseParentWindow();
                }
                else
                {
                    TSMessageBox.ShowOneButtonMessageBox(string.Format(Helpers.AppViewHelper.GetAppResourceStr("feedback_send_failed")), string.Format(Helpers.AppViewHelper.GetAppResourceStr("ok_button")), "", "", "", "", "", null, EnumMessageImage.Error);
                }

                // The form is re-enabled after either outcome, so the user can retry after a
                // failure.
                submitBtn.IsEnabled = true;
                gdfeedback.IsEnabled = true;
            }
            else
            {
                if (IsEmail(email.Text))
                {
                    email.BorderBrush = rightColor;
                }
                else
                {
                    email.BorderBrush = wrongColor;
                }

                if (!string.IsNullOrEmpty(contentText.Text))
                {
                    contentText.BorderBrush = rightColor;
                }
                else
                {
                    contentText.BorderBrush = wrongColor;
                }
            }
        }
    }
}
