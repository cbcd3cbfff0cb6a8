// Stand-in for the maker's licence and account web server (the host behind CommonRegister's
// AccountDomain; not published). It listens on this machine's loopback. It has issued no account
// and no access token, so it refuses every log-on ("no such account", 200001) and every account
// call ("log-on expired", 200004), and counts the requests it answered.
using System.Net;
using System.Threading;
using LoopbackServers;
using Newtonsoft.Json.Linq;

namespace AccountServer
{
    public class LicenceServer : JsonServer
    {
        private const int NoSuchAccount = 200001;
        private const int LoginExpired = 200004;
        private int requests;

        public LicenceServer() : base("code")
        {
        }

        /// <summary>Requests answered so far.</summary>
        public int Requests => requests;

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            Interlocked.Increment(ref requests);
            return new JObject { ["code"] = request.Url.AbsolutePath.EndsWith("/account/login") ? NoSuchAccount : LoginExpired, ["msg"] = "refused" };
        }
    }
}
