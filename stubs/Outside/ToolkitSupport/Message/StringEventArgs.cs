// Stand-in for the maker's ToolkitSupport.Message.StringEventArgs (not published): a text message
// received over the toolkit pipe.
using System;

namespace ToolkitSupport.Message
{
    public class StringEventArgs : EventArgs
    {
        public string Msg { get; set; }
    }
}
