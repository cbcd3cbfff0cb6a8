using ICareFone.ViewModel.Helpers;
using TS.Common.Helper;
using TS.Foundation.Data.Device;
using TS.Foundation.Data.iCloud;
using TS.Service;
using Xunit;

namespace Tests.ViewModel
{
    public class DeviceHelperTests
    {
        private class Phone : IDeviceContext
        {
            public string DeviceID { get; set; }
            public bool IsIOSDevice { get; set; }
            public string NameWithType { get; set; }
            public bool IsLocked { get; set; }
            public bool IsTrust { get; set; }
            public DeviceProperty Property { get; set; }
            public TS.Service.Device.DeviceMode Mode { get; set; }
            public DeviceProperty FirmwareInfo { get { return Property; } }
            public bool FindMyOn { get; set; }
            public bool IsiCloudOn(iCloudType type) { return type == iCloudType.Find_My_iPhone && FindMyOn; }
        }

        [Fact]
        public void AnswersForAConnectediPhoneAndAndroidPhone()
        {
            var devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
            var iphone = new Phone { DeviceID = "ios-1", IsIOSDevice = true, NameWithType = "iPhone 13", IsTrust = true, FindMyOn = true, Property = new DeviceProperty { DeviceClass = "iPhone", ProductVersion = "17.2" } };
            devices.AddDevice(iphone);
            devices.AddDevice(new AndroidContext { DeviceID = "and-1", NameWithType = "Pixel 8", SerialNumber = "SER123", Brand = "google", AndroidVersion = "14" });
            try
            {
                Assert.Equal("iPhone 13", DeviceHelper.GetDeviceName("ios-1"));
                Assert.True(DeviceHelper.IsIOSUnlockAndTrusted("ios-1"));
                Assert.False(DeviceHelper.IsClosediCloud("ios-1", iCloudType.Find_My_iPhone));
                Assert.True(DeviceHelper.IsClosediCloud("ios-1", iCloudType.Photo));
                Assert.Equal("iPhone_17.2", DeviceHelper.GetIOSDeviceBrandAndSystem("ios-1"));
                Assert.Null(DeviceHelper.GetAndroidContext("ios-1"));

                Assert.Equal("Pixel 8", DeviceHelper.GetDeviceName("and-1"));
                Assert.Equal("SER123", DeviceHelper.GetAndroidSerialNum("and-1"));
                Assert.Equal("google_14", DeviceHelper.GetAndroidDeviceBrandAndSystem("and-1"));
                Assert.False(DeviceHelper.GetDeviceContext("and-1") is IDeviceContext);
                Assert.False(DeviceHelper.IsIOSUnlockAndTrusted("and-1"));

                iphone.IsLocked = true;
                Assert.False(DeviceHelper.IsIOSUnlockAndTrusted("ios-1"));
                devices.RemoveDevice("and-1");
                Assert.Equal(string.Empty, DeviceHelper.GetDeviceName("and-1"));
                Assert.Equal("Unknown", DeviceHelper.GetAndroidDeviceBrandAndSystem("and-1"));
            }
            finally
            {
                devices.RemoveDevice("ios-1");
                devices.RemoveDevice("and-1");
            }
        }
    }
}
