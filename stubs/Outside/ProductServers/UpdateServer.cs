// Stand-in for the maker's update server (not published) that UpdateCom.Helpers.UpdaterHelper asks: an HttpListener
// on 127.0.0.1 that keeps the newest version of each product (and where to download it) and answers from it.
//   GET /v1/update?pid=   → {"code":0,"data":{"version","download"}}
// A product it keeps no version of answers code 1.
using System.Collections.Generic;
using System.Net;
using LoopbackServers;
using Newtonsoft.Json.Linq;

namespace ProductServers
{
    public sealed class UpdateServer : JsonServer
    {
        // product id → newest version and its download address
        private readonly Dictionary<int, JObject> _newest = new Dictionary<int, JObject>();

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public UpdateServer() : base("code")
        {
        }

        /// <summary>Publishes a product's newest version.</summary>
        public void Publish(int pid, string version, string download)
        {
            lock (_newest)
            {
                _newest[pid] = new JObject { ["version"] = version, ["download"] = download };
            }
        }

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            lock (_newest)
            {
                if (request.Url.AbsolutePath != "/v1/update" || !_newest.TryGetValue(int.Parse(request.QueryString["pid"]), out JObject newest))
                {
                    return new JObject { ["code"] = 1, ["msg"] = "no version" };
                }
                return new JObject { ["code"] = 0, ["msg"] = "ok", ["data"] = newest };
            }
        }
    }
}
