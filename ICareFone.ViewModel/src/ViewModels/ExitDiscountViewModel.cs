using System.Linq;
using System.Threading.Tasks;
using ICareFone.ViewModel.Helpers;
using ICareFone.ViewModel.ViewDataModels;
using TS.Common.Helper;

namespace ICareFone.ViewModel.ViewModels
{
    /// <summary>
    /// Data of the exit-offer dialog: the month, year and lifetime plans of the configured goods.
    /// The offer stands only when the price server answers all three and none is paid yet.
    /// </summary>
    public class ExitDiscountViewModel : NotifyModelBase
    {
        private readonly ExitDiscountConfig _config;
        private readonly string _language;
        private readonly string _channel;
        private bool _isActive = true;

        public ExitDiscountViewModel(ExitDiscountConfig config, string language, string channel)
        {
            _config = config;
            _language = language;
            _channel = channel;
        }

        public ExitDiscountPlan MonthPlan { get; private set; }
        public ExitDiscountPlan YearPlan { get; private set; }
        public ExitDiscountPlan LifetimePlan { get; private set; }
        public bool IsPriceReady { get; private set; }

        /// <summary>
        /// Loads the prices; true when the offer can be shown. After OnDeactivate the answer is
        /// dropped.
        /// </summary>
        public async Task<bool> InitializeAsync()
        {
            var plans = await ExitDiscountPriceService.GetPricesAsync(_config, PIDHelper.Instance().GetPID(), _language, _channel);
            if (!_isActive)
            {
                return false;
            }
            MonthPlan = plans.FirstOrDefault(p => p.GoodsInfo.GoodsId == _config.MonthGoodsId);
            YearPlan = plans.FirstOrDefault(p => p.GoodsInfo.GoodsId == _config.YearGoodsId);
            LifetimePlan = plans.FirstOrDefault(p => p.GoodsInfo.GoodsId == _config.LifetimeGoodsId);
            var offered = new[] { MonthPlan, YearPlan, LifetimePlan };
            IsPriceReady = offered.All(p => p != null && !p.Paid);
            OnPropertyChanged(nameof(MonthPlan));
            OnPropertyChanged(nameof(YearPlan));
            OnPropertyChanged(nameof(LifetimePlan));
            OnPropertyChanged(nameof(IsPriceReady));
            return IsPriceReady;
        }

        public void OnDeactivate()
        {
            _isActive = false;
        }
    }
}
