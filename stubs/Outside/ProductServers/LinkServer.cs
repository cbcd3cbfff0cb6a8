// Stand-in for the maker's product link server (not published) that TSCommon.CommonHelperRef asks for the web page
// of a link: an HttpListener on 127.0.0.1 that keeps the links put into it and answers from them.
//   GET /v1/link?pid=&type=&key=&lang=   → {"code":0,"data":{"link"}}
// A link it does not keep (product id, link type, key of a UserDefine link, language) answers code 1.
using System.Collections.Generic;
using System.Net;
using LoopbackServers;
using Newtonsoft.Json.Linq;
using TSCommon;

namespace ProductServers
{
    public sealed class LinkServer : JsonServer
    {
        // (product id, link type, key, language) → link
        private readonly Dictionary<(int, string, string, string), string> _links = new Dictionary<(int, string, string, string), string>();

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public LinkServer() : base("code")
        {
        }

        /// <summary>Puts a link in (key: the name of a UserDefine link, empty for the other types).</summary>
        public void AddLink(int pid, ProductLinkType type, string key, string language, string link)
        {
            lock (_links)
            {
                _links[(pid, type.ToString(), key, language)] = link;
            }
        }

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            var asked = (int.Parse(request.QueryString["pid"]), request.QueryString["type"], request.QueryString["key"] ?? string.Empty, request.QueryString["lang"]);
            lock (_links)
            {
                if (request.Url.AbsolutePath != "/v1/link" || !_links.TryGetValue(asked, out string link))
                {
                    return new JObject { ["code"] = 1, ["msg"] = "no link" };
                }
                return new JObject { ["code"] = 0, ["msg"] = "ok", ["data"] = new JObject { ["link"] = link } };
            }
        }
    }
}
