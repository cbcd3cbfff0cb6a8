using ICareFone.ViewModel.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ICareFone.ViewModel.ViewDataModels
{
    /// <summary>
    /// One goods of the exit offer as the price server answers it: what it grants, its prices and
    /// the page that sells it.
    /// </summary>
    public class ExitDiscountPlan
    {
        [JsonProperty("goods")]
        public GoodsInfo GoodsInfo { get; set; }
        [JsonProperty("price")]
        public decimal Price { get; set; }
        [JsonProperty("original_price")]
        public decimal OriginalPrice { get; set; }
        [JsonProperty("currency")]
        public string Currency { get; set; }
        [JsonProperty("buy_link")]
        public string BuyLink { get; set; }
        [JsonProperty("paid")]
        public bool Paid { get; set; }

        public string PriceText => Currency + " " + Price.ToString("0.00");
        public string OriginalPriceText => Currency + " " + OriginalPrice.ToString("0.00");
    }

    public class GoodsInfo
    {
        [JsonProperty("goods_id")]
        public int GoodsId { get; set; }
        [JsonProperty("auth"), JsonConverter(typeof(StringEnumConverter))]
        public GoodsAuth AuthField { get; set; }
    }
}
