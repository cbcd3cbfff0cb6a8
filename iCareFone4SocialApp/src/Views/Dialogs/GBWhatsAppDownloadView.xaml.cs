/*
 * Asks the user for a GB WhatsApp download link and uploads it. The static flags are shared by
 * every instance for the whole process. Through them, CheckShowDialog lets the caller show the
 * dialog at most once for transfer and once for restore, and never again after a successful
 * submit. The submit handler rejects an empty box and disables the button during the upload. On
 * success it marks the link as submitted, shows a confirmation and closes; on failure it shows an
 * error and stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using iCareFone4SocialApp.Helpers;
using TS.ControlLib.Controls;
using TS.ControlLib.Dialogs;
using TS.ControlLib.Enums;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// GBWhatsAppDownloadView.xaml 的交互逻辑
    /// </summary>
    public partial class GBWhatsAppDownloadView : ViewsBase
    {
        // 记录是否提交过GB链接 第一次按钮或者恢复才弹出该弹窗
        private static bool IsSubmit = false;
        private static bool IsFirstTrasnfer = true;
        private static bool IsFirstRestore = true;

        /// <summary>
        /// 未提交过GB链接时, 仅在第一次传输或第一次恢复时返回 true
        /// 已经提交过的话 直接返回 false
        /// </summary>
        public static bool CheckShowDialog(bool isTransfer = true)
        {
            // Once a submit has succeeded, no further prompts are shown.
            if (IsSubmit)
            {
                return false;
            }
            // Each call consumes its own first-time flag. For example, the first transfer check
            // returns true and every later transfer check returns false, while the restore flag is
            // left untouched.
            if (isTransfer)
            {
                if (IsFirstTrasnfer)
                {
                    IsFirstTrasnfer = false;
                    return true;
                }
            }
            else
            {
                if (IsFirstRestore)
                {
                    IsFirstRestore = false;
                    return true;
                }
            }
            return false;
        }


        public GBWhatsAppDownloadView()
        {
            InitializeComponent();
        }

        private async void BtnSubmit_Click(object sender, RoutedEventArgs e)
        {
            BrushConverter brush = new BrushConverter();
            Brush FF8B14 = (Brush)brush.ConvertFromString("#FF841B");
            Brush DAE1F0 = (Brush)brush.ConvertFromString("#DAE1F0");
            var url = tbGBWhatsappUrl.Text;
            // An empty box gets the highlight border and no upload is made. A non-empty box has
            // its border reset before the upload.
            if (string.IsNullOrEmpty(url))
            {
                tbGBWhatsappUrl.BorderBrush = FF8B14;
                return;
            }
            tbGBWhatsappUrl.BorderBrush = DAE1F0;

            BtnSubmit.IsEnabled = false;
            if (await HttpFileUploaderHelper.UploadFile(url))
            {
                // Set only on success, so after a failed upload the remaining first-time prompt
                // can still appear.
                IsSubmit = true;
                TSMessageBox.ShowMessageBox(string.Format(AppViewHelper.GetAppResourceStr("submitted")),
                    null, EnumMessageButton.OK, EnumMessageImage.Correct,
                    null, null, null, null, null, null,
                    AppViewHelper.GetAppResourceStr("ok_button"), "No", "Cancel", null);
                CloseParentWindow();
            }
            else
            {
                TSMessageBox.ShowOneButtonMessageBox(string.Format(AppViewHelper.GetAppResourceStr("feedback_send_failed")),
                    string.Format(AppViewHelper.GetAppResourceStr("ok_button")),"","","","","");
            }    
            // Re-enabled after both outcomes; after a success the dialog has already been asked to
            // close.
            BtnSubmit.IsEnabled = true;
        }

    }
}
