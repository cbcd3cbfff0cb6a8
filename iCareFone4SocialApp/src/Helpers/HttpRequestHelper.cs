/*
 * Implements IHttpRequestBase by passing GET and POST calls, with their headers and two timeouts,
 * straight to the libcurl wrapper and returning its response, or null when the call throws.
 */
using CommonRegister.Helpers;
using ICareFone.ViewModel;
using System.Security;
using System.Runtime.ExceptionServices;
using System.Collections.Generic;
using TS.Base;

namespace iCareFone4SocialApp.Helpers
{
    public class HttpRequestHelper : IHttpRequestBase
    {
        /// <summary>
        /// HandleProcessCorruptedStateExceptions lets the bare catch below also receive
        /// corrupted-state exceptions, such as access violations, raised in the native code, so a
        /// native failure returns null instead of ending the process; callers must check for null.
        /// </summary>
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        [HandleProcessCorruptedStateExceptions]
        public HttpResponseInfo Get(string url, Dictionary<string, string> requestHeaders, uint connectTimeout = 60000u, uint requestTimeout = 60000u)
        {
            try
            {
                return LibcurlCLR.LibcurlHelper.Get(url, requestHeaders, connectTimeout, requestTimeout);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// Same null-on-any-failure contract as Get; postData is passed on unchanged.
        /// </summary>
        [SecurityCritical]
        [SuppressUnmanagedCodeSecurity]
        [HandleProcessCorruptedStateExceptions]
        public HttpResponseInfo Post(string url, string postData, Dictionary<string, string> requestHeaders, uint connectTimeout = 60000u, uint requestTimeout = 60000u)
        {
            try
            {
                return LibcurlCLR.LibcurlHelper.Post(url, postData, requestHeaders, connectTimeout, requestTimeout);
            }
            catch
            {
                return null;
            }
        }


    }
}
