/*
 * Drives a login-prompt screen in a transfer flow. OnViewUpdateUI fills the note texts from app
 * resources and, in the LINE transfer app, picks the second note by the view model's transfer
 * type. SetTipsMode then chooses whether to show a backup-space warning built from the iOS backup
 * folder size or to hide the login panel, and whether to load step images with optional numbered
 * captions. Both buttons wrap their work in TSButtonClicked and CheckDeviceRunViewModel. The
 * constructor's callback runs from the backed-up button, and from the login button only when
 * SetTipsMode is true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// 介绍登录的界面
    /// </summary>
    public partial class LINEPromptLogin : AndroidViewBase
    {
        /// <summary>
        /// Caller-supplied continuation, invoked with ?. so that a null callback does nothing.
        /// </summary>
        private Action _act;
        private AppBaseViewModel<TransferViewData> _viewModel;
        /// <summary>
        /// Captions for the step images, matched by index; while empty, the caption list is
        /// collapsed and images get no description.
        /// </summary>
        public List<string> ImgDescriptions { get; private set; } = new List<string>();

        /// <summary>
        /// For setTipsMode, null shows both the space note and the step images, true shows only the
        /// space note, and false hides the login panel and shows only the images.
        /// </summary>
        public LINEPromptLogin(AppBaseViewModel<TransferViewData> viewModel, Action act, bool? setTipsMode = null)
        {
            InitializeComponent();
            _viewModel = viewModel;
            SetTipsMode = setTipsMode;
            _act = act;
        }

        public bool? SetTipsMode { get; private set; }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // Strips the text of the have_not_been_restored_successfully_ resource out of the
            // first note's resource string.
            tbrNote_one.Text = string.Format(AppViewHelper.GetAppResourceStr("1_This_step_is_only_to_complete_the_restoration_of").Replace(AppViewHelper.GetAppResourceStr("have_not_been_restored_successfully_"), ""));
            if (CONST.IsLINETransferApp)
            {
                // iOS-to-Android transfer shows the success text without touching the second note;
                // the named Android-target types each get their own Google Drive note; any other
                // type gets the generic note and hides the success text.
                switch (_viewModel.ViewData.TransferType)
                {
                    case "WATransfer_iOStoA":
                        tbTextSuccessfully.Visibility = Visibility.Visible;
                        break;
                    case "Restore_WAAtoA":
                        tbNote_two.BBCode = AppViewHelper.GetAppResourceStr("2_The_Google_Drive_account_must_be_the_same_as_the_first");
                        break;
                    case "WATransfer_AtoA":
                    case "Restore_WAiOStoA":
                        tbNote_two.BBCode = AppViewHelper.GetAppResourceStr("2_The_Google_Drive_account_must_be_the_same_as_the_second");
                        break;
                    default:
                        tbNote_two.BBCode = AppViewHelper.GetAppResourceStr("2_The_Google_drive_account_must_be_the_same_as_the");
                        tbTextSuccessfully.Visibility = Visibility.Collapsed;
                        break;
                }
            }
            // 备份空间提示
            if (SetTipsMode != false)
            {
                // Stays empty when no iOS backup folder is set, so the note then gets an empty
                // highlighted value.
                string dirSize = "";
                if (!string.IsNullOrWhiteSpace(_viewModel.ViewData.IOSBackupfolder))
                {
                    dirSize = DiskHelper.GetFolderSize(_viewModel.ViewData.IOSBackupfolder).ToStorage();
                }

                // Colours the size before it fills the note's format placeholder.
                dirSize = AppViewHelper.GetColorText(dirSize, " #06CFC8");
                string note1 = string.Format(AppViewHelper.GetAppResourceStr("note_ensure_enough_space"), dirSize);
                //Note
                string note = AppViewHelper.GetColorText(string.Format(AppViewHelper.GetAppResourceStr("note")), "#F77062");
                //ensure enough...
                spaceValue.BBCode = note + AppViewHelper.GetSpaceString() + note1;
            }
            else //登录提示
            {
                // In login-prompt mode (false), the space note is not built and the login panel is
                // collapsed instead.
                gdLogin.Visibility = Visibility.Collapsed;
            }
            if (SetTipsMode != true)
            {
                // Runs for null and false, so tips-only mode (true) shows no step images.
                SetImgItem();
            }
        }

        protected override void OnViewLoad()
        {
            base.OnViewLoad();
        }

        /// <summary>
        /// 设置图片
        /// </summary>
        protected void SetImgItem()
        {
            // Any exception while building or binding the images is swallowed, leaving both lists
            // as they were.
            try
            {
                // Loads four images, 1.png to 4.png, from the LINEAndroidToAndroid folder of the
                // shared view assembly's resources.
                int len = 4;
                string directoryName = "LINEAndroidToAndroid";
                List<ImageItemModel> imgList = new List<ImageItemModel>();

                // Visibility is fixed before the loop and later decides whether the caption list
                // is bound at all.
                ImgButtomDescription.Visibility = ImgDescriptions.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

                for (int i = 0; i < len; i++)
                {
                    ImageItemModel imgM = new ImageItemModel();
                    imgM.ImageData = new BitmapImage(new Uri(string.Format("pack://application:,,,/iCareFone.View.Common;component/Assets/images/LinePromptLogin/{0}/{1}.png", directoryName, i + 1), UriKind.RelativeOrAbsolute));

                    if (ImgDescriptions.Count > 0)
                    {
                        // With two descriptions "a" and "b", items 1 and 2 get "1.a" and "2.b",
                        // and items 3 and 4 get an empty string.
                        imgM.Description = ImgDescriptions.Count - 1 >= i ? string.Format("{0}.{1}", i + 1, ImgDescriptions[i]) : "";
                    }

                    imgList.Add(imgM);
                }

                if (img != null) img.ItemsSource = imgList;

                if (ImgButtomDescription.Visibility != Visibility.Collapsed)
                {
                    // The same item list backs both the image control and the caption list.
                    ImgButtomDescription.ItemsSource = imgList;
                }

            }
            catch (Exception)
            {
            }
        }

        private void BtnLogin_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnLogin, () =>
            {
                CheckDeviceRunViewModel(() =>
                {
                    // In tips mode, the flow continues through the callback; otherwise the button
                    // only collapses a visible login panel and stays on this view.
                    if (SetTipsMode == true)
                    {
                        _act?.Invoke();
                    }
                    else
                    {
                        if (gdLogin.Visibility == Visibility.Visible)
                        {
                            gdLogin.Visibility = Visibility.Collapsed;
                        }
                    }
                });
            });
        }

        private void BtnBackedup_Click(object sender, RoutedEventArgs e)
        {
            AppViewHelper.TSButtonClicked(btnBackedup, () =>
            {
                CheckDeviceRunViewModel(() =>
                {
                    // Continues the flow whatever SetTipsMode is.
                    _act?.Invoke();
                });
            });
        }
    }
}
