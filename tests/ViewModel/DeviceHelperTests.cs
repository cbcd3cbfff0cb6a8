/*
 * Checks DeviceHelper lookups against devices placed straight into the shared device service from
 * IoC: one iPhone and one Android phone. The assertions cover device names, the
 * unlocked-and-trusted test, iCloud switches, the brand and system strings, and what each lookup
 * answers for an id that is not or no longer connected. Both devices are removed in finally so
 * later tests do not find them in the shared service.
 */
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
        [Fact]
        public void AnswersForAConnectediPhoneAndAndroidPhone()
        {
            var devices = (DeviceService)IoC.Get<ApplicationContext>().GetDeviceService();
            // IsTrust true with no lock makes IsIOSUnlockAndTrusted true, and DeviceClass joined
            // to ProductVersion with an underscore gives "iPhone_17.2".
            var iphone = new DeviceContext { DeviceID = "ios-1", NameWithType = "iPhone 13", IsTrust = true, Property = new DeviceProperty { DeviceClass = "iPhone", ProductVersion = "17.2" } };
            // Only Find_My_iPhone is listed as on, so IsClosediCloud answers false for it and true
            // for Photo.
            iphone.ICloudOn.Add(iCloudType.Find_My_iPhone);
            devices.AddDevice(iphone);
            // The brand and AndroidVersion are expected to join as "google_14".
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
                // The Android context is expected not to be an IDeviceContext.
                Assert.False(DeviceHelper.GetDeviceContext("and-1") is IDeviceContext);
                Assert.False(DeviceHelper.IsIOSUnlockAndTrusted("and-1"));

                // Locking the otherwise trusted iPhone is enough to turn the answer to false.
                iphone.IsLocked = true;
                Assert.False(DeviceHelper.IsIOSUnlockAndTrusted("ios-1"));
                devices.RemoveDevice("and-1");
                // Once removed, the device's name is an empty string and its brand and system
                // string is "Unknown".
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
