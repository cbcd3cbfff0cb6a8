/*
 * Prompts the user to turn off the iCloud account lock on an iOS device and shows the coloured
 * device name in the message. The confirm button closes the hosting window only when DeviceHelper
 * reports the iCloud account feature as closed for this device; otherwise the click does nothing
 * and the prompt stays. ReSetItems runs once the control has loaded.
 */
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.ViewDataModels;
using System.Collections.Generic;
using System.Windows;
using TS.Foundation.Data.iCloud;

namespace iCareFone4SocialApp.Views.Dialogs
{
    public partial class CtlTurnOffFindMyIPhone : IOSViewBase
    {
        public CtlTurnOffFindMyIPhone(string deviceid) : base(deviceid)
        {
            InitializeComponent();
            // Item setup waits for the Loaded event instead of running in the constructor.
            Loaded += CtlTurnOffFindMyIPhone_Loaded;
        }

        protected override void OnViewUpdateUI()
        {
            base.OnViewUpdateUI();
            string screenName = AppViewHelper.GetColorText(DeviceHelper.GetDeviceName(CurrentDeviceID), "#06CFC8");
            findMyIphone.BBCode = string.Format(AppViewHelper.GetAppResourceStr("turn_off_find_my_iPhone"), screenName);
        }

        private void CtlTurnOffFindMyIPhone_Loaded(object sender, RoutedEventArgs e)
        {
            ReSetItems();
        }

        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            // The early return keeps the dialog open, so the user can switch the setting off on
            // the device and press the button again.
            if (!DeviceHelper.IsClosediCloud(CurrentDeviceID, iCloudType.Account))
            {
                return;
            }
            CloseParentWindow();
        }


        #region private mothed

        private void ReSetItems()
        {
            List<ImageItemModel> listitemModel = new List<ImageItemModel>();
            ImageItemModel itemModel1 = new ImageItemModel()
            {
                Description = "PleaseUnolock your device",
            };
            listitemModel.Add(itemModel1);
        }

        #endregion

    }
}
