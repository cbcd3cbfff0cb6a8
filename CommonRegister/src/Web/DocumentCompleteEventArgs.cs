/*
 * Carries the address of a page that loaded with no navigation error.
 */
using System;

namespace CommonRegister.Web
{
    public class DocumentCompleteEventArgs : EventArgs
    {
        public DocumentCompleteEventArgs(Uri url)
        {
            Url = url;
        }

        public Uri Url { get; }
    }
}
