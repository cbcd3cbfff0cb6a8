/*
 * Connection guide with iOS and Android tabs. On load it picks the starting tab from the
 * constructor flag and from whether Android is supported. When Android is not supported, the
 * Android tab is hidden and iOS is forced. Each tab's Checked handler shows its own panel and
 * hides the other.
 */
using ICareFone.ViewModel.Helpers;
using System.Windows;
using System.Windows.Controls;
using TS.ControlLib.Controls;

namespace iCareFone4SocialApp.Views.Dialogs
{
    /// <summary>
    /// CtlGuidConnect.xaml 的交互逻辑
    /// </summary>
    public partial class CtlGuidConnect : ViewsBase
    {
        /// <summary>
        /// Nullable: only true starts on the iOS tab; false or null starts on Android when Android
        /// is supported.
        /// </summary>
        private bool? _isCheckIOS = false;
        public CtlGuidConnect(bool? isIosFirst = false)
        {
            InitializeComponent();
            this.Loaded += CtlGuidConnect_Loaded;
            _isCheckIOS = isIosFirst;
        }
        private void CtlGuidConnect_Loaded(object sender, RoutedEventArgs e)
        {
            //顯示哪個tab
            if (SocialAppsHelper.IsSupportAndroid)
            {
                if (true == _isCheckIOS)
                {
                    this.rbIOS.IsChecked = true;
                }
                else
                {
                    this.rbAndroid.IsChecked = true;
                }
            }
            else //支持IOS，不支持android
            {
                // Without Android support the iOS tab is always chosen and the Android tab is
                // hidden, whatever the flag says.
                this.rbIOS.IsChecked = true;
                this.rbAndroid.Visibility = Visibility.Collapsed;
            }
        }

        private void RadioIOSButton_Checked(object sender, RoutedEventArgs e)
        {
            // The tab handlers switch the visible panel, so exactly one of spIOS and spAndorid is
            // shown.
            this.spIOS.Visibility = Visibility.Visible;
            this.spAndorid.Visibility = Visibility.Collapsed;
            ReSetItems();
        }

        private void RadioAndroidButton_Checked(object sender, RoutedEventArgs e)
        {
            this.spAndorid.Visibility = Visibility.Visible;
            this.spIOS.Visibility = Visibility.Collapsed;
            ReSetItems();
        }

        private void ReSetItems()
        {
        }

        private void TSButton_HelpClick(object sender, RoutedEventArgs e)
        {
        }

        private void IosRepairTool_Click(object sender, RoutedEventArgs e)
        {
            // Opens the user-defined "Reiboot" link.
            iCareFone4SocialApp.Helpers.CBSHelper.JumpUserDefineLink("Reiboot");
        }
    }
}
