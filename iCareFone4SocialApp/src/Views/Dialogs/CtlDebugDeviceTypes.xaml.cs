/*
 * Shows step-by-step screenshots for enabling debug mode on one brand, with a row of radio buttons
 * for that brand's device types. The constructor stores the brand before ReSetItems builds the
 * radio buttons from the matching MTPImagesInfo entry. Checking the first button raises
 * Rad_Checked, which loads that device type's numbered images into ic. The other buttons return to
 * CtlDebugGeneral or open the AndroidConnect link.
 */
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using ICareFone.ViewModel.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlDebugDeviceTypes.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugDeviceTypes : AndroidViewBase
    {
        public CtlDebugDeviceTypes(string deviceid, string deviceManufacture)
            : base(deviceid)
        {
            InitializeComponent();
            // Must be set before ReSetItems, which matches on Brand and builds image paths from
            // it.
            Brand = deviceManufacture;
            ReSetItems();
            // The logo path uses the brand text as passed. It is lowercase when it comes from
            // CtlDebugBrand, but it is the manufacturer's own ToString() text when it comes from
            // CtlDebugGeneral.
            var logoUrl = $"pack://application:,,,/iCareFone.View.Common;component/Assets/images/PhoneLogo/{deviceManufacture}.png";
            ImgIcon.Source = new BitmapImage(new Uri(logoUrl, UriKind.RelativeOrAbsolute));
        }

        string Brand = "";
        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            // Wraps the device name in colour #06CFC8 and puts it into the localized
            // enable_debug_mode text, which is shown as BBCode.
            var color = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            enableDebugMode.BBCode = string.Format(AppViewHelper.GetAppResourceStr("enable_debug_mode"), color);
        }
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            WinDialog.ShowDialog(new CtlDebugGeneral(_currentDeviceid), 810, "", true, ResizeMode.NoResize);
        }

        private void TSButton_still_Click(object sender, RoutedEventArgs e)
        {
            CBSHelper.JumpUserDefineLink("AndroidConnect");
        }

        private void ReSetItems()
        {
            try
            {
                spbuttons.Children.Clear();
                // Takes the first entry whose Manufacture equals Brand, ignoring case. With no
                // match, the panel stays empty and no images load.
                var info = MTPImagesInfo.MTPImageInfos.FirstOrDefault(x => x.Manufacture.Equals(Brand, StringComparison.CurrentCultureIgnoreCase));
                if (info != null)
                {
                    var count = info.DeviceTypeInfos.Count;
                    for (int i = 0; i < count; i++)
                    {
                        var item = info.DeviceTypeInfos[i];
                        RadioButton radio = new RadioButton();
                        radio.Style = (Style)FindResource("App.Button.Table");
                        // An empty DeviceType is labelled with the brand name instead.
                        radio.Content = item.DeviceType == "" ? Brand : item.DeviceType;
                        radio.Tag = item;
                        // Subscribed before the first button is checked just below, so that check
                        // loads the first type's images.
                        radio.Checked += Rad_Checked;
                        spbuttons.Children.Add(radio);
                    }
                    ((RadioButton)spbuttons.Children[0]).IsChecked = true;
                }

            }
            catch (Exception ex)
            {
                // An entry with no device types makes Children[0] throw, and so does a missing
                // App.Button.Table style. Either case lands here and is only logged, leaving any
                // buttons already added.
                TS.Common.Helper.LogHelper.WriteErrorLog("ReSetItems exception:{0},type={1}", ex.Message, this.GetType());
            }
        }

        private void Rad_Checked(object sender, RoutedEventArgs e)
        {
            var radio = sender as RadioButton;
            if (radio != null)
            {
                var info = radio.Tag as DeviceTypeImagesInfo;
                if (info != null)
                {
                    List<ImageItemModel> items = new List<ImageItemModel>();
                    // Images are numbered from 1 to ImageCount, and an ImageCount of zero gives an
                    // empty list.
                    for (int i = 1; i <= info.ImageCount; i++)
                    {
                        var img = new ImageItemModel();
                        var DeviceType = info.DeviceType;
                        if (!string.IsNullOrWhiteSpace(DeviceType))
                        {
                            // A non-blank type adds a subfolder: brand samsung with type X gives
                            // images/samsung/X/1.png, and with an empty type gives
                            // images/samsung/1.png.
                            DeviceType = $"/{DeviceType}";
                        }
                        var url = $@"pack://application:,,,/iCareFone.View.Common;component/Assets/images/{Brand}{DeviceType}/{i}.png";
                        img.ImageData = new BitmapImage(new Uri(url, UriKind.RelativeOrAbsolute));

                        items.Add(img);
                    }
                     
                    if (ic != null)
                    {
                        ic.ItemsSource = items;
                    }
                }
            }
           
        }
    }
}
