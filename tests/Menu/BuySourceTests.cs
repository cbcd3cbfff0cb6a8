using System;
using CommonRegister.Helpers;
using CommonRegister.Models;
using iCareFone4SocialApp.Helpers;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The buy source (which buy button was clicked) is kept in the user's registry until the
    /// registration succeeds, which reports and clears it. Without a registry (not Windows) every
    /// read answers "Null".
    /// </summary>
    public class BuySourceTests
    {
        [Fact]
        public void LastBuySource_IsKeptUntilCleared_AndBlankReadsAsNull()
        {
            if (OperatingSystem.IsWindows())
            {
                ResourceDictionaryHelper.InitProductInfo(new ProductInfo { Brand = "TestBrand", Product = "BuySourceTest" });
            }
            string kept = OperatingSystem.IsWindows() ? "Dir_Navbar_Buy" : "Null";

            LicenseAttributionCache.SaveLastBuySource("Dir_Navbar_Buy");
            Assert.Equal(kept, LicenseAttributionCache.GetLastBuySource());

            LicenseAttributionCache.SaveLastBuySource(" ");
            Assert.Equal("Null", LicenseAttributionCache.GetLastBuySource());

            LicenseAttributionCache.SaveLastBuySource("Dis_Year");
            LicenseAttributionCache.ClearLastBuySource();
            Assert.Equal("Null", LicenseAttributionCache.GetLastBuySource());
        }
    }
}
