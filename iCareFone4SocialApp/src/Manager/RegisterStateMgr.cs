/*
 * Keeps this app's registration in step with a separate toolkit process through a pipe client. The
 * singleton's Init must run first, to open the pipe and hook the receive handler.
 * SyncRegisterInfoToToolkit writes the logon info to the registry and sends a RegisterInfoChange
 * message as JSON. An incoming RegisterInfoChange makes the app log on again automatically.
 */
using ToolkitSupport.IPC;
using Newtonsoft.Json;
using System;

using CommonRegister.Helpers;
using ToolkitSupport.Message;

namespace iCareFone4SocialApp.Manager
{
    internal class RegisterStateMgr
    {
        private static RegisterStateMgr _instance = new RegisterStateMgr();
        public static RegisterStateMgr Instance { get { return _instance; } }

        /// <summary>
        /// The factory result may be null, so every method returns early in that case.
        /// </summary>
        ICommunication _client = CommunicationFactory.CreatCommunicationObject(CommunicationType.cli);

        protected RegisterStateMgr()
        {
        }

        public void Init()
        {
            if (_client == null) return;
            _client.Init("Galtanix_ToolKit_Pipe");
            // The handler is attached before connecting, so messages that arrive once connected
            // reach it. Calling Init twice would attach it twice.
            _client.ReceiveData += OnReceiveData;
            _client.CreatConnect();
        }

        public  void SyncRegisterInfoToToolkit()
        {
            if (!NewRegisterBuyHelper.IsRegisted)
                return;

            if (_client == null)
                return;
            ToolKitSupport.WriteLogonInfoToRegedit(NewRegisterBuyHelper.UserInfo, "SOFTWARE\\GaltaNix\\Toolkit");
            RegisterInfos info = new RegisterInfos();
            RegisterInfo info2 = new RegisterInfo();
            info2.account = NewRegisterBuyHelper.UserInfo.email;
            info2.code = NewRegisterBuyHelper.UserInfo.Password;
            info.Type = OperationType.RegisterInfoChange;
            info.Info = info2;
            // Newtonsoft writes the enum as a number by default, so the message looks like
            // {"Type":<number>,"Info":{"account":...,"code":...}}.
            string cmd = JsonConvert.SerializeObject(info);
            _client.Send(cmd);
        }

        protected void OnReceiveData(object obj, StringEventArgs args)
        {
            string decode = args.Msg;
            if (String.IsNullOrEmpty(decode)) return;
            // Message types other than RegisterInfoChange are read and then ignored.
            RegisterInfos cmd = JsonConvert.DeserializeObject<RegisterInfos>(decode);
            OperationType type = cmd.Type;
            switch (type)
            {
                case OperationType.RegisterInfoChange:
                    NewRegisterBuyHelper.AutoLogon();
                    break;
            }
        }
    }

    /// <summary>
    /// The property names of these two classes become the JSON keys, so both processes must agree
    /// on them.
    /// </summary>
    public class RegisterInfo 
    {
        public string account { get; set; }
        public string code { get; set; }
    }
    public class RegisterInfos
    {
        public OperationType Type { get; set; }
        public RegisterInfo Info { get; set; }
    }
}
