// Stand-in for the maker's TS.Base.HttpResponseInfo (not published): the answer of an
// IHttpRequestBase call, HTTP status and body text.
namespace TS.Base
{
    public class HttpResponseInfo
    {
        public int StatusCode { get; set; }

        public string Content { get; set; }
    }
}
