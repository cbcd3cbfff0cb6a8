// Stand-in for the maker's ToolkitSupport.IPC.CommunicationFactory (not published): makes a pipe end. No
// pipe here: the client keeps what it is sent in Sent, and Receive hands a message to its listeners.
using System;
using System.Collections.Generic;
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

            public string PipeName { get; private set; }

            public bool Connected { get; private set; }

            public List<string> Sent { get; } = new List<string>();

            public void Init(string pipeName)
            {
                PipeName = pipeName;
            }

            public void CreatConnect()
            {
                Connected = PipeName != null;
            }

            public void Send(string message)
            {
                Sent.Add(message);
            }

            public void Receive(string message)
            {
                ReceiveData?.Invoke(this, new StringEventArgs { Msg = message });
            }
        }
    }
}
