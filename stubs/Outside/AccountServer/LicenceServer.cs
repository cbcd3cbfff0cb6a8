// Stand-in for the maker's licence and account web server (the host behind CommonRegister's
// AccountDomain; not published). It listens on this machine's loopback. It has issued no account
// and no access token, so it refuses every log-on ("no such account", 200001) and every account
// call ("log-on expired", 200004), and counts the requests it answered.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace AccountServer
{
    public class LicenceServer : IDisposable
    {
        private const int NoSuchAccount = 200001;
        private const int LoginExpired = 200004;
        private readonly HttpListener listener = new HttpListener();
        private int requests;

        public LicenceServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public string Url { get; }

        /// <summary>Requests answered so far.</summary>
        public int Requests => requests;

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int code = context.Request.Url.AbsolutePath.EndsWith("/account/login") ? NoSuchAccount : LoginExpired;
                Interlocked.Increment(ref requests);
                byte[] answer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { code, msg = "refused" }));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
