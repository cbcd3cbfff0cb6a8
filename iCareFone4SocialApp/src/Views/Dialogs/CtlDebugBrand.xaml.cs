/*
 * Lets the user pick a phone brand for debug-mode guidance. The constructor walks the buttons in
 * the wp panel and gives each one whose name maps to a listed brand a logo image in its Tag. Every
 * brand button's click handler funnels into OthersBrand, which opens CtlDebugDeviceTypes for that
 * lowercase brand. TSButton leads back to CtlDebugGeneral, and CtlDebugGeneral calls
 * BrandNameContains to decide whether to skip this picker.
 */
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
    /// CtlDebugBrand.xaml 的交互逻辑
    /// </summary>
    public partial class CtlDebugBrand : AndroidViewBase
    {
        /// <summary>
        /// Brand names, all lowercase. Button names and manufacturer strings are lowercased before
        /// lookup so they can match, and each entry is also used as the file name of its PhoneLogo
        /// image.
        /// </summary>
        static List<String> BrandNames = new List<string>() { "google", "samsung", "huawei", "htc", "lg", "motorola", "oppo", "sony", "vivo", "xiaomi", "oneplus", "meizu", "lenovo", "asus" };
        /// <summary>
        /// Exact, case-sensitive match against the lowercase list, so callers must lowercase first;
        /// CtlDebugGeneral does.
        /// </summary>
        public static bool BrandNameContains(string manufactureName)
        {
            return BrandNames.Contains(manufactureName);
        }

        public CtlDebugBrand(string deviceid)
            : base(deviceid)
        {
            InitializeComponent();
            foreach (var b in wp.Children)
            {
                var tsb = b as Button;

                if (tsb != null)
                {
                    // The brand is the button name minus its first two characters, lowercased, so
                    // a two-character prefix followed by "Sony" gives "sony". Every Button child
                    // therefore needs a Name of at least two characters, or Substring throws.
                    var brandName = tsb.Name.Substring(2).ToLower();
                    if (BrandNames.Contains(brandName))
                    {
                        tsb.Tag = new BitmapImage(new Uri($"pack://application:,,,/iCareFone.View.Common;component/Assets/images/PhoneLogo/{brandName}.png", UriKind.RelativeOrAbsolute));
                    }
                }
            }
        }
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns to the general instructions in a new dialog, with the same dialog arguments
            // as the other steps.
            WinDialog.ShowDialog(new CtlDebugGeneral(_currentDeviceid), 810, "", true, ResizeMode.NoResize);
        }

        /// <summary>
        /// Every per-brand handler only forwards to OthersBrand, so the sender button's name
        /// decides the brand, not which handler ran.
        /// </summary>
        private void BtnLG_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
           
        }

        private void BtnGoogle_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnSamsung_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }


        /// <summary>
        /// 其他品牌
        /// </summary>
        public void OthersBrand(Object sender)
        {
            // Derives the brand exactly as the constructor does. A sender that is not a Button, or
            // whose name maps to no listed brand, opens nothing.
            var tsb = sender as Button;

            if (tsb != null)
            {
                var available =BrandNames.Contains(tsb.Name.Substring(2).ToLower());
                if (available)
                {
                    var brandName = tsb.Name.Substring(2).ToLower();
                    if (BrandNames.Contains(brandName))
                    {
                        // The lowercase brand passed here is used by CtlDebugDeviceTypes both for
                        // its case-insensitive image-data lookup and for its logo path.
                        WinDialog.ShowDialog(new CtlDebugDeviceTypes(_currentDeviceid, brandName), 810, "", true, ResizeMode.NoResize);
                    }
                }
            }
        }

        private void BtnHTC_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnHuawei_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnMoto_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnOppo_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnSony_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnVivo_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnMI_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }


        private void BtnOneplus_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnMeizu_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnLenovo_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

        private void BtnAsus_Click(object sender, RoutedEventArgs e)
        {
            OthersBrand(sender);
        }

    }
}
