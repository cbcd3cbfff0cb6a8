// Stand-in for LINE's QR-code log-on server (not published): an HttpListener on 127.0.0.1 that keeps the log-on
// sessions it hands out and answers from them.
//   POST /qr/session              → {"code":0,"session":"…","url":"<address>au/q/<session>"}
//   GET  /qr/state?session=…      → {"code":0,"state":"waiting"|"scanned"|"verified"|"expired","pin":"…","mid":"…","name":"…"}
// The LINE app's side: Scan (the phone reads the code; the session gets a 6-digit PIN to type in) and EnterPin.
// A session that is not scanned within Lifetime expires. An unknown session answers code 1.
using System;
using System.Collections.Generic;
using System.Net;
using LoopbackServers;
using Newtonsoft.Json.Linq;

namespace LineLoginServer
{
    public sealed class LoginServer : JsonServer
    {
        private class Session
        {
            public DateTime Created = DateTime.UtcNow;
            public string State = "waiting";
            public string Pin, Mid, Name;
        }

        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        private readonly Random _random = new Random();

        /// <summary>Starts listening on a free port of 127.0.0.1.</summary>
        public LoginServer() : base("code")
        {
        }

        public TimeSpan Lifetime { get; set; } = TimeSpan.FromMinutes(3);

        /// <summary>The LINE app of the account scans the code at url; false for an unknown or expired one.</summary>
        public bool Scan(string url, string mid, string name)
        {
            lock (_sessions)
            {
                Session session = Find(url.Substring(url.LastIndexOf('/') + 1));
                if (session == null || session.State != "waiting")
                {
                    return false;
                }
                session.State = "scanned";
                session.Pin = _random.Next(0, 1000000).ToString("D6");
                session.Mid = mid;
                session.Name = name;
                return true;
            }
        }

        /// <summary>The user types the PIN into the LINE app; false when it is not the session's.</summary>
        public bool EnterPin(string url, string pin)
        {
            lock (_sessions)
            {
                Session session = Find(url.Substring(url.LastIndexOf('/') + 1));
                if (session == null || session.State != "scanned" || session.Pin != pin)
                {
                    return false;
                }
                session.State = "verified";
                return true;
            }
        }

        private Session Find(string id)
        {
            if (!_sessions.TryGetValue(id, out Session session))
            {
                return null;
            }
            if (session.State == "waiting" && DateTime.UtcNow - session.Created > Lifetime)
            {
                session.State = "expired";
            }
            return session;
        }

        protected override JObject Handle(HttpListenerRequest request, string body)
        {
            lock (_sessions)
            {
                if (request.Url.AbsolutePath == "/qr/session" && request.HttpMethod == "POST")
                {
                    string id = Guid.NewGuid().ToString("N");
                    _sessions[id] = new Session();
                    return new JObject { ["code"] = 0, ["session"] = id, ["url"] = Address + "au/q/" + id };
                }
                Session session = request.Url.AbsolutePath == "/qr/state" ? Find(request.QueryString["session"] ?? string.Empty) : null;
                if (session == null)
                {
                    return new JObject { ["code"] = 1, ["msg"] = "no session" };
                }
                return new JObject { ["code"] = 0, ["state"] = session.State, ["pin"] = session.Pin, ["mid"] = session.Mid, ["name"] = session.Name };
            }
        }
    }
}
