/*
 * Checks the proxy view model's test and apply steps against a TcpListener on a free loopback
 * port. Each step's code is read from the static result event, and its effect from
 * HttpClient.DefaultProxy. Testing leaves the default proxy untouched, and applying a listening
 * proxy replaces it. A closed port or a non-numeric port is refused and keeps the applied proxy,
 * while an empty host and port switch back to direct connections.
 */
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using ICareFone.ViewModel;
using ICareFone.ViewModel.ViewDataModels;
using ICareFone.ViewModel.ViewModels;
using ICareFone.ViewModel.ViewModels.Apps;
using TS.Foundation.Data;
using Xunit;

namespace Tests.Menu
{
    /// <summary>
    /// The proxy dialog's test and apply: the result reaches the views through the hub; a proxy
    /// that answers is used for the program's later web requests. HttpClient.DefaultProxy is
    /// process-wide, so the Menu tests run one at a time.
    /// </summary>
    [Collection("Menu")]
    public class ProxyTests
    {
        /// <summary>
        /// Subscribes before start, so a result raised synchronously inside start is still caught.
        /// It returns the code of the first result whose Obj is this view model's ViewData, and
        /// waits with no time limit.
        /// </summary>
        private static async Task<int> Run(ProxyViewModel<ViewDataBase> vm, System.Action start)
        {
            var result = new TaskCompletionSource<int>();
            System.Action<RunInfo> handler = r => { if (r.Obj == vm.ViewData) result.TrySetResult(r.Code); };
            ProcessViewModelBase.VMActionResult += handler;
            try
            {
                start();
                return await result.Task;
            }
            finally
            {
                ProcessViewModelBase.VMActionResult -= handler;
            }
        }

        [Fact]
        public async Task SetProxy_UsesAProxyThatAnswersAndRefusesOneThatDoesNot()
        {
            // Kept so the finally block can put the process-wide proxy back for the other tests.
            IWebProxy before = HttpClient.DefaultProxy;
            // Port 0 lets the system pick a free port. The listener never accepts a client.
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string port = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString();
            try
            {
                var vm = new ProxyViewModel<ViewDataBase>();
                Assert.Equal(0, await Run(vm, () => vm.TestProxy("127.0.0.1", port)));
                Assert.Same(before, HttpClient.DefaultProxy);

                Assert.Equal(0, await Run(vm, () => vm.SetProxy("127.0.0.1", port, EnumOperateType_Transfer.SetProxy)));
                Assert.Equal(new System.Uri("http://127.0.0.1:" + port + "/"), HttpClient.DefaultProxy.GetProxy(new System.Uri("http://example.com/")));

                // After Stop nothing listens on the port, so applying the same address must now
                // fail.
                proxy.Stop();
                IWebProxy applied = HttpClient.DefaultProxy;
                Assert.NotEqual(0, await Run(vm, () => vm.SetProxy("127.0.0.1", port)));
                Assert.NotEqual(0, await Run(vm, () => vm.SetProxy("127.0.0.1", "port")));
                Assert.Same(applied, HttpClient.DefaultProxy);

                // An empty host and port end with code 0 and leave example.com going direct rather
                // than through a proxy.
                Assert.Equal(0, await Run(vm, () => vm.SetProxy("", "")));
                Assert.True(HttpClient.DefaultProxy.IsBypassed(new System.Uri("http://example.com/")));
            }
            finally
            {
                proxy.Stop();
                // Restores the default proxy even when an assertion above fails.
                HttpClient.DefaultProxy = before;
            }
        }
    }
}
