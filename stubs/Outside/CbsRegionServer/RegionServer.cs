// Stand-in for the company's map region server (CBS; not published) that MapcbsCacheExcuter asks: an HttpListener on
// 127.0.0.1 that keeps the regions posted to it in memory and answers queries from them.
//   POST /regions/update  {"lang","plt","ft":[{"pid","ft":[{"id","t","b","f"}]}]}   → {"status":0,"msg":"ok"}
//   POST /regions/query   {"plt","lang","ft":[parent ids]}                          → {"status":0,"msg":"ok","body":{"lang","plt","ft":[…]}}
// A request it cannot read answers status 1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using LoopbackServers;
using Newtonsoft.Json.Linq;

namespace CbsRegionServer
{
    public sealed class RegionServer : JsonServer
    {
        // (language, place type, parent id) → region id → region
        private readonly Dictionary<(string, short, long), Dictionary<long, JObject>> _regions = new Dictionary<(string, short, long), Dictionary<long, JObject>>();

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public RegionServer() : base("status")
        {
        }

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            return Handle(request.Url.AbsolutePath, JObject.Parse(body));
        }

        private JObject Handle(string path, JObject request)
        {
            string lang = (string)request["lang"];
            short placeType = (short)request["plt"];
            lock (_regions)
            {
                if (path == "/regions/update")
                {
                    foreach (JObject parent in request["ft"])
                    {
                        var key = (lang, placeType, (long)parent["pid"]);
                        if (!_regions.TryGetValue(key, out var regions))
                        {
                            _regions[key] = regions = new Dictionary<long, JObject>();
                        }
                        foreach (JObject region in parent["ft"])
                        {
                            regions[(long)region["id"]] = region;
                        }
                    }
                    return new JObject { ["status"] = 0, ["msg"] = "ok" };
                }
                if (path == "/regions/query")
                {
                    var found = request["ft"].Select(o => (long)o)
                        .Where(pid => _regions.ContainsKey((lang, placeType, pid)))
                        .Select(pid => new JObject { ["pid"] = pid, ["ft"] = new JArray(_regions[(lang, placeType, pid)].Values) });
                    return new JObject { ["status"] = 0, ["msg"] = "ok", ["body"] = new JObject { ["lang"] = lang, ["plt"] = placeType, ["ft"] = new JArray(found) } };
                }
            }
            return new JObject { ["status"] = 1, ["msg"] = "unknown path " + path };
        }
    }
}
