// Stand-in for the maker's ToolkitSupport.IPC.CommunicationFactory (not published): makes a pipe end. No
// pipe here: the client sends nothing and receives nothing.
using System;
using ToolkitSupport.Message;

namespace ToolkitSupport.IPC
{
    public static class CommunicationFactory
    {
        public static ICommunication CreatCommunicationObject(CommunicationType type)
        {
            return new Client();
        }

        public class Client : ICommunication
        {
            public event EventHandler<StringEventArgs> ReceiveData;

            public void Init(string pipeName)
            {
            }

            public void CreatConnect()
            {
            }

            public void Send(string message)
            {
            }
        }
    }
}
