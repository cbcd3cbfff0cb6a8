/*
 * Code-behind for the success screen shown after a WhatsApp-family transfer or restore. The
 * constructor stores the TransferViewData and sets visibility that depends only on the transfer
 * type string and the app flags in SocialAppsHelper. OnViewUpdateUI then builds the title and info
 * text as BBCode from resource strings, and for end-to-end cases fills the key boxes through
 * SetEndToEndKey and loads step images through ReSetItems. The transfer type string drives the
 * branches in OnViewUpdateUI and ReSetItems, so a new type value must be added to each switch that
 * should handle it. Click handlers open FAQ, video-guide and share links, report analytics, and
 * run the key-input dialog.
 */
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// TransferSuccessView.xaml 的交互逻辑
    /// </summary>
    public partial class TransferSuccessView : ViewsBase
    {
        /// <summary>
        /// Set once in the constructor, which reads TransferType from the argument straight away,
        /// so construction needs a non-null view data; SetEndToEndKey, ReSetItems and the click
        /// handlers read this field without a null check.
        /// </summary>
        iCareFone4SocialApp.ViewDataModels.TransferViewData _viewData = null;
        /// <summary>
        /// Four guide images are created with the view, one for each pairing of app flag and
        /// function type; the constructor places one of them in tb_VideoGuide.Tag: the wa images
        /// for IsWhatsApp and the wab images for IsWhatsAppBusiness.
        /// </summary>
        BitmapImage waRestoreBitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/TransferSuccessful/VideoGuide/restore_video_guide.png", UriKind.RelativeOrAbsolute));
        BitmapImage waTransferBitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/TransferSuccessful/VideoGuide/transfer_video_guide.png", UriKind.RelativeOrAbsolute));
        BitmapImage wabRestoreBitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/TransferSuccessful/VideoGuide/wab_restore_video_guide.png", UriKind.RelativeOrAbsolute));
        BitmapImage wabTransferBitmapImage = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/TransferSuccessful/VideoGuide/wab_transfer_video_guide.png", UriKind.RelativeOrAbsolute));
        public TransferSuccessView(iCareFone4SocialApp.ViewDataModels.TransferViewData viewData)
        {
            // InitializeComponent must run first, because it creates the named controls that the
            // lines below change.
            InitializeComponent();

            this._viewData = viewData;

            // A type name ending in "toA" turns on both FAQ links, the toAndroid and rightControl
            // panels and a wider info margin, and hides toIosImg; OnViewUpdateUI may later
            // collapse some of these again for specific types.
            if (viewData.TransferType.EndsWith("toA"))
            {
                txtFAQ2.Visibility = Visibility.Visible;
                tsInfo.Margin = new Thickness(50, 0, 50, 24);
                toAndroid.Visibility = Visibility.Visible;
                rightControl.Visibility = Visibility.Visible;
                toIosImg.Visibility = Visibility.Collapsed;
                txtFAQ.Visibility = Visibility.Visible;
            }
            // Runs after the "toA" block, so for GB WhatsApp both FAQ links stay hidden even when
            // the type ends in "toA". The other two branches only choose the guide image: Restore
            // picks the restore image, and any other function type picks the transfer image.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
            {
                txtFAQ2.Visibility = Visibility.Collapsed;
                txtFAQ.Visibility = Visibility.Collapsed;
            }
            else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                tb_VideoGuide.Tag = ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Restore ? waRestoreBitmapImage : waTransferBitmapImage;
            }
            else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                tb_VideoGuide.Tag = ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Restore ? wabRestoreBitmapImage : wabTransferBitmapImage;
            }
        }


        /// <summary>
        /// Switches the main window to the navigation view first, then calls ChangeContent on the
        /// current navigation.
        /// </summary>
        public override void OnClickMainWindowGoBackButton(ExecutedRoutedEventArgs obj)
        {
            MainWindow.CurrentMain.ChangeToNavigationView();
            MainWindow.CurrentNavigation.ChangeContent();
        }

        public String GetHomeAddress;

        /// <summary>
        /// Rebuilds the title and info text from _viewData each time it runs, and does nothing
        /// while _viewData is null. The text is built in three stages: the first switch picks the
        /// resource key, the second appends instructions and adjusts panels per transfer type, and
        /// the final block assigns tsTitle and tsInfo according to CurrentFunType.
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            GetHomeAddress = TSCommon.CommonHelperRef.Instance().GetHomeAddressForAboutShow();
            if (this._viewData != null)
            {
                // Device names and the phone line are wrapped in colour markup before use, so they
                // stand out inside the BBCode text.
                String deviceName1 = iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(_viewData.DeviceName1, "#06CFC8");
                String deviceName2 = iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(_viewData.DeviceName2, "#06CFC8");
                // The resource placeholder receives the country code and the number joined by
                // GetSpaceString. For example, code "+44" and number "7700900000" fill it with
                // "+44", the space string and "7700900000".
                String phoneNumber = iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("follow_steps_below_restore_data_color"), _viewData.PhoneCountryCode + iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString() + _viewData.PhoneNumber), "#FF841B");
                // Both merge types swap in the merge resource, and every other type keeps the
                // default key; either resource is formatted with device name 1 and device name 2
                // as its two placeholders.
                String key = "Transfer_successfully_description";
                String message = "";
                switch (_viewData.TransferType)
                {
                    case "WAMergeTransfer_AtoiOS":
                    case "WAMergeTransfer_iOStoA":
                        key = "Successfully_transferred_and_merged_WhatsApp_data_";
                        break;
                }

                message = String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr(key), deviceName1, deviceName2);
                switch (_viewData.TransferType)
                {
                    case "WATransfer_iOStoA":
                    case "WATransfer_AtoA":
                    case "WATransfer_GBToGBAtoA":
                    case "WAMergeTransfer_iOStoA":
                        // These four types all end with ReSetItems, but each appends a different
                        // tail. AtoA appends the last-two-digits line, a clickable underlined link
                        // (emptied for GB WhatsApp) and the no-backup note; TsInfo_MouseDown
                        // recognises that link by its resource text.
                        if (_viewData.TransferType == "WATransfer_AtoA")
                        {
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data"), deviceName2));

                            string applink = String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_brackets"), iCareFone4SocialApp.Helpers.AppViewHelper.GetUnderlineText(iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_link"), "#06CFC8")));
                            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
                            {
                                applink = "";
                            }
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_color"), _viewData.LastTwoDigits), "#FF841B"), applink, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_nobackup"));
                        }
                        else if (_viewData.TransferType == "WATransfer_GBToGBAtoA")
                        {
                            // GB-to-GB uses the same last-two-digits wording and note as AtoA, but
                            // with no link.
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data"), deviceName2));
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_color"), _viewData.LastTwoDigits), "#FF841B"), iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_nobackup"));
                        }
                        else if (_viewData.TransferType == "WATransfer_iOStoA" || _viewData.TransferType == "WAMergeTransfer_iOStoA")
                        {
                            // The iOS-to-Android types also need the end-to-end key.
                            // toEndToEndAndroid replaces the plain Android panels, the key boxes
                            // are filled, and the video-guide title shows only for WhatsApp or
                            // WhatsApp Business.
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("follow_steps_below_restore_data"), deviceName2));
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), (phoneNumber));
                            //Android key flow
                            toAndroid.Visibility = Visibility.Collapsed;
                            rightControl.Visibility = Visibility.Collapsed;
                            toEndToEndAndroid.Visibility = Visibility.Visible;
                            title_VideoGuide.Visibility = ((ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp || ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness) ? Visibility.Visible : Visibility.Collapsed);
                            this.SetEndToEndKey();
                        }
                        else
                        {
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), String.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("follow_steps_below_restore_data"), deviceName2));
                            message = String.Concat(message, iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(), (phoneNumber));
                        }
                        // Called after the branch, so the loaded step images match the transfer
                        // type and app flags.
                        ReSetItems();
                        break;
                    // Restore types show the same end-to-end key panel as the iOS-to-Android
                    // transfer branch and leave message unchanged; the restore block below writes
                    // its own text.
                    case "Restore_WAAtoA":
                    case "Restore_WAiOStoA":
                    case "Restore_GBtoGBAtoA":
                        //Decryption key
                        toAndroid.Visibility = Visibility.Collapsed;
                        rightControl.Visibility = Visibility.Collapsed;
                        toEndToEndAndroid.Visibility = Visibility.Visible;
                        title_VideoGuide.Visibility = ((ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp || ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness) ? Visibility.Visible : Visibility.Collapsed);
                        this.SetEndToEndKey();
                        ReSetItems();
                        break;
                    // Types ending in iOS switch to the iOS illustration. The Android panels and
                    // the first FAQ link are hidden, imgBack and imgBefore get fixed sizes, a
                    // margin and new images, and imgBack is put at z-index 0.
                    case "WAMergeTransfer_AtoiOS":
                    case "WATransfer_AtoiOS":
                    case "WATransfer_iOStoiOS":
                        toAndroid.Visibility = Visibility.Collapsed;
                        toEndToEndAndroid.Visibility = Visibility.Collapsed;
                        rightControl.Visibility = Visibility.Collapsed;
                        toIosImg.Visibility = Visibility.Visible;
                        txtFAQ.Visibility = Visibility.Collapsed;
                        imgBack.Height = 361;
                        imgBack.Source = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/a-底图.png", UriKind.RelativeOrAbsolute));
                        Panel.SetZIndex(imgBack, 0);
                        imgBefore.Width = 45;
                        imgBefore.Height = 48;
                        imgBefore.Source = new BitmapImage(new Uri(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/animation/Group 4.png", UriKind.RelativeOrAbsolute));
                        imgBefore.Margin = new Thickness(0, 95, 0, 0);
                        break;
                    default:
                        break;
                }
                // For Restore, tsInfo is built only from restore resources and the device and
                // phone texts, so the message built above is not shown; the panel changes made by
                // the switch still apply.
                if (ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Restore)
                {
                    string restore_content = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("whatsApp_data_has_been_restore"), deviceName2);
                    string content = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("follow_steps_below_restore_data"), deviceName2);
                    tsTitle.BBCode = iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("restore_successful");
                    tsInfo.BBCode = restore_content + iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString() + content + iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString() + phoneNumber + iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString() + string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("please_share"));
                }
                else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.CurrentFunType == ICareFone.ViewModel.Enums.FunctionTypes.Transfer)
                {
                    // Merge types show message as is, and other transfer types add the share
                    // prompt after a space string. If CurrentFunType is neither Restore nor
                    // Transfer, the title and info keep whatever they held before.
                    switch (_viewData.TransferType)
                    {
                        case "WAMergeTransfer_AtoiOS":
                        case "WAMergeTransfer_iOStoA":
                            tsTitle.BBCode = iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("Data_transfer_and_merging_successful_");
                            tsInfo.BBCode = message;
                            break;
                        default:
                            tsTitle.BBCode = iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("transfer_successful");
                            tsInfo.BBCode = message + iCareFone4SocialApp.Helpers.AppViewHelper.GetSpaceString(
                                ) + string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("please_share"));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the key boxes in order with consecutive four-character slices of
        /// AndroidWAEndToEnd64Key: box i gets characters 4i to 4i+3, so box 0 gets 0–3 and box 2
        /// gets 8–11. Substring throws if the key has fewer than four characters for each box
        /// found.
        /// </summary>
        void SetEndToEndKey()
        {
            List<TextBox> tbList = Helpers.ControlHelper.GetChildObjects<TextBox>(sp, false);
            for (int i = 0; i < tbList.Count; i++)
            {
                tbList[i].Text = _viewData.AndroidWAEndToEnd64Key.Substring(i * 4, 4);
            }
        }

        private void FacebookLink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the Facebook share page with the page address; the Twitter and LinkedIn
            // handlers below do the same for their sites.
            TS.Common.Helper.WebSiteHelper.OpenWebSite("http://www.facebook.com/sharer.php?u=https://www.chat-transfer-tool.example/whatsapp-transfer-backup-restore.html");
        }

        private void TwitterLink_Click(object sender, RoutedEventArgs e)
        {
            TS.Common.Helper.WebSiteHelper.OpenWebSite("http://twitter.com/share/?url=https://www.chat-transfer-tool.example/whatsapp-transfer-backup-restore.html&text=iOS%20WhatsApp%20Transfer,%20Backup%20&%20Restore&via=Peldabex");
        }

        /// <summary>
        /// Loads the numbered step images 1.png to N.png from one folder and gives the same list to
        /// ic and icEncrypt. N is 11 by default, with the WhatsApp folder, which is switched to the
        /// Business folder or, for GB WhatsApp with WATransfer_GBToGBAtoA, the GB folder. The
        /// listed end-to-end types raise N to 16 and pick a folder per app. For example, WhatsApp
        /// Business with Restore_WAiOStoA loads IOSToEncryptAndroidWhatsB/1.png through 16.png.
        /// </summary>
        void ReSetItems()
        {
            int iCounts = 11;
            string iTempFold = "IOSToAndroidWhatsA";
            List<ImageItemModel> _images = new List<ImageItemModel>();
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                iTempFold = "IOSToAndroidWhatsB";
            }
            // Checked after the Business test, so it takes precedence when both flags are set.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp && _viewData.TransferType == "WATransfer_GBToGBAtoA")
            {
                iTempFold = "AndroidToAndroidGBWhatsApp";
            }

            switch (_viewData.TransferType)
            {
                case "WATransfer_iOStoA":
                case "Restore_WAAtoA":
                case "Restore_WAiOStoA":
                case "Restore_GBtoGBAtoA":
                case "WAMergeTransfer_iOStoA":
                    if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
                    {
                        iCounts = 16;
                        iTempFold = "IOSToEncryptAndroidWhatsA";
                    }
                    else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
                    {
                        iCounts = 16;
                        iTempFold = "IOSToEncryptAndroidWhatsB";
                    }
                    else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsGBWhatsApp)
                    {
                        iCounts = 16;
                        // GB restore between Android devices has its own folder; the other GB
                        // types in this case reuse the WhatsApp folder.
                        iTempFold = (_viewData.TransferType == "Restore_GBtoGBAtoA") ? "AndToAndEndToEndGBWhatsA" : "IOSToEncryptAndroidWhatsA";
                    }
                    break;
            }

            for (int i = 0; i < iCounts; i++)
            {
                ImageItemModel temp = new ImageItemModel();
                temp.ImageData = new BitmapImage(new Uri(String.Format(@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/TransferSuccessful/{0}/{1}.png", iTempFold, i + 1), UriKind.RelativeOrAbsolute));
                _images.Add(temp);
            }

            // Items are assigned only when ic is non-null, and both controls then share one list
            // instance.
            if (ic != null)
            {
                ic.ItemsSource = _images;
                icEncrypt.ItemsSource = _images;
            }
        }

        private void LinkedinLink_Click(object sender, RoutedEventArgs e)
        {
            TS.Common.Helper.WebSiteHelper.OpenWebSite("http://www.linkedin.com/shareArticle?mini=true&url=https://www.chat-transfer-tool.example/whatsapp-transfer-backup-restore.html");
        }

        /// <summary>
        /// Clicks inside tsInfo arrive with the clicked Run as the source. Only a Run whose text
        /// equals the link resource opens the message box about the backup and restore tables. Any
        /// exception is swallowed, so a failure simply ignores the click.
        /// </summary>
        private void TsInfo_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.Source is Run run)
                {
                    if (run.Text == iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("using_last_two_digits_phone_number_restore_data_link"))
                    {
                        iCareFone4SocialApp.Helpers.AppViewHelper.ShowOneButtonMessageBox(string.Format(Helpers.AppViewHelper.GetAppResourceStr("supports_logging_into_different_accounts"), Helpers.AppViewHelper.GetColorText(Helpers.AppViewHelper.GetAppResourceStr("backup_table"), "#06CFC8"), Helpers.AppViewHelper.GetColorText(Helpers.AppViewHelper.GetAppResourceStr("restore_table"), "#06CFC8")));
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the no-data FAQ for WhatsApp or WhatsApp Business; with neither flag set, the
        /// click does nothing.
        /// </summary>
        private void TxtFAQ_Click(object sender, RoutedEventArgs e)
        {
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                Helpers.CBSHelper.JumpUserDefineLink("WhatsAppNoDataFAQ");
            }
            else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                Helpers.CBSHelper.JumpUserDefineLink("WhatsAppBusinessNoDataFAQ");
            }
        }

        private void TxtFAQ2_Click(object sender, RoutedEventArgs e)
        {
            // Opens the same link whatever the app flags are.
            Helpers.CBSHelper.JumpUserDefineLink("WhatsAppCrypt14");
        }

        private void btnOpenfolder_Click(object sender, RoutedEventArgs e)
        {
            // Only reports an analytics event through GAHelper, tagged with the transfer type.
            Helpers.GAHelper.ReportTransferGA(_viewData.TransferType, Helpers.GAHelper.BP104104, "");
        }

        void InputKeySucceed()
        {
            // Shows bd_pop on the UI thread and hides it after two seconds, using a one-shot
            // DispatcherTimer that stops itself on its first Tick.
            TS.ControlLib.Helpers.DispatcherHelper.OnUIThread(() =>
            {
                bd_pop.Visibility = Visibility.Visible;
                System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(2);
                timer.Tick += (s, args) =>
                {
                    bd_pop.Visibility = Visibility.Collapsed;
                    timer.Stop();
                };
                timer.Start();
            });
        }

        private void BtnInputKey_Click(object sender, RoutedEventArgs e)
        {
            // Reports the click for WhatsApp or WhatsApp Business, then runs the key dialog. The
            // button stays disabled meanwhile, and the result is read right after ShowDialog
            // returns, so this code depends on ShowDialog blocking until the dialog closes.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                Helpers.GAHelper.ReportGAAsyn(Helpers.GAHelper.BP104125.Category, Helpers.GAHelper.BP104125.Action, "");
            }
            else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                Helpers.GAHelper.ReportGAAsyn(Helpers.GAHelper.BP104130.Category, Helpers.GAHelper.BP104130.Action, "");
            }

            btnInputKey.IsEnabled = false;
            iCareFone4SocialApp.Views.Dialogs.CtlFillBootstrapView ctlFillBootstrapView = new Views.Dialogs.CtlFillBootstrapView(_viewData);
            // Closing the window records Cancel as the result, which falls into the default case
            // below and does nothing.
            Func<bool> closingAction = delegate ()
            {
                ctlFillBootstrapView.SetInputStrResullt(Views.Dialogs.InputStrError.Cancel);
                return true;
            };
            Views.Dialogs.WinDialog.ShowDialog(ctlFillBootstrapView, 750, "", true, ResizeMode.NoResize, closingAction);
            // Success shows the timed popup, a failed input opens the failure dialog, and
            // AndroidConnectedFail re-checks the connection mode for DeviceID2.
            switch (ctlFillBootstrapView.GetInputStrResult())
            {
                case Views.Dialogs.InputStrError.InputStrSucceed:
                    InputKeySucceed();
                    break;
                case Views.Dialogs.InputStrError.InputStrFail:
                    iCareFone4SocialApp.Views.Dialogs.WinDialog.ShowDialog(new iCareFone4SocialApp.Views.Dialogs.CtlAdbInputStrToDeviceFailView(), 560, "", true, ResizeMode.NoResize, null);
                    break;
                case Views.Dialogs.InputStrError.AndroidConnectedFail:
                    Helpers.AndroidDeviceViewHelper.CheckConnectMode(_viewData.DeviceID2, false);
                    break;
                default:
                    break;
            }

            btnInputKey.IsEnabled = true;
        }

        private void Tb_VideoGuide_Click(object sender, RoutedEventArgs e)
        {
            // Chooses the video-guide link by app; for any other app flag, nothing is opened.
            if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsApp)
            {
                Helpers.CBSHelper.JumpUserDefineLink("WAAndroidVideoGuide");
            }
            else if (ICareFone.ViewModel.Helpers.SocialAppsHelper.IsWhatsAppBusiness)
            {
                Helpers.CBSHelper.JumpUserDefineLink("WABAndroidVideoGuide");
            }
        }
    }
}
