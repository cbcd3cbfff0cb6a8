using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using ICareFone.ViewModel.Enums;
using ICareFone.ViewModel.ViewDataModels;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// The program's web proxy: TestProxy checks that a proxy answers at ip:port, SetProxy checks it
    /// and then sends the program's later web requests through it (an empty ip goes without proxy).
    /// The result is raised as usual: 0 when the proxy answers.
    /// </summary>
    public class ProxyViewModel<T> : ProcessViewModelBase<T>
        where T : ViewDataBase, new()
    {
        public void TestProxy(string ip, string port)
        {
            RunInBackground(() => RunStep(EnumOperateType_Transfer.SetProxy, () => Check(ip, port)));
        }

        public void SetProxy(string ip, string port, EnumOperateType_Transfer oper = EnumOperateType_Transfer.SetProxy)
        {
            RunInBackground(() => RunStep(oper, () =>
            {
                if (string.IsNullOrWhiteSpace(ip))
                {
                    HttpClient.DefaultProxy = new WebProxy();
                    return 0;
                }
                int code = Check(ip, port);
                if (code == 0)
                {
                    HttpClient.DefaultProxy = new WebProxy(ip.Trim(), int.Parse(port));
                }
                return code;
            }));
        }

        private static int Check(string ip, string port)
        {
            if (!int.TryParse(port, out int number) || number <= 0 || number > 65535 || string.IsNullOrWhiteSpace(ip))
            {
                return (int)ResultCode.EverythingFailed;
            }
            try
            {
                using (var client = new TcpClient())
                {
                    return client.ConnectAsync(ip.Trim(), number).Wait(TimeSpan.FromSeconds(5)) && client.Connected ? 0 : (int)ResultCode.EverythingFailed;
                }
            }
            catch (Exception)
            {
                return (int)ResultCode.EverythingFailed;
            }
        }
    }
}
