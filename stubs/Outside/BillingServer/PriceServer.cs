// Stand-in for the maker's price (billing) server that ExitDiscountPriceService asks (not published): an
// HttpListener on 127.0.0.1 that keeps the activities and goods put into it and answers from them.
//   GET /v1/activity/goods?activity_id=&goods_ids=a,b,c&pid=&lang=&channel=
//     → {"code":0,"data":[{"goods":{"goods_id","auth"},"price","original_price","currency","buy_link","paid":false}]}
// It takes no payment, so every plan it answers is unpaid. An unknown activity answers code 1.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LoopbackServers;
using Newtonsoft.Json.Linq;

namespace BillingServer
{
    public sealed class PriceServer : JsonServer
    {
        // activity id → goods id → goods
        private readonly Dictionary<int, Dictionary<int, JObject>> _activities = new Dictionary<int, Dictionary<int, JObject>>();

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public PriceServer() : base("code")
        {
        }

        /// <summary>Puts a goods on sale in an activity (auth: the GoodsAuth name it grants).</summary>
        public void AddGoods(int activityId, int goodsId, string auth, decimal price, decimal originalPrice, string currency)
        {
            lock (_activities)
            {
                if (!_activities.TryGetValue(activityId, out var goods))
                {
                    _activities[activityId] = goods = new Dictionary<int, JObject>();
                }
                goods[goodsId] = new JObject
                {
                    ["goods"] = new JObject { ["goods_id"] = goodsId, ["auth"] = auth },
                    ["price"] = price,
                    ["original_price"] = originalPrice,
                    ["currency"] = currency,
                    ["buy_link"] = Address + "buy?activity_id=" + activityId + "&goods_id=" + goodsId,
                    ["paid"] = false
                };
            }
        }

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            if (request.Url.AbsolutePath != "/v1/activity/goods")
            {
                return new JObject { ["code"] = 1, ["msg"] = "unknown path " + request.Url.AbsolutePath };
            }
            int activityId = int.Parse(request.QueryString["activity_id"]);
            var asked = (request.QueryString["goods_ids"] ?? string.Empty).Split(',').Where(s => s.Length > 0).Select(int.Parse);
            lock (_activities)
            {
                if (!_activities.TryGetValue(activityId, out var goods))
                {
                    return new JObject { ["code"] = 1, ["msg"] = "no activity " + activityId };
                }
                return new JObject { ["code"] = 0, ["msg"] = "ok", ["data"] = new JArray(asked.Where(goods.ContainsKey).Select(id => goods[id])) };
            }
        }
    }
}
