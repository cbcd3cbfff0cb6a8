using System.Threading.Tasks;
using BillingServer;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewModels;
using iCareFone4SocialApp.Helpers;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The exit offer's prices come from the price server (the stand-in on this machine, which
    /// answers unpaid plans). The server address is a process-wide setting, so these run one at a time.
    /// </summary>
    [Collection("Menu")]
    public class ExitDiscountTests
    {
        private static readonly ExitDiscountConfig Config = new ExitDiscountConfig { ActivityId = 7, MonthGoodsId = 11, YearGoodsId = 12, LifetimeGoodsId = 13 };

        /// <summary>
        /// As on closing: the goods ids come from ExitDiscountConfig.json beside the program
        /// (activity 1, goods 1, 2, 3), the plans from the price server.
        /// </summary>
        [Fact]
        public async Task Offer_HasTheThreePlansThePriceServerSells()
        {
            using (var server = new PriceServer())
            {
                server.AddGoods(1, 1, "FreeBackupLimit", 9.95m, 19.95m, "USD");
                server.AddGoods(1, 2, "BackupAllInLimitTime", 29.95m, 49.95m, "USD");
                server.AddGoods(1, 3, "BackupAllInUnlimitTime", 39.95m, 69.95m, "USD");
                System.AppContext.SetData("ICareFone.ViewModel.PriceServer", server.Address);

                var vm = new ExitDiscountViewModel(ExitDiscountHelper.GetConfig(), "en-US", "Net");

                Assert.True(await vm.InitializeAsync());
                Assert.True(vm.IsPriceReady);
                Assert.Equal(GoodsAuth.FreeBackupLimit, vm.MonthPlan.GoodsInfo.AuthField);
                Assert.Equal(GoodsAuth.BackupAllInUnlimitTime, vm.LifetimePlan.GoodsInfo.AuthField);
                Assert.Equal("USD 29.95", vm.YearPlan.PriceText);
                Assert.StartsWith(server.Address, vm.YearPlan.BuyLink);
            }
        }

        [Fact]
        public async Task Offer_StandsNotWhenAPlanIsMissingTheServerRefusesOrNoServerIsSet()
        {
            using (var server = new PriceServer())
            {
                server.AddGoods(7, 11, "FreeBackupLimit", 9.95m, 19.95m, "USD");
                System.AppContext.SetData("ICareFone.ViewModel.PriceServer", server.Address);
                var vm = new ExitDiscountViewModel(Config, "de-DE", "Net");
                Assert.False(await vm.InitializeAsync());
                Assert.Null(vm.YearPlan);

                var unknown = new ExitDiscountConfig { ActivityId = 8, MonthGoodsId = 11, YearGoodsId = 12, LifetimeGoodsId = 13 };
                await Assert.ThrowsAnyAsync<System.Exception>(() => new ExitDiscountViewModel(unknown, "de-DE", "Net").InitializeAsync());
            }

            System.AppContext.SetData("ICareFone.ViewModel.PriceServer", null);
            Assert.False(await new ExitDiscountViewModel(Config, "fr-FR", "Net").InitializeAsync());
        }
    }
}
