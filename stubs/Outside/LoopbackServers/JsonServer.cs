// Shared by the server stand-ins on this machine (the maker's web servers are not published): an HttpListener on a
// free port of 127.0.0.1 that hands each request to Handle and writes its JSON answer. A request Handle cannot read
// answers {"<status>":1,"msg":…}.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace LoopbackServers
{
    public abstract class JsonServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _statusName;

        protected JsonServer(string statusName)
        {
            _statusName = statusName;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Address = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Address);
            _listener.Start();
            Task.Run(Serve);
        }

        public string Address { get; }

        /// <summary>Answers one request; body is the request's text.</summary>
        protected abstract JObject Handle(HttpListenerRequest request, string body);

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                JObject answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    answer = Handle(context.Request, body);
                }
                catch (Exception ex)
                {
                    answer = new JObject { [_statusName] = 1, ["msg"] = ex.Message };
                }
                byte[] data = Encoding.UTF8.GetBytes(answer.ToString());
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
