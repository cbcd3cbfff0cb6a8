/*
 * Carries the failed address and status code of a navigation error; 0 stands for a status code the
 * browser did not give as an integer.
 */
using System;

namespace CommonRegister.Web
{
    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(string url, int statusCode)
        {
            Url = url;
            StatusCode = statusCode;
        }

        public string Url { get; }

        public int StatusCode { get; }
    }
}
