// Stand-in for the native libcurl wrapper LibcurlCLR.LibcurlHelper (not published): sends the
// request with .NET's HttpClient; a failed connection answers null like the wrapper's callers expect.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using TS.Base;

namespace LibcurlCLR
{
    public static class LibcurlHelper
    {
        public static HttpResponseInfo Get(string url, Dictionary<string, string> requestHeaders, uint connectTimeout, uint requestTimeout)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, url), requestHeaders, requestTimeout);
        }

        public static HttpResponseInfo Post(string url, string postData, Dictionary<string, string> requestHeaders, uint connectTimeout, uint requestTimeout)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(postData ?? "", Encoding.UTF8, "application/json") };
            return Send(request, requestHeaders, requestTimeout);
        }

        private static HttpResponseInfo Send(HttpRequestMessage request, Dictionary<string, string> requestHeaders, uint requestTimeout)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(requestTimeout) })
                {
                    foreach (var header in requestHeaders ?? new Dictionary<string, string>())
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    var response = client.Send(request);
                    return new HttpResponseInfo { StatusCode = (int)response.StatusCode, Content = response.Content.ReadAsStringAsync().Result };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
