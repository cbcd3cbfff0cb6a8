using CommonRegister.HelpersInternal;
using TS.Base;

namespace CommonRegister.Helpers
{
    /// <summary>
    /// Takes the host's HTTP sender and log sink for the library's server calls.
    /// </summary>
    public class PCUpgradeHelper
    {
        public static PCUpgradeHelper Instance { get; } = new PCUpgradeHelper();

        public void Init(IHttpRequestBase httpRequest, ILogBase log)
        {
            HttpClientHelper.HttpRequest = httpRequest;
            LogHelper.InitLogger(log);
        }
    }
}
