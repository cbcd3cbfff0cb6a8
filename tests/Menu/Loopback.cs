using System.Net;
using System.Net.Sockets;

namespace Tests.Menu
{
    internal static class Loopback
    {
        /// <summary>An HttpListener on a free port of 127.0.0.1; address ends with "/".</summary>
        public static HttpListener Listen(out string address)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            address = $"http://127.0.0.1:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            return listener;
        }
    }
}

namespace Tests.Menu
{
    /// <summary>
    /// The Menu tests set process-wide state (the view-model hub's events, HttpClient.DefaultProxy,
    /// the server addresses), so they run alone, after the other tests.
    /// </summary>
    [Xunit.CollectionDefinition("Menu", DisableParallelization = true)]
    public class MenuCollection
    {
    }
}
