/*
 * Shows Android debug-mode setup pictures for one manufacturer as a row of tabs with a picture
 * list. The constructor builds the tabs from the subfolders of Assets/images/<manufacturer> under
 * the startup path. Checking a tab loads its pictures into `ic`. If the folder has no subfolders,
 * one tab named after the brand is added and the brand folder's own pictures are loaded straight
 * away. The number of files found on disk decides how many pictures named 1.png, 2.png and so on
 * are requested from the application resources. Two buttons open the general debug dialog for the
 * same device or follow a link.
 */
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TS.Common.Helper;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlDebugOthers.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugOthers : AndroidViewBase
    {
        /// <summary>
        /// Set by ReSetItems before any tab is checked, because Rad_Checked builds its picture URIs
        /// from it.
        /// </summary>
        private string Brand = "";
        public CtlDebugOthers(string deviceid, string deviceManufacture)
            : base(deviceid)
        {
            InitializeComponent();
            ReSetItems(deviceManufacture);
            // The logo resource is chosen by the manufacturer string as passed in, so "Huawei"
            // resolves to PhoneLogo/Huawei.png.
            string imgPath = $@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/PhoneLogo/{deviceManufacture}.png";
            this.ImgIcon.Source = new BitmapImage(new Uri(imgPath, UriKind.RelativeOrAbsolute));
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // The device name is coloured and then placed into the localized "enable_debug_mode"
            // text.
            string deviceName = iCareFone4SocialApp.Helpers.AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            this.enableDebugMode.BBCode = string.Format(iCareFone4SocialApp.Helpers.AppViewHelper.GetAppResourceStr("enable_debug_mode"), deviceName);
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Opens the general debug dialog for the same device at width 810, with resizing off.
            WinDialog.ShowDialog(new CtlDebugGeneral(this._currentDeviceid), 810, "", true, ResizeMode.NoResize);
        }

        private void TSButton_still_Click(object sender, RoutedEventArgs e)
        {
            iCareFone4SocialApp.Helpers.CBSHelper.JumpUserDefineLink("AndroidConnect");
        }

        private void ReSetItems(string deviceManufacture)
        {
            try
            {
                // Clearing first means a repeated call replaces the tabs instead of adding more.
                this.spbuttons.Children.Clear();
                Brand = deviceManufacture;

                // GetDirectories throws if this folder does not exist; the catch below only logs
                // it, so the tab row stays empty.
                DirectoryInfo root = new DirectoryInfo(Path.Combine(DirectoryHelper.StartupPath, "Assets", "images", Brand));
                //创建一个directoryInfo 的对象以确定操作的文件夹路径
                DirectoryInfo[] directoryInfos = root.GetDirectories();  //捕获路径下的文件夹
                // In this branch each subfolder becomes a tab whose Tag holds the folder's full
                // path for Rad_Checked. Checking the first tab after the loop raises Checked, so
                // its pictures show at once.
                if (directoryInfos.Length > 0)
                {
                    for (int i = 0; i < directoryInfos.Length; i++)
                    {
                        RadioButton rb = new RadioButton();
                        rb.Style = (Style)this.FindResource("App.Button.Table");
                        rb.Content = directoryInfos[i].Name;
                        rb.Tag = directoryInfos[i].FullName;
                        rb.Checked += new RoutedEventHandler(this.Rad_Checked);
                        this.spbuttons.Children.Add(rb);
                    }
                    ((this.spbuttons.Children[0]) as RadioButton).IsChecked = true;
                }
                else
                {
                    //文件夹中的文件
                    int filesLength = root.GetFiles().Length;
                    // The fallback tab has no Tag and no Checked handler, so its pictures are
                    // loaded here rather than in Rad_Checked.
                    RadioButton rb = new RadioButton();
                    rb.Style = (Style)this.FindResource("App.Button.Table");
                    rb.Content = Brand;
                    this.spbuttons.Children.Add(rb);
                    ((this.spbuttons.Children[0]) as RadioButton).IsChecked = true;

                    List<iCareFone4SocialApp.ViewDataModels.ImageItemModel> ls = new List<iCareFone4SocialApp.ViewDataModels.ImageItemModel>();
                    // Indexes run from 1 to the file count: 3 files on disk request 1.png, 2.png
                    // and 3.png from the brand folder.
                    for (int i = 1; i < filesLength + 1; i++)
                    {
                        iCareFone4SocialApp.ViewDataModels.ImageItemModel img = new iCareFone4SocialApp.ViewDataModels.ImageItemModel();
                        img.ImageData = new BitmapImage(new Uri($@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/{Brand}/{i}.png", UriKind.RelativeOrAbsolute));
                        ls.Add(img);
                    }

                    if (this.ic != null)
                    {
                        this.ic.ItemsSource = ls;
                    }
                }
            }
            catch (Exception exp)
            {
                // Errors are logged with this control's type and not rethrown, so the dialog still
                // opens.
                LogHelper.WriteErrorLog("ReSetItems exception:{0},type={1}", exp.Message, this.GetType());
            }
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                // Tag is the subfolder's full disk path, set in ReSetItems; it is used only to
                // count the files.
                DirectoryInfo dyInfo = new DirectoryInfo(rb.Tag.ToString());
                int filesLength = dyInfo.GetFiles().Length;
                List<iCareFone4SocialApp.ViewDataModels.ImageItemModel> ls = new List<iCareFone4SocialApp.ViewDataModels.ImageItemModel>();
                for (int i = 1; i < filesLength + 1; i++)
                {
                    iCareFone4SocialApp.ViewDataModels.ImageItemModel img = new iCareFone4SocialApp.ViewDataModels.ImageItemModel();
                    // The resource path is Brand plus the tab's caption, which is the subfolder
                    // name.
                    img.ImageData = new BitmapImage(new Uri($@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/{Brand}/{rb.Content}/{i}.png", UriKind.RelativeOrAbsolute));
                    ls.Add(img);
                }

                if (this.ic != null)
                {
                    this.ic.ItemsSource = ls;
                }
            }
        }
    }
}
