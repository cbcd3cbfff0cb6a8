using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ICareFone.ViewModel.ViewDataModels;
using Newtonsoft.Json.Linq;

namespace ICareFone.ViewModel.Helpers
{
    /// <summary>
    /// Asks the price server for the exit-offer goods. One answer is kept per activity, product,
    /// language and channel, so the dialog reuses what MainWindow preloaded; a failed request is
    /// not kept and is asked again next time.
    /// </summary>
    public static class ExitDiscountPriceService
    {
        private static readonly ConcurrentDictionary<string, Task<IList<ExitDiscountPlan>>> _answers = new ConcurrentDictionary<string, Task<IList<ExitDiscountPlan>>>();

        /// <summary>
        /// Address of the price server: the setting ICareFone.ViewModel.PriceServer of the runtime
        /// configuration. Empty: no request is made and no plan is offered.
        /// </summary>
        public static string ServerAddress
        {
            get { return AppContext.GetData("ICareFone.ViewModel.PriceServer") as string ?? string.Empty; }
        }

        public static Task<IList<ExitDiscountPlan>> GetPricesAsync(ExitDiscountConfig config, int pid, string language, string channel)
        {
            string key = string.Join("|", ServerAddress, config.ActivityId, config.MonthGoodsId, config.YearGoodsId, config.LifetimeGoodsId, pid, language, channel);
            var answer = _answers.GetOrAdd(key, k => QueryAsync(config, pid, language, channel));
            answer.ContinueWith(t => _answers.TryRemove(key, out _), TaskContinuationOptions.NotOnRanToCompletion);
            return answer;
        }

        private static async Task<IList<ExitDiscountPlan>> QueryAsync(ExitDiscountConfig config, int pid, string language, string channel)
        {
            if (string.IsNullOrWhiteSpace(ServerAddress))
            {
                return new List<ExitDiscountPlan>();
            }
            string url = $"{ServerAddress.TrimEnd('/')}/v1/activity/goods?activity_id={config.ActivityId}&goods_ids={config.MonthGoodsId},{config.YearGoodsId},{config.LifetimeGoodsId}&pid={pid}&lang={Uri.EscapeDataString(language ?? string.Empty)}&channel={Uri.EscapeDataString(channel ?? string.Empty)}";
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) })
            {
                var answer = JObject.Parse(await client.GetStringAsync(url).ConfigureAwait(false));
                if ((int)answer["code"] != 0)
                {
                    throw new InvalidOperationException("price server: " + (string)answer["msg"]);
                }
                return answer["data"].ToObject<List<ExitDiscountPlan>>().Where(p => p.GoodsInfo != null).ToList();
            }
        }
    }
}
