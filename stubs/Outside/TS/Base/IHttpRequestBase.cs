// Stand-in for the maker's TS.Base.IHttpRequestBase (not published): the HTTP sender a host hands
// to its libraries (003 Helpers/HttpRequestHelper implements it; 004 HttpClientHelper sends through it).
using System.Collections.Generic;

namespace TS.Base
{
    public interface IHttpRequestBase
    {
        HttpResponseInfo Get(string url, Dictionary<string, string> requestHeaders, uint connectTimeout = 60000u, uint requestTimeout = 60000u);

        HttpResponseInfo Post(string url, string postData, Dictionary<string, string> requestHeaders, uint connectTimeout = 60000u, uint requestTimeout = 60000u);
    }
}
