/*
 * Shows the generic debug-mode instructions as seven localized screenshots and routes the user
 * onward. TSButton looks up the connected device's manufacturer. A listed brand opens
 * CtlDebugDeviceTypes directly, and any other brand opens the CtlDebugBrand picker.
 */
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlDebugGeneral.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugGeneral : AndroidViewBase
    {
        public CtlDebugGeneral(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            ReSetItems();
        }
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // Same coloured device-name text as the other debug dialogs.
            var color = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            enableDebugMode.BBCode = string.Format(AppViewHelper.GetAppResourceStr("enable_debug_mode"), color);
        }
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            var context = DeviceHelper.GetAndroidContext(_currentDeviceid);
            // With no Android context for the device, the click does nothing.
            if (context != null)
            {
                var manufacture = context.AndroidDeviceProperty.DeviceManufacture;

                // Lowercased only for the check, because the list is lowercase. The original text
                // goes to CtlDebugDeviceTypes, which matches brands ignoring case.
                if (CtlDebugBrand.BrandNameContains(manufacture.ToString().ToLower()))
                {
                    WinDialog.ShowDialog(new CtlDebugDeviceTypes(_currentDeviceid, manufacture.ToString()), 810, "", true, ResizeMode.NoResize);
                }
                else
                {
                    WinDialog.ShowDialog(new CtlDebugBrand(_currentDeviceid), 810, "", true, ResizeMode.NoResize);
                }
            }
        }

        private void TSButton_still_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("AndroidConnect");
        }

       
        private void ReSetItems()
        {
            var currentLanguage = AppViewHelper.LanguageService.GetCurrentLanguageFlag;
            List<ImageItemModel> items = new List<ImageItemModel>();
            // The bound of 8 gives images 1 through 7 from the General folder of the current
            // language flag.
            for (int i = 1; i < 8; i++)
            {
                var img = new ImageItemModel();
                img.ImageData = new BitmapImage(new Uri($@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/General/{currentLanguage}/{i}.png", UriKind.RelativeOrAbsolute));
                items.Add(img);
            }
            if (ic != null)
            {
                ic.ItemsSource = items;
            }
        }

    }
}
