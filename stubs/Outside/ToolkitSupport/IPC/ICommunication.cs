// Stand-in for the maker's ToolkitSupport.IPC.ICommunication (not published): one end of the pipe to the
// companion toolkit program.
using System;
using ToolkitSupport.Message;

namespace ToolkitSupport.IPC
{
    public interface ICommunication
    {
        event EventHandler<StringEventArgs> ReceiveData;

        void Init(string pipeName);

        void CreatConnect();

        void Send(string message);
    }
}
