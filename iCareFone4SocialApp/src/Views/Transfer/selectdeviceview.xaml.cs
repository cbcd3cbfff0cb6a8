/*
 * Lets the user choose a source and a target device from the connected devices in two combo boxes
 * (cb1 and cb2) and start a chat-data transfer between them. The base-class _devices list feeds
 * RefreshDevices. RefreshDevices rebuilds both boxes and, in GBWhatsApp mode, leaves iOS devices
 * out of the source list. SetSelectValue then keeps the earlier choices or picks two different
 * devices. Cb_SelectionChanged stops both boxes from holding the same device, and the isAutoSelect
 * flag makes it ignore changes made through AutoSelect. On start, the click handler maps app type,
 * radio choice and device kinds to a TransferType, InitViewModel builds the matching view model
 * and helper, and after registration and device-limit checks the model checks the two devices.
 */
using ICareFone.ViewModel.ViewDataModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TS.Common.Helper;
using TS.ControlLib.Controls;
using TS.Foundation;
using TS.Foundation.Data;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.AndroidDevice;
using ICareFone.ViewModel.ViewModels.Apps;
using ICareFone.ViewModel.ViewModels.Apps.GBWhatsApp;
using ICareFone.ViewModel.Helpers;
using iCareFone4SocialApp.Helpers;
using iCareFone4SocialApp.Views.Dialogs;
using ICareFone.ViewModel.Enums;
using iCareFone4SocialApp.Helpers.TransferHelper;
using TS.ControlLib.Helpers;
using CommonRegister.Helpers;

namespace iCareFone4SocialApp.Views.Transfer
{
    /// <summary>
    /// SelectDevicePage
    /// </summary>
    public partial class SelectDeviceView : SelectBaseView
    {
        /// <summary>
        /// Sentinel transfer type made by casting -1. The start handler sets CurrentTransferType to
        /// it before mapping, and any step that rejects the device pair or the mode sets it back,
        /// so one check after mapping can stop the flow.
        /// </summary>
        const TransferType InvalidTransferType = (TransferType)(-1);

        /// <summary>
        /// True only while AutoSelect assigns a SelectedValue. Cb_SelectionChanged then skips its
        /// duplicate handling, so programmatic changes neither trigger nor recurse into it.
        /// </summary>
        bool isAutoSelect = false;

        /// <summary>
        /// Lists currently bound to cb1 and cb2. When Cb_SelectionChanged must move the other box
        /// off a duplicate, it looks in that box's list.
        /// </summary>
        IList<IDeviceContextBase> sourceDevices;
        IList<IDeviceContextBase> targetDevices;

        public SelectDeviceView()
        {
            InitializeComponent();

            // Tag holds the placeholder picture for an empty box: an iPhone picture for cb1 and an
            // Android picture for cb2. Cb_SelectionChanged restores the same pictures when a box
            // is cleared.
            cb1.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/iphone Front02.png", UriKind.RelativeOrAbsolute));
            cb2.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/android Front02.png", UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Chooses the watermark resource keys by app type; types not named in the switch keep the
        /// USB keys. In GBWhatsApp mode the source watermark asks only for Android, matching
        /// RefreshDevices, which lists no iOS source. The target watermark mentions iOS only when
        /// rbGBToWA is checked, because only then does the target list include iOS devices.
        /// </summary>
        void SetUI()
        {
            string key1 = "use_usb_to_connect",
            key2 = "use_usb_to_connect";
            switch (SocialAppsHelper.CurrentAppType)
            {
                case RestoreAppType.WhatsApp:
                case RestoreAppType.WhatsAppBusiness:
                    key1 = "Please_connect_your_Android_or_iOS_device_to_your_";
                    key2 = "Please_connect_your_Android_or_iOS_device_to_your_";
                    break;
                case RestoreAppType.GBWhatsApp:
                    key1 = "Please_connect_your_Android_device_to_your_compute";
                    key2 = rbGBToWA.IsChecked == true ? "Please_connect_your_Android_or_iOS_device_to_your_" : "Please_connect_your_Android_device_to_your_compute";
                    break;
            }
            AttachedHelper.SetTextWatermark(cb1, AppViewHelper.GetAppResourceStr(key1));
            AttachedHelper.SetTextWatermark(cb2, AppViewHelper.GetAppResourceStr(key2));
        }

        /// <summary>
        /// GBWhatsApp mode builds its own message; other app types use the base behaviour. If
        /// _deviceID equals DeviceID2 of the check result, every "GB" substring is removed from the
        /// localized text before it is formatted with currentCheckDeviceName.
        /// </summary>
        public override void NoInstall(RunInfo arg2)
        {
            if (SocialAppsHelper.IsGBWhatsApp)
            {
                // Only a TransferViewData result leads to a message; any other object shows
                // nothing.
                if (arg2.Obj is ViewDataModels.TransferViewData checkResult)
                {
                    var isSource = _deviceID == checkResult.DeviceID2;
                    var text = AppViewHelper.GetAppResourceStr("no_whatsApp_detected");
                    if (isSource)
                    {
                        text = AppViewHelper.GetAppResourceStr("no_whatsApp_detected").Replace("GB", "");
                    }
                    AppViewHelper.ShowOneButtonMessageBox(String.Format(text, currentCheckDeviceName));
                }
            }
            else
            {
                base.NoInstall(arg2);
            }
        }

        /// <summary>
        /// Chooses which option panel is visible: the direct/merge panel for WhatsApp and
        /// WhatsAppBusiness, the GB panel for GBWhatsApp, and only the title for any other app
        /// type.
        /// </summary>
        protected override void OnViewLoad()
        {
            base.OnViewLoad();

            switch (SocialAppsHelper.CurrentAppType)
            {
                case RestoreAppType.WhatsApp:
                case RestoreAppType.WhatsAppBusiness:
                    transferTitle.Visibility = Visibility.Collapsed;
                    gdGBWhatsapp.Visibility = Visibility.Collapsed;
                    gdWhatsApp.Visibility = Visibility.Visible;
                    // Checking the direct-transfer radio on every load resets the mode.
                    // WhatsAppOrWhatsAppBusinessLogic and the start handler read these radios to
                    // choose between direct and merge.
                    rbWAToWA_Transfer.IsChecked = true;
                    break;
                case RestoreAppType.GBWhatsApp:
                    transferTitle.Visibility = Visibility.Collapsed;
                    gdGBWhatsapp.Visibility = Visibility.Visible;
                    gdWhatsApp.Visibility = Visibility.Collapsed;
                    break;
                default:
                    transferTitle.Visibility = Visibility.Visible;
                    gdGBWhatsapp.Visibility = Visibility.Collapsed;
                    gdWhatsApp.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the box labels, the title and, through SetUI, the watermarks. RbGB_Checked
        /// calls this after RefreshDevices so the watermarks follow the GB radio choice.
        /// </summary>
        protected override void OnViewUpdateUI()
        {
            AttachedHelper.SetText(cb1, AppViewHelper.GetAppResourceStr("source_device") + AppViewHelper.GetSpaceString());
            AttachedHelper.SetText(cb2, AppViewHelper.GetAppResourceStr("target_device") + AppViewHelper.GetSpaceString());
            transferTitle.BBCode = AppViewHelper.GetAppResourceStr("transfer_between_two_devices");
            SetUI();
            AppViewHelper.ShowGBWhatsAppDialog(true);
        }

        /// <summary>
        /// Does nothing while _devices is null. The current selections are read first because
        /// resetting ItemsSource drops them. SetSelectValue then restores them if those devices are
        /// still listed.
        /// </summary>
        protected override void RefreshDevices()
        {
            if (_devices != null)
            {
                var value1 = cb1.SelectedValue;
                var value2 = cb2.SelectedValue;
                //获取数据成功
                cb1.ItemsSource = sourceDevices = null;
                cb2.ItemsSource = targetDevices = null;

                if (SocialAppsHelper.IsGBWhatsApp)
                {
                    if (rbGBToWA.IsChecked == true)
                    {
                        // GB-to-WA mode: the source list holds only non-iOS devices and the target
                        // list holds every device. Example: A (Android) and B (iOS) give cb1 = [A]
                        // and cb2 = [A, B].
                        cb1.ItemsSource = sourceDevices = _devices.Where(p => !p.IsIOSDevice).ToList();
                        cb2.ItemsSource = targetDevices = _devices;
                        cb1.IsEnabled = sourceDevices.Count > 0;
                        cb2.IsEnabled = targetDevices.Count > 0;
                        SetSelectValue(value1, value2, sourceDevices, targetDevices);

                        if (_devices.Count == 0)
                        {
                            btnChange.IsEnabled = false;
                        }
                        else
                        {
                            // Swapping is disabled while the target is an iOS device, since cb1's
                            // list has no iOS entries to receive it. When IsIOSDevice returns null
                            // (nothing selected or device unknown), the button stays enabled.
                            btnChange.IsEnabled = !(IsIOSDevice(cb2.SelectedValue) == true);
                        }
                    }
                    else
                    {
                        // GB-to-GB mode: both boxes share the same non-iOS list, so both are
                        // enabled or both disabled together.
                        cb1.ItemsSource = sourceDevices = _devices.Where(p => !p.IsIOSDevice).ToList();
                        cb2.ItemsSource = targetDevices = sourceDevices;
                        cb2.IsEnabled = cb1.IsEnabled = sourceDevices.Count > 0;
                        SetSelectValue(value1, value2, sourceDevices, targetDevices);
                        btnChange.IsEnabled = sourceDevices.Count > 0;
                    }
                }
                else
                {
                    // Other app types: both boxes list every connected device, iOS included.
                    cb1.ItemsSource = sourceDevices = _devices;
                    cb2.ItemsSource = targetDevices = _devices;
                    cb2.IsEnabled = cb1.IsEnabled = _devices.Count > 0;
                    SetSelectValue(value1, value2, sourceDevices, targetDevices);
                    btnChange.IsEnabled = _devices.Count > 0;
                }
            }
        }

        /// <summary>
        /// Keeps each earlier selection only if its ID is still in that box's list. Otherwise it
        /// picks the first device in the list that differs from the other box's value. cb1 is
        /// resolved first against cb2's kept value, then cb2 against cb1's final value. Example:
        /// cb1 = A, cb2 = C, new list [A, B]: cb1 keeps A, C is gone, so cb2 gets B. With only [A]
        /// and no kept values, cb1 gets A and cb2 gets null.
        /// </summary>
        void SetSelectValue(object selectValue1, object selectValue2, IList<IDeviceContextBase> devices1, IList<IDeviceContextBase> devices2)
        {
            selectValue1 = FindDeviceID(selectValue1, devices1);
            selectValue2 = FindDeviceID(selectValue2, devices2);

            if (selectValue1 == null)
            {
                selectValue1 = FindDifferentDeviceID(selectValue2, devices1);
            }
            if (selectValue2 == null)
            {
                selectValue2 = FindDifferentDeviceID(selectValue1, devices2);
            }
            AutoSelect(cb1, selectValue1);
            AutoSelect(cb2, selectValue2);
        }

        /// <summary>
        /// Three-state result: null when nothing is selected, there is no device list, or no device
        /// has that ID; otherwise the device's IsIOSDevice. Callers test == true, so an unknown
        /// result counts as not iOS.
        /// </summary>
        bool? IsIOSDevice(object selectValue)
        {
            if (selectValue == null)
            {
                return null;
            }
            if (_devices == null)
            {
                return null;
            }
            var device = _devices.FirstOrDefault(x => x.DeviceID == selectValue.ToString());
            if (device == null)
            {
                return null;
            }
            return device.IsIOSDevice;
        }

        /// <summary>
        /// Returns the ID of the first device whose ID differs from the given value's string form.
        /// A null value is compared as an empty string, so the first device with a non-empty ID is
        /// returned. Returns null for an empty list or when every device has that ID.
        /// </summary>
        object FindDifferentDeviceID(object selectValue2, IList<IDeviceContextBase> devices)
        {
            var value = selectValue2 == null ? "" : selectValue2.ToString();
            for (int i = 0; i < devices.Count; i++)
            {
                var item = devices[i];
                if (item.DeviceID != value)
                {
                    return item.DeviceID;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the value unchanged when some device in the list has that ID (compared as
        /// strings). Returns null when the value is null, the list is null, or no device matches.
        /// </summary>
        object FindDeviceID(object selectValue, IList<IDeviceContextBase> devices)
        {
            if (selectValue == null)
            {
                return null;
            }
            if (selectValue != null)
            {
                if (devices?.FirstOrDefault(x => x.DeviceID == selectValue.ToString()) == null)
                {
                    return null;
                }
            }
            return selectValue;
        }

        /// <summary>
        /// Sets the flag around the assignment so Cb_SelectionChanged treats the change as
        /// programmatic. Clearing to null first means that setting the ID the box already held
        /// still raises selection changes, which refreshes the Tag picture.
        /// </summary>
        void AutoSelect(TSComboBox comb, object deviceID)
        {
            isAutoSelect = true;
            comb.SelectedValue = null;
            comb.SelectedValue = deviceID;
            isAutoSelect = false;
        }

        /// <summary>
        /// Swaps the two selections. The old cb1 value is saved before cb1 is overwritten. Both
        /// assignments go through AutoSelect, so the moment when both boxes hold the same ID does
        /// not trigger the duplicate handling in Cb_SelectionChanged.
        /// </summary>
        private void TSButton_Click(object sender, RoutedEventArgs e)
        {
            var oldValue = cb1.SelectedValue;
            //交换选定设备
            AutoSelect(cb1, cb2.SelectedValue);
            AutoSelect(cb2, oldValue);
            // After the swap the button stays enabled while either box still has a value.
            btnChange.IsEnabled = cb1.SelectedValue != null || cb2.SelectedValue != null;
        }

        /// <summary>
        /// First sets the box picture from the kind of the selected item: IDeviceContext gets the
        /// iPhone picture, IAndroidContext the Android picture, and an empty box its placeholder.
        /// Then, for user changes only, if both boxes now hold the same value, the other box is
        /// moved to a different device.
        /// </summary>
        void Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is TSComboBox comb)
            {
                // AddedItems is empty when the box is cleared, so selectItem is null and the
                // placeholder branch runs.
                var selectItem = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
                //镜像设备不能同时被选中
                if (selectItem is IDeviceContext)
                {
                    comb.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/iphone.png", UriKind.RelativeOrAbsolute));
                }
                else if (selectItem is IAndroidContext)
                {
                    comb.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/android.png", UriKind.RelativeOrAbsolute));
                }
                else if (comb == cb1)
                {
                    cb1.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/iphone Front02.png", UriKind.RelativeOrAbsolute));
                }
                else if (comb == cb2)
                {
                    cb2.Tag = new BitmapImage(new Uri("pack://application:,,,/iCareFone.View.Common;component/Assets/images/android Front02.png", UriKind.RelativeOrAbsolute));
                }
                if (!isAutoSelect)
                {
                    var otherItem = comb == cb1 ? cb2 : cb1;
                    object remainDeviceID = null;
                    // The list bound to the other box, which limits where that box can be moved.
                    var remainDevices = comb == cb1 ? targetDevices : sourceDevices;
                    // Only acts when the new choice matches the value already in the other box.
                    if (comb.SelectedValue == otherItem.SelectedValue)
                    {
                        if (e.RemovedItems.Count > 0 && e.RemovedItems[0] is IDeviceContextBase removeDevice)
                        {
                            if (remainDevices != null)
                            {
                                if (remainDevices?.FirstOrDefault(x => x.DeviceID == removeDevice.ToString()) == null)//剩余设备列表是否包含历史选中值
                                {
                                    remainDeviceID = FindDifferentDeviceID(cb1.SelectedValue, remainDevices);
                                }
                            }
                            // The other box takes the device this box just left, or the fallback
                            // ID if one was found. Example: cb1 = A, cb2 = B; the user picks B in
                            // cb1, so cb2 is set to A, which amounts to a swap.
                            AutoSelect(otherItem, remainDeviceID == null ? removeDevice.DeviceID : remainDeviceID);
                        }
                        else
                        {
                            // With no earlier item in this box, the other box is cleared instead
                            // of keeping a duplicate.
                            AutoSelect(otherItem, null);
                        }
                    }
                }
                if (SocialAppsHelper.IsGBWhatsApp)
                {
                    // In GB mode the swap button is re-checked after every change, using the same
                    // iOS-target rule as RefreshDevices.
                    btnChange.IsEnabled = !(IsIOSDevice(cb2.SelectedValue) == true);
                }
            }
        }

        /// <summary>
        /// Opens the CtlGuidConnect dialog from the link button.
        /// </summary>
        private void TSButton_link_Click(object sender, RoutedEventArgs e)
        {
            WinDialog.ShowDialog(new CtlGuidConnect(false), 736, "");
        }

        /// <summary>
        /// Maps the direct/merge radio and whether each device is an IDeviceContext to a transfer
        /// type. IDeviceContext is the kind shown with the iPhone picture and named iOS in the
        /// types. isWhatsapp picks the plain or Business variant of each pair. If neither radio is
        /// checked, the caller's InvalidTransferType stays.
        /// </summary>
        void WhatsAppOrWhatsAppBusinessLogic(IDeviceContextBase device1, IDeviceContextBase device2, bool isWhatsapp)
        {
            if (rbWAToWA_MegerTransfer.IsChecked == true
                                && device1 is IDeviceContext && device2 is IDeviceContext)
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferiOSToiOSMerge : TransferType.WhatsBussinessTransferiOSToiOSMerge;
            }
            else if (rbWAToWA_MegerTransfer.IsChecked == true
                                && device1 is IDeviceContext && !(device2 is IDeviceContext))
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferiOSToAndMerge : TransferType.WhatsBussinessTransferiOSToAndMerge;
            }
            else if (rbWAToWA_MegerTransfer.IsChecked == true
                                && !(device1 is IDeviceContext) && device2 is IDeviceContext)
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferAndToiOSMerge : TransferType.WhatsBussinessTransferAndToiOSMerge;
            }
            else if (rbWAToWA_MegerTransfer.IsChecked == true
                && !(device1 is IDeviceContext) && !(device2 is IDeviceContext))
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferAndToAndMerge : TransferType.WhatsBussinessTransferAndToAndMerge;
            }
            else if (rbWAToWA_Transfer.IsChecked == true
                                && device1 is IDeviceContext && device2 is IDeviceContext)
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferiOSToiOS : TransferType.WhatsBussinessTransferiOSToiOS;
            }
            else if (rbWAToWA_Transfer.IsChecked == true
                    && device1 is IDeviceContext && !(device2 is IDeviceContext))
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferiOSToAnd : TransferType.WhatsBussinessTransferiOSToAnd;
            }
            else if (rbWAToWA_Transfer.IsChecked == true
                    && !(device1 is IDeviceContext) && device2 is IDeviceContext)
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferAndToiOS : TransferType.WhatsBussinessTransferAndToiOS;
            }
            else if (rbWAToWA_Transfer.IsChecked == true
                && !(device1 is IDeviceContext) && !(device2 is IDeviceContext))
            {
                SocialAppsHelper.CurrentTransferType = isWhatsapp ? TransferType.WhatsAppTransferAndToAnd : TransferType.WhatsBussinessTransferAndToAnd;
            }
            // Cross-platform merges need confirmation in CtlWAMergeTransferTypeTips. Same-platform
            // merges are refused with a message. Either way, a rejection resets the type to the
            // sentinel so the start handler stops.
            switch (SocialAppsHelper.CurrentTransferType)
            {
                case TransferType.WhatsAppTransferAndToiOSMerge:
                case TransferType.WhatsAppTransferiOSToAndMerge:
                case TransferType.WhatsBussinessTransferAndToiOSMerge:
                case TransferType.WhatsBussinessTransferiOSToAndMerge:
                    var dialog = new CtlWAMergeTransferTypeTips(true);
                    WinDialog.ShowDialog(dialog, 620, "");
                    // Any DialogResult other than true, including null when the dialog closes
                    // without an answer, counts as a refusal.
                    if (true != dialog.DialogResult)
                    {
                        SocialAppsHelper.CurrentTransferType = InvalidTransferType;
                    }
                    break;
                case TransferType.WhatsAppTransferiOSToiOSMerge:
                case TransferType.WhatsAppTransferAndToAndMerge:
                case TransferType.WhatsBussinessTransferiOSToiOSMerge:
                case TransferType.WhatsBussinessTransferAndToAndMerge:
                    AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("only_cross_terminal_data_merging_and_transfer_between_android_and_ios_are_supported"));
                    SocialAppsHelper.CurrentTransferType = InvalidTransferType;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An IDeviceContext source is refused with a message and the type stays at the sentinel.
        /// Otherwise: an iOS target with GB-to-WA checked gives AndToiOS; a non-iOS target with
        /// GB-to-WA gives AndToAndWhatsApp; GB-to-GB mode gives AndToAnd.
        /// </summary>
        void GBWhatsAppLogic(IDeviceContextBase device1, IDeviceContextBase device2)
        {
            if (device1 is IDeviceContext)
            {
                AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("only_cross_terminal_data_merging_and_transfer_between_android_and_ios_are_supported"));
            }
            else
            {
                if (device2 is IDeviceContext && rbGBToWA.IsChecked == true)
                {
                    SocialAppsHelper.CurrentTransferType = TransferType.GBWhatsAppTransferAndToiOS;
                }
                else if (rbGBToWA.IsChecked == true)
                {
                    SocialAppsHelper.CurrentTransferType = TransferType.GBWhatsAppTransferAndToAndWhatsApp;
                }
                else
                {
                    SocialAppsHelper.CurrentTransferType = TransferType.GBWhatsAppTransferAndToAnd;
                }
            }
        }

        /// <summary>
        /// Creates the matching _viewModel and _viewHelper pair for CurrentTransferType. A type
        /// with no case leaves both fields as they were; the start handler has already nulled
        /// _viewModel. For GB AndToiOS the pair depends on whether the process is 64-bit.
        /// </summary>
        void InitViewModel()
        {
            switch (SocialAppsHelper.CurrentTransferType)
            {
                case TransferType.WhatsAppTransferAndToiOS:
                case TransferType.WhatsBussinessTransferAndToiOS:
                    _viewModel = new TransferAndToIosViewMode<ViewDataModels.TransferViewData>();
                    _viewHelper = new AndToIosViewHelper();
                    break;
                case TransferType.WhatsAppTransferAndToAnd:
                case TransferType.WhatsBussinessTransferAndToAnd:
                    _viewModel = new TransferAndToAndViewMode<ViewDataModels.TransferViewData>();
                    _viewHelper = new AndToAndViewHelper();
                    break;
                case TransferType.WhatsAppTransferiOSToiOS:
                case TransferType.WhatsBussinessTransferiOSToiOS:
                    _viewModel = new TransferIosToIosViewModel<ViewDataModels.TransferViewData>();
                    _viewHelper = new IosToIosViewHelper();
                    break;
                case TransferType.WhatsAppTransferiOSToAnd:
                case TransferType.WhatsBussinessTransferiOSToAnd:
                    _viewModel = new TransferIosToAndViewMode<ViewDataModels.TransferViewData>();
                    _viewHelper = new IosToAndViewHelper();
                    break;
                case TransferType.WhatsAppTransferAndToiOSMerge:
                    _viewModel = new WhatsApp_MergeTransferAndToiOSViewModel<ViewDataModels.TransferViewData>();
                    _viewHelper = new WhatsApp_MergeAndToIosViewHelper();
                    break;
                case TransferType.WhatsAppTransferiOSToAndMerge:
                    _viewModel = new WhatsApp_MergeTransferiOSToAndViewModel<ViewDataModels.TransferViewData>();
                    _viewHelper = new WhatsApp_MergeIosToAndViewHelper();
                    break;
                case TransferType.WhatsBussinessTransferAndToiOSMerge:
                    _viewModel = new WhatsAppBusiness_MergeTransferAndToiOSViewModel<ViewDataModels.TransferViewData>();
                    _viewHelper = new WhatsAppBusiness_MergeAndToIosViewHelper();
                    break;
                case TransferType.WhatsBussinessTransferiOSToAndMerge:
                    _viewModel = new WhatsAppBusiness_MergeTransferiOSToAndViewModel<ViewDataModels.TransferViewData>();
                    _viewHelper = new WhatsAppBusiness_MergeIosToAndViewHelper();
                    break;
                case TransferType.GBWhatsAppTransferAndToiOS:
                    {
                        if (Environment.Is64BitProcess)
                        {
                            _viewModel = new EndToEndGBWAAndToWAiOSViewMode<ViewDataModels.TransferViewData>();
                            _viewHelper = new EndToEndAndToIosViewHelper();
                        }
                        else
                        {
                            _viewModel = new GBWhatsappAndToWhatsAppIosViewMode<ViewDataModels.TransferViewData>();
                            _viewHelper = new AndToIosViewHelper();
                        }
                    }
                    break;
                case TransferType.GBWhatsAppTransferAndToAndWhatsApp:
                    {
                        _viewModel = new GBWhatsAppAndToWhasAppAndViewMode<ViewDataModels.TransferViewData>();
                        _viewHelper = new AndToAndViewHelper();
                    }
                    break;
                case TransferType.GBWhatsAppTransferAndToAnd:
                    {
                        _viewModel = new GBToGBTransferAndToAndViewMode<ViewDataModels.TransferViewData>();
                        _viewHelper = new AndToAndViewHelper();
                    }
                    break;

            }
        }

        /// <summary>
        /// Forwards to whichever view helper InitViewModel created for the current transfer type.
        /// </summary>
        protected override void OnOperateMiddleChanged(object ss)
        {
            _viewHelper.OperateMiddleChanged(ss);
        }

        /// <summary>
        /// Ignores clicks while the current model is running. Inside the guarded click it reports
        /// analytics and requires two selections. It then maps the transfer type, builds the model,
        /// passes the registration and device-limit checks, binds DataContext and starts the device
        /// check. Each failed step returns early.
        /// </summary>
        private void TSButton_StartTransfer_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                if (_viewModel.ViewData.IsRunning)
                {
                    return;
                }
            }
            try
            {
                AppViewHelper.TSButtonClicked(btnStartTransfer, () =>
                {
                    if (rbWAToWA_MegerTransfer.IsChecked == true)
                    {
                        if (SocialAppsHelper.CurrentAppType == RestoreAppType.WhatsApp || SocialAppsHelper.CurrentAppType == RestoreAppType.WhatsAppBusiness)
                        {
                            GAHelper.ReportGA(GAHelper.BP1040084);
                        }
                    }
                    else
                    {
                        GAHelper.ReportGA(GAHelper.BP104001);
                    }

                    // Both boxes need a device before any transfer type can be chosen.
                    if (cb1.SelectedValue == null || cb2.SelectedValue == null)
                    {
                        AppViewHelper.ShowOneButtonMessageBox(AppViewHelper.GetAppResourceStr("connect_two_devices_at_least"));
                        return;
                    }

                    // Dropped before mapping so only a model built for this click is used below.
                    _viewModel = null;
                    IDeviceContextBase device1 = cb1.SelectedItem as IDeviceContextBase;
                    IDeviceContextBase device2 = cb2.SelectedItem as IDeviceContextBase;

                    var eAppName = SocialAppsHelper.GetAppCoreFuncName();
                    if (eAppName != EnumCoreFuncNameType.None)
                    {
                        // Click analytics for the chosen pair: each device's brand and system, the
                        // merge or direct mode, and the direction.
                        var diclab = new Dictionary<string, string>()
                            {
                               { "Label1", DeviceBaseViewHelper.GetDeviceBrandAndSystem(device1?.DeviceID) },
                               { "Label2", DeviceBaseViewHelper.GetDeviceBrandAndSystem(device2?.DeviceID) },
                               { "Label3",( rbWAToWA_MegerTransfer.IsChecked == true) ? "Merge" : "Direct" }, //直接传输或合并传输
                               { "Label4", DeviceBaseViewHelper.GetTransferDirection(device1, device2) },//传输方向

                            };
                        GAHelper.CoreFuncReportAsyn(EnumCategoryType.Link, eAppName, EnumActionType.Click, diclab);
                    }

                    // Reset to the sentinel so only a mapping made during this click counts. App
                    // types without a case in the switch below stay invalid and stop at the next
                    // check.
                    SocialAppsHelper.CurrentTransferType = InvalidTransferType;

                    switch (SocialAppsHelper.CurrentAppType)
                    {
                        case RestoreAppType.WhatsApp:
                            WhatsAppOrWhatsAppBusinessLogic(device1, device2, true);
                            break;
                        case RestoreAppType.WhatsAppBusiness:
                            WhatsAppOrWhatsAppBusinessLogic(device1, device2, false);
                            break;
                        case RestoreAppType.GBWhatsApp:
                            GBWhatsAppLogic(device1, device2);
                            break;
                        default:
                            break;
                    }

                    if (SocialAppsHelper.CurrentTransferType == InvalidTransferType)
                    {
                        return;
                    }


                    InitViewModel();

                    GAHelper.ReportFuncTypeGA(GAHelper.BP104003, GAHelper.ReplaceActionAppName(_viewModel.ViewData.TransferType));

                    // Tags the pay-screen reports and the saved buy source with the merge or
                    // direct flow.
                    string buySource = (rbWAToWA_MegerTransfer.IsChecked == true) ? "Pre_Merge" : "Pre_Transfer";
                    // If CheckRegister returns false, the transfer stops. The first callback
                    // reports a PayShow event. The second saves buySource, reports PaySuccess and
                    // then a report chosen by transfer type.
                    if (!AppViewHelper.CheckRegister(
                            () =>
                            {
                                GAHelper.ReportGA(GAHelper.BP104002);
                                var appName = SocialAppsHelper.GetAppCoreFuncName();
                                if (appName != EnumCoreFuncNameType.None)
                                {
                                    var diclab = new Dictionary<string, string>()
                                        {
                                            { "Label1", "Premium"},
                                            { "Label2", buySource }
                                        };
                                    GAHelper.CoreFuncReportAsyn(EnumCategoryType.PayScreen, appName, EnumActionType.PayShow, diclab);
                                }
                            },
                    () =>
                    {

                        var appName = SocialAppsHelper.GetAppCoreFuncName();
                        if (appName != EnumCoreFuncNameType.None)
                        {
                            var diclab = new Dictionary<string, string>()
                                    {
                                        { "Label1", "Premium"},
                                        { "Label2", buySource }
                                    };
                            LicenseAttributionCache.SaveLastBuySource(buySource);
                            GAHelper.CoreFuncReportAsyn(EnumCategoryType.PayScreen, appName, EnumActionType.PaySuccess, diclab);
                        }

                        switch (SocialAppsHelper.CurrentTransferType)
                        {

                            case TransferType.WhatsAppTransferiOSToAndMerge:
                            case TransferType.WhatsAppTransferAndToiOSMerge:
                            case TransferType.WhatsBussinessTransferAndToiOSMerge:
                            case TransferType.WhatsBussinessTransferiOSToAndMerge:
                                GAHelper.ReportGA(_viewModel.ViewData.TransferType, GAHelper.BP104124);
                                break;
                            default:
                                GAHelper.ReportGA(GAHelper.BP108003);
                                break;
                        }
                    }))
                    {
                        return;
                    }

                    // Checked with both device IDs; when the limit is exceeded, a dialog is shown
                    // instead of transferring.
                    if (NewRegisterBuyHelper.IsExceedDeviceLimit(device1.DeviceID, device2.DeviceID))
                    {
                        NewRegisterBuyHelper.ShowDeviceLimitDialog();
                        return;
                    }

                    if (_viewModel != null)
                    {
                        // The view binds to the new model's view data. Its IsRunning is what the
                        // guard at the top of this handler checks.
                        this.DataContext = _viewModel.ViewData;
                        LogHelper.WriteLog("Start Transfer Info:"
                            + "DeviceID1=" + device1.DeviceID
                            + ",DeviceID2=" + device2.DeviceID
                            + ",DeviceName1=" + device1.NameWithType
                            + ",DeviceName2=" + device2.NameWithType
                            + ",Type=" + _viewModel.ViewData.TransferType);
                        // Devices are passed in box order, cb1's device first and cb2's second, to
                        // the model's device-state check.
                        CheckDeviceRunViewModel(() =>
                        {
                            //开始传输
                            _viewModel.CheckDeviceState(device1, device2);
                        }, true);
                    }
                    else
                    {
                        LogHelper.WriteErrorLog("Select device error!");
                    }
                }, 300);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Events raised before the view has loaded are skipped. Afterwards the lists are rebuilt
        /// first, because the source and target filtering depends on rbGBToWA, and the watermarks
        /// are updated to match.
        /// </summary>
        private void RbGB_Checked(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                RefreshDevices();
                OnViewUpdateUI();
            }
        }
    }
}
