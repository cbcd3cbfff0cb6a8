/*
 * Sends each request to AccountDomain plus a path, and reduces every outcome to an int result
 * code. The caller's setData runs only for a successful answer, while failures are written to the
 * log through LogHelper.
 */
using CommonRegister.Enums;
using CommonRegister.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using TS.Base;

namespace CommonRegister.HelpersInternal
{
    /// <summary>
    /// Calls the account server at NewRegisterBuyHelper.AccountDomain through the host's HTTP
    /// sender. The server answers {code, msg, data}; code 0 hands data on, any other code is
    /// returned as it is, and no answer (an HTTP error, or a body that is not such JSON) gives
    /// NetworkError.
    /// </summary>
    static class HttpClientHelper
    {
        /// <summary>
        /// Set by CommonUrlAction.InitHttpRequest or PCUpgradeHelper.Init; while null, every call
        /// returns NetworkError without sending.
        /// </summary>
        internal static IHttpRequestBase HttpRequest { get; set; }

        /// <summary>
        /// The lowercase property names match the JSON keys, so no attributes are needed.
        /// </summary>
        private class ServerAnswer<TData>
        {
            public int code { get; set; }

            public string msg { get; set; }

            public TData data { get; set; }
        }

        public static string CombineUrl(string baseUrl, string path)
        {
            // Exactly one slash joins the parts, for example "base/" and "/v1/x" give "base/v1/x";
            // null parts count as empty.
            return (baseUrl ?? string.Empty).TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/');
        }

        public static int Post<TData>(string path, object json, Action<TData> setData, Dictionary<string, string> headers = null, bool isresthenstop = false)
        {
            // The caller's headers are copied, so forcing Content-Type never changes the caller's
            // dictionary and overrides any value it passed.
            var allHeaders = new Dictionary<string, string>(headers ?? new Dictionary<string, string>());
            allHeaders["Content-Type"] = "application/json";
            string url = CombineUrl(NewRegisterBuyHelper.AccountDomain, path);
            return Answer(url, () => HttpRequest.Post(url, JsonConvert.SerializeObject(json), allHeaders), setData);
        }

        public static int Get<TData>(string path, object json, Action<TData> setData, Dictionary<string, string> headers = null, bool isresthenstop = false)
        {
            string url = CombineUrl(NewRegisterBuyHelper.AccountDomain, path);
            if (json != null)
            {
                // The query is built from the object's JSON properties with escaped values; names
                // are not escaped. For example, {pid=5, uuid="a b"} gives "?pid=5&uuid=a%20b".
                url += "?" + string.Join("&", JObject.FromObject(json).Properties().Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value.ToString())));
            }
            return Answer(url, () => HttpRequest.Get(url, headers ?? new Dictionary<string, string>()), setData);
        }

        private static int Answer<TData>(string url, Func<HttpResponseInfo> send, Action<TData> setData)
        {
            HttpResponseInfo response = HttpRequest == null ? null : send();
            ServerAnswer<TData> answer = null;
            try
            {
                // A status outside 200–299 is handled like no answer; a body that fails to parse
                // is swallowed and also leaves the answer null.
                if (response != null && response.StatusCode >= 200 && response.StatusCode < 300)
                {
                    answer = JsonConvert.DeserializeObject<ServerAnswer<TData>>(response.Content);
                }
            }
            catch (JsonException)
            {
            }
            if (answer == null)
            {
                LogHelper.WriteErrorLog("Http request failed:{0},status={1}", url, response?.StatusCode);
                return (int)EnumResultType.NetworkError;
            }
            if (answer.code == (int)EnumResultType.OK)
            {
                // setData gets data only on code 0; any other code returns without touching the
                // caller's state.
                setData?.Invoke(answer.data);
            }
            else
            {
                LogHelper.WriteLog($"Http request refused:{url},code={answer.code},msg={answer.msg}");
            }
            return answer.code;
        }
    }
}
